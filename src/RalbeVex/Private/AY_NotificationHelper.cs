/*
 * Keeps a persistent receiver GameObject named AY_NotificationHelper, created when the class is
 * first used. SetListener stores a single listener, replacing any earlier one.
 * OnRegisterUserNotificationSettings parses the incoming string to an int, giving 0 when parsing
 * fails. It passes that value to the listener and then clears it, so each SetListener yields at
 * most one callback.
 */
using System;

using UnityEngine;

using SelbeRix.Utils;

namespace RalbeVex.Private
{
    public class AY_NotificationHelper : MonoBehaviour
    {
        private static AY_NotificationHelper instance;

        public static string unityReceiver = "AY_NotificationHelper";

        static AY_NotificationHelper()
        {
            if (instance == null)
            {
                // The static constructor creates the object, so touching any static member,
                // SetListener included, makes sure the receiver exists.
                instance = new GameObject(unityReceiver, typeof(AY_NotificationHelper)).GetComponent<AY_NotificationHelper>();
            }
        }

        public AY_NotificationHelper()
        {
        }

        private static Action<int> notificationListener = null;
        /// <summary>
        /// 设置监听
        /// </summary>
        /// <param name="listener"></param>
        public static void SetListener(Action<int> listener)
        {
            notificationListener = listener;
        }

        private void OnRegisterUserNotificationSettings(string notificationSetting)
        {
            Debugger.Log("notify", "AY_NotificationHelper OnRegisterUserNotificationSettings: settings: " + notificationSetting);
            if (notificationListener != null)
            {
                int status = 0;
                // A string that does not parse leaves status at 0.
                int.TryParse(notificationSetting, out status);
                notificationListener(status);
                // Cleared after one call; a later settings message reaches no listener until
                // SetListener is called again.
                notificationListener = null;
            }
        }
    }
}
