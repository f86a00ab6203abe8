/*
 * Schedules and cancels Android local notifications by calling static methods of the Java class
 * com.unity.notification.UnityNotification, keeping a per-ID copy of each request so it can be
 * replayed. The enabled flag is read at Init and persisted in the sys section of AY_Data. While
 * the flag is off, requests are only stored; turning it on schedules every stored request again.
 * Init clears shown notifications, reads the launch source from the current activity and passes it
 * to AY_BaseGameApp, then repeats this on each resume. In the macOS or Windows editor the Java
 * calls are skipped with a log line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SelbeRix.Utils;
using RalbeVex.Private;

namespace RalbeVex.Public
{
    public class AY_Notification
    {
        public const string logTag = "notify";
        private const string NOTIFICATION_SOURCE = "notification_source";

        private const string KEY_NOTIFICATION_ENABLE = "notification_enable";
        /// <summary>
        /// Compared by sign everywhere: any value above 0 counts as enabled.
        /// </summary>
        private static int notificationEnable = 1;

        /// <summary>
        /// Every added request by ID; adding again with the same ID replaces the stored request.
        /// Turning the flag off cancels alarms but keeps these, while RemoveAllNotifications clears
        /// them.
        /// </summary>
        private static Dictionary<int, AY_NotificationData> notificationDatas = new Dictionary<int, AY_NotificationData>();

        /// <summary>
        /// Set by CleanAllNotification from the activity's GetNotificationSource; it becomes null
        /// when there is no current activity.
        /// </summary>
        private static string openSource = string.Empty;

        private static string unityNotificationClassName = "com.unity.notification.UnityNotification";
        /// <summary>
        /// Created lazily on the first Java call outside the macOS and Windows editors; inside
        /// those editors it stays null.
        /// </summary>
        private static AndroidJavaClass unityNotificationClass = null;

        /// <summary>
        /// Busy state per tag; IsBusying is true while any tag is marked true.
        /// </summary>
        private static Dictionary<string, bool> notifyBusyingTags = new Dictionary<string, bool>();

        public AY_Notification()
        {
        }

        public static void Init()
        {
            // The default for the stored flag comes from AY_BaseGameApp and is used when no value
            // has been saved.
            notificationEnable = AY_Data.GetInt("sys", KEY_NOTIFICATION_ENABLE, AY_BaseGameApp.GetNotificationEnabled() ? 1 : 0);
            Action<bool> callback = null;
            // On resume (isPause false) the clean-and-report steps run again, passing true to
            // DealWithNotificationSource where the launch path below passes false.
            callback = (isPause)=> {
                if (isPause == false)
                {
                    CleanAllNotification();
                    
                    if(AY_BaseGameApp.GetInstance() != null)
                        AY_BaseGameApp.GetInstance().DealWithNotificationSource(GetOpenSource(), true);
                }
			};
            
            // Must run before GetOpenSource, because CleanAllNotification is what reads the source
            // into openSource.
            CleanAllNotification();

            if (AY_BaseGameApp.GetInstance() != null)
                AY_BaseGameApp.GetInstance().DealWithNotificationSource(GetOpenSource(), false);

            if (callback != null)
                AY_Helper.AddOnSystem(logTag, callback, 3);
        }

        public static int GetEnable()
        {
            return notificationEnable;
        }

        /// <summary>
        /// Enabling while the OS reports notifications off shows a dialog. Confirming opens the
        /// notification settings and sets the flag; cancelling leaves the flag as it was. Both
        /// report the current flag. Since IsRegisterLocalRequestShown returns 1, only
        /// IsLocalRegistered decides whether the dialog appears. Disabling needs no dialog and
        /// reports the requested value.
        /// </summary>
        public static void SetEnable(int isEnable, Action<int> callback = null)
        {
            if (isEnable > 0)
            {
                if(IsRegisterLocalRequestShown() > 0 && IsLocalRegistered() <= 0)
                {
                    AY_Utils.OpenAlertDialogNoBlod(AY_LocalizationForAY.localizationInfo.NotifyOpenSettingsTitle, AY_LocalizationForAY.localizationInfo.NotifyOpenSettingsMsg, AY_LocalizationForAY.localizationInfo.NotifyOpenSettingsOK, AY_LocalizationForAY.localizationInfo.NotifyOpenSettingsCancel, () =>
                    {
                        OpenNotificationSettings();
                        SetEnableInternal(isEnable);


                        if (callback != null)
                            callback(notificationEnable);
                    }, () =>
                    {
                        if (callback != null)
                            callback(notificationEnable);
                    });
                }
                else
                {
                    SetEnableInternal(isEnable);

                    if (callback != null)
                        callback(notificationEnable);
                }
            }
            else
            {
                SetEnableInternal(isEnable);

                if (callback != null)
                    callback(isEnable);
            }
        }

        public static void SetEnableInternal(int isEnable)
        {
            // Returns at once when the requested value has the same sign as the current one, so
            // repeated calls don't reschedule. Switching on reschedules every stored request,
            // using the image call when an Android image path is set. Switching off cancels each
            // stored ID but keeps the data.
            if ((notificationEnable > 0 && isEnable > 0) || (notificationEnable <= 0 && isEnable <= 0))
                return;

            notificationEnable = isEnable;
            AY_Data.SetInt("sys", KEY_NOTIFICATION_ENABLE, notificationEnable, true);

            if (notificationEnable > 0)
            {
                foreach (int key in notificationDatas.Keys)
                {
                    AY_NotificationData notificationData = notificationDatas[key];

                    if (string.IsNullOrEmpty(notificationData.andoridImagePath))
                        SetNotification(key, notificationData.afterDays, notificationData.hour, notificationData.minute, notificationData.notifyRepeatMode, 
                            notificationData.androidTitle, notificationData.androidMessage, notificationData.androidTicker,notificationData.notificationSource );
                    else
                        SetNotificationWithImage(notificationData);
                }
            }
            else
            {
                foreach (int key in notificationDatas.Keys)
                {
                    CancelAlarm(key);
                }
            }
        }

        public static void AddNotification(string androidTitle, string androidMessage, string androidTicker, string iosMessage, int id, int afterDays, int hour, int minute, NotifyRepeatMode notifyRepeatMode, string notificationSource = "")
        {
            // The request is stored first so it can be replayed later, and it is scheduled only
            // while enabled; iosMessage is only stored.
            AY_NotificationData notificationData = new AY_NotificationData(androidTitle, androidMessage, androidTicker, iosMessage, id, afterDays, hour, minute, notifyRepeatMode, notificationSource);
            notificationDatas[id] = notificationData;

            if (notificationEnable > 0)
            {
                SetNotification(id, afterDays, hour, minute, notifyRepeatMode, androidTitle, androidMessage, androidTicker, notificationSource);
            }
        }

        public static void AddNotificationWithTexture(string androidTitle, string androidMessage, string androidTicker, NotifyParams notifyParams, string iosTitle, string iosSubTitle, string iosMessage,
            Texture2D texture, int id, int afterDays, int hour, int minute, NotifyRepeatMode notifyRepeatMode, string notificationSource = "")
        {
            // The texture is written as a PNG, and that one file path is given as both the Android
            // and the iOS image path.
            string imagePath = SaveImage(texture, id);
            AddNotificationWithImage(androidTitle, androidMessage, androidTicker, imagePath, notifyParams, iosTitle, iosSubTitle, iosMessage, imagePath, id, afterDays, hour, minute, notifyRepeatMode, notificationSource);
        }

        public static void AddNotificationWithImageName(string androidTitle, string androidMessage, string androidTicker, NotifyParams notifyParams, string iosTitle, string iosSubTitle, string iosMessage,
            string imageName, int id, int afterDays, int hour, int minute, NotifyRepeatMode notifyRepeatMode, string notificationSource = "")
        {
            // Android gets a path relative to streaming assets, while iOS gets the full path under
            // Application.streamingAssetsPath.
            string imagePath = string.Format("RalbeVex/UnityNotification/{0}", imageName);
            string streamingImagePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, imagePath);
            AddNotificationWithImage(androidTitle, androidMessage, androidTicker, imagePath, notifyParams, iosTitle, iosSubTitle, iosMessage, streamingImagePath, id, afterDays, hour, minute, notifyRepeatMode, notificationSource);
        }
        
        private static void AddNotificationWithImage(string androidTitle, string androidMessage, string androidTicker, string androidImagePath, NotifyParams notifyParams, string iosTitle, string iosSubTitle, string iosMessage,
            string iosImagePath, int id, int afterDays, int hour, int minute, NotifyRepeatMode notifyRepeatMode, string notificationSource = "")
        {
            AY_NotificationData notificationData = new AY_NotificationData(androidTitle, androidMessage, androidTicker, androidImagePath, notifyParams, iosTitle, iosSubTitle, iosMessage,
                iosImagePath, id, afterDays, hour, minute, notifyRepeatMode, notificationSource);
            notificationDatas[id] = notificationData;

            if (notificationEnable > 0)
            {
                SetNotificationWithImage(notificationData);
            }
        }

        public static void RemoveAllNotifications()
        {
            // Each stored ID is cancelled before the map is cleared, so requests already scheduled
            // on the Java side are removed too.
            foreach (int key in notificationDatas.Keys)
            {
                CancelAlarm(key);
            }
            notificationDatas.Clear();
        }

        public static void RemoveNotification(int id)
        {
            if (notificationDatas.ContainsKey(id))
            {
                notificationDatas.Remove(id);
            }
            // The cancel is sent even for an ID that was never stored.
            CancelAlarm(id);
        }

        public static void MarkRegisterLocalRequstShown()
        {
            // add this function for not break any api
            // do not anything in terminals
        }

        //这个方法没有用
        public static int IsRegisterLocalRequestShown()
        {
            // register request is always shown on all platforms
            return 1;
        }

        /// <summary>
        /// Reports the OS-level permission, not the notificationEnable flag; in the macOS or
        /// Windows editor this returns 1.
        /// </summary>
        public static int IsLocalRegistered()
        {
            return AreNotificationsEnabled() ? 1 : 0;
        }

        private static void SetBusyingTag(string tag, bool isBusying)
        {
            if (!string.IsNullOrEmpty(tag))
            {
                notifyBusyingTags[tag] = isBusying;
            }
        }

        public static bool IsBusying()
        {
            return notifyBusyingTags.ContainsValue(true);
        }

        /// <summary>
        /// Only turns the flag on and reports 1; no OS permission request is made.
        /// </summary>
        public static void RegisterLocal(Action<int> callback = null)
        {
            SetEnableInternal(1);
            if (callback != null)
            {
                callback(1);
            }
        }

        public static void OpenNotificationSettings()
        {
            _OpenNotificationSettings();
        }

        public static void OpenOverlayPermission()
        {
            _OpenOverlayPermission();
        }

        public static string GetOpenSource()
        {
            return openSource;
        }

        private static string SaveImage(Texture2D texture, int notificationId)
        {
            // One file per notification ID under internal storage, for example
            // notification/notification_image_7.png for ID 7. A later call with the same ID
            // overwrites the file.
            string path = System.IO.Path.Combine(AY_File.GetInternalStoragePath(), string.Format("notification/notification_image_{0}.png", notificationId));
            string directory = System.IO.Path.GetDirectoryName(path);
            if (!System.IO.Directory.Exists(directory))
            {
                System.IO.Directory.CreateDirectory(directory);
            }
            byte[] fileBytes = texture.EncodeToPNG();
            System.IO.File.WriteAllBytes(path, fileBytes);
            return path;
        }

        private static void SetNotification(int id, int afterDays, int hour, int minute, NotifyRepeatMode notifyRepeatMode, string title, string message, string ticker, string notificationSource)
        {
            // Repeat interval in seconds, worked out from tick constants: 0 for no repeat, 86400
            // for Daily and 2592000 (30 days) for Monthly.
            int repeateTime = 0;
            if (notifyRepeatMode == NotifyRepeatMode.Daily)
            {
                repeateTime = (int)(TimeSpan.TicksPerDay / TimeSpan.TicksPerSecond);
            }
            else if (notifyRepeatMode == NotifyRepeatMode.Monthly)
            {
                repeateTime = (int)(TimeSpan.TicksPerDay * 30 / TimeSpan.TicksPerSecond);
            }
            Debugger.LogFormat(logTag, "SetNotificationAndorid: id:{0} afterDays:{1} hour:{2} minute:{3} repeateTime:{4}", id, afterDays, hour, minute, repeateTime);

            NotificationClassCallStatic("SetNotification", id, afterDays, hour, minute, repeateTime, title, message, ticker, notificationSource);
        }

        private static void SetNotificationWithImage(AY_NotificationData notificationData)
        {
            int repeateTime = 0;
            if (notificationData.notifyRepeatMode == NotifyRepeatMode.Daily)
            {
                repeateTime = (int)(TimeSpan.TicksPerDay / TimeSpan.TicksPerSecond);
            }
            else if (notificationData.notifyRepeatMode == NotifyRepeatMode.Monthly)
            {
                repeateTime = (int)(TimeSpan.TicksPerDay * 30 / TimeSpan.TicksPerSecond);
            }
            Debugger.LogFormat(logTag, "SetNotificationWithImageAndorid: id:{0} afterDays:{1} hour:{2} minute:{3} repeateTime:{4}", 
                notificationData.notificationId, notificationData.afterDays, notificationData.hour, notificationData.minute, repeateTime);

            // The text colour is sent as #RRGGBB and the stroke colour as #AARRGGBB. Substring(6)
            // takes the alpha pair from the RGBA string, so RGBA 11223380 becomes #80112233.
            NotificationClassCallStatic("SetNotificationWithImage", notificationData.notificationId, notificationData.afterDays, 
                notificationData.hour, notificationData.minute, repeateTime,
                notificationData.androidTitle, notificationData.androidMessage, notificationData.androidTicker, 
                notificationData.andoridImagePath, string.Format("#{0}", ColorUtility.ToHtmlStringRGB(notificationData.notifyParams.notifyTextColor)),
                string.Format("#{0}{1}", ColorUtility.ToHtmlStringRGBA(notificationData.notifyParams.notifyTextStrokeColor).Substring(6), ColorUtility.ToHtmlStringRGB(notificationData.notifyParams.notifyTextStrokeColor)),
                notificationData.notifyParams.notifyTextWidthOffset, notificationData.notifyParams.notifyTextFontName, notificationData.notificationSource);
        }

        private static void CancelAlarm(int id)
        {
            Debugger.LogFormat(logTag, "CancelAlarm: id:{0}", id);

            NotificationClassCallStatic("CancelNotification", id);
        }

        private static void CleanAllNotification()
        {
            Debugger.LogFormat(logTag, "CleanAllNotification");

            // The source is read before ClearIntent runs; the ?. makes it null when there is no
            // current activity.
            openSource = AY_Android.GetCurrentActivity()?.CallStatic<string>("GetNotificationSource");

            NotificationClassCallStatic("CleanAllNotifications");
            NotificationClassCallStatic("ClearIntent");
        }

        private static bool AreNotificationsEnabled()
        {
            // Starts as true, so the editor, where the Java class is never created, counts as
            // enabled.
            bool enabled = true;
            if (unityNotificationClass == null && Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
            {
                unityNotificationClass = new AndroidJavaClass(unityNotificationClassName);
            }
            if (unityNotificationClass != null)
            {
                enabled = unityNotificationClass.CallStatic<bool>("AreNotificationsEnabled");
            }
            return enabled;
        }

        private static void _OpenSettings()
        {
            NotificationClassCallStatic("OpenSettings");
        }

        private static void _OpenNotificationSettings()
        {
            NotificationClassCallStatic("OpenNotificationSettings");
        }

        private static void _OpenOverlayPermission()
        {
            if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
            {
                NotificationClassCallStatic("OpenOverlayPermission");
            }
        }

        /// <summary>
        /// Shared entry for every Java call. Outside the macOS and Windows editors it creates the
        /// class once and reuses it; inside them it logs and returns, so scheduling there has no
        /// effect.
        /// </summary>
        private static void NotificationClassCallStatic(string methodName, params object[] args)
        {
            if (unityNotificationClass == null)
            {
                if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
                {
                    unityNotificationClass = new AndroidJavaClass(unityNotificationClassName);
                }
                else
                {
                    Debugger.Log(logTag, "SetNotification would not show a notification in editor");
                    return;
                }
            }
            if (unityNotificationClass != null)
            {
                unityNotificationClass.CallStatic(methodName, args);
            }
        }
    }
}
