/*
 * Keeps a table of pending share callbacks keyed by string id. AddAction stores a callback and
 * returns its numeric id. The results later arrive at OnShareSuccess or OnShareFailed on the
 * GameObject named by unityReceiver, with that id as a string. The static constructor creates that
 * GameObject the first time the class is used. Each callback runs at most once, because
 * InvokeAction removes it before calling it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalbeVex.Private
{
    /// <summary>原生分享的回调接收者：原生端用动作id回调OnShareSuccess/OnShareFailed。</summary>
    public class AY_ShareHelper : MonoBehaviour
    {
        public static string unityReceiver = "AY_ShareHelper";

        private static AY_ShareHelper instance = null;

        /// <summary>
        /// Ids start at 1 and only grow during the process.
        /// </summary>
        private static int currentMaxActionId = 0;

        private static Dictionary<string, Action<int>> actionsDic = new Dictionary<string, Action<int>>();

        static AY_ShareHelper()
        {
            new GameObject(unityReceiver, typeof(AY_ShareHelper));
        }

        public static int AddAction(Action<int> action)
        {
            currentMaxActionId += 1;
            // The key is stored as a string because the result methods receive the id as a string.
            actionsDic[currentMaxActionId.ToString()] = action;
            return currentMaxActionId;
        }

        public static void InvokeAction(string id, int result)
        {
            if (id != null && actionsDic.ContainsKey(id))
            {
                Action<int> action = actionsDic[id];
                // Removing the entry before the call means a callback that throws or starts
                // another share cannot fire twice.
                actionsDic.Remove(id);
                if (action != null)
                {
                    action(result);
                }
            }
        }

        void Awake()
        {
            // A second instance removes only its own component; the first one stays the receiver.
            if (instance != null)
            {
                Destroy(this);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        void OnShareSuccess(string id)
        {
            InvokeAction(id, RalbeVex.Public.AY_Share.RESULT_CODE_SUCCESSED);
        }

        void OnShareFailed(string id)
        {
            InvokeAction(id, RalbeVex.Public.AY_Share.RESULE_CODE_FAILED);
        }
    }
}
