/*
 * Keeps an on-screen debug log overlay on a persistent GameObject created on first use. AddLog
 * adds a timestamp to each entry, puts it first, caps the list at 20 and also forwards it to
 * GameDebug.Log. OnGUI draws Hide/Show and Clear buttons in the top-right corner and, while shown,
 * lists the entries newest first in a scroll view over the right half of the screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SelbeRix.Utils;

namespace RalbeVex.Private
{
    public class AY_LogHelper : MonoBehaviour
    {
        private static AY_LogHelper instance;

        private static bool showDebug = true;
        private static string buttonLabel = "Hide";
        private static string showDebugLabel = "Show";
        private static string hideDebugLabel = "Hide";
        private Vector2 scrollPosition;

        /// <summary>
        /// Newest first: index 0 is always the latest entry.
        /// </summary>
        private static List<string> debugLogs = new List<string>();
        private static int maxLogsCount = 20;

        /// <summary>
        /// Creates the overlay object on first use, so the first AddLog call also puts it on
        /// screen.
        /// </summary>
        static AY_LogHelper()
        {
            Init();
        }

        public static void AddLog(string debugLog)
        {
            // At 20 entries the oldest, stored last, is dropped before the insert, so the list
            // never holds more than 20.
            if (debugLogs.Count >= maxLogsCount)
            {
                debugLogs.RemoveAt(debugLogs.Count - 1);
            }

            // "hh" gives a 12-hour hour with no AM/PM marker, and "fff" adds milliseconds.
            debugLog = string.Format("{0}:\n {1}", DateTime.Now.ToString("yy-MM-dd hh:mm:ss fff"), debugLog);
            debugLogs.Insert(0, debugLog);
            GameDebug.Log("Test", debugLog);
        }

        void OnGUI()
        {
            // Sizes scale with the screen: a width of 1000 gives font 20 and buttons 200 wide,
            // with Hide/Show at x 800 and Clear at x 600.
            GUI.skin.label.fontSize = Screen.width / 50;
            if (GUI.Button(new Rect(Screen.width - Screen.width / 5, 0, Screen.width / 5, Screen.height / 15), buttonLabel))
            {
                showDebug = !showDebug;
                buttonLabel = showDebug ? hideDebugLabel : showDebugLabel;
            }

            if (GUI.Button(new Rect(Screen.width - Screen.width / 5 * 2, 0, Screen.width / 5, Screen.height / 15), "Clear"))
            {
                debugLogs.Clear();
            }

            if (showDebug)
            {
                // The panel covers the right half of the screen below the button row, which is one
                // fifteenth of the height.
                GUI.Box(new Rect(Screen.width / 2, Screen.height / 15, Screen.width / 2, Screen.height - Screen.height / 15), "");

                GUILayout.BeginArea(new Rect(Screen.width / 2, Screen.height / 15, Screen.width / 2, Screen.height - Screen.height / 15));
                scrollPosition = GUILayout.BeginScrollView(scrollPosition);
                for (int i = 0; i < debugLogs.Count; i++)
                {
                    GUILayout.Label(debugLogs[i]);
                }
                GUILayout.EndScrollView();
                GUILayout.EndArea();
            }
        }
        private void Awake()
        {
            if (instance != null)
            {
                // Destroys only this duplicate component, not its GameObject.
                Destroy(this);
                return;
            }

            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }

        private static void Init()
        {
            if (instance == null)
            {
                new GameObject("AY_LogHelper", typeof(AY_LogHelper));
            }
        }
    }
}
