/*
 * Holds the content and schedule of one local notification as a record that does not change once
 * built. It carries Android title, message, ticker and image path with text styling, and iOS
 * title, subtitle, message and attachment. It also carries a day offset, hour, minute, repeat mode
 * and source string. Two constructors fill it: the shorter one for text-only notifications, the
 * longer one adding images, styling and iOS titles. Each instance is stamped with the local time
 * it was built, and NotifyParams is a plain serializable set of text colour, stroke colour, width
 * offset and font name.
 */
using UnityEngine;

using SelbeRix.Common;
using SelbeRix.Utils;
using SelbeRix.Utils.SimpleJSON;

namespace RalbeVex.Public
{
    internal class AY_NotificationData
    {
        /// <summary>
        /// Text-only form: the fields it takes no parameter for (image path, styling, iOS title,
        /// subtitle and attachment) stay null.
        /// </summary>
        public AY_NotificationData(string mAndroidTitle,
                                   string mAndroidMessage,
                                   string mAndroidTicker,
                                   string miOSMessage,
                                   int    mId,
                                   int    mAfterDays,
                                   int    mHour,
                                   int    mMinute,
                                   NotifyRepeatMode mNotifyRepeatMode,
                                   string mNotificationSource)
        {
            notificationId     = mId;
            // Null Android strings and a null iOS message become empty strings here, so readers of
            // these properties never see null from this constructor.
            androidTitle       = mAndroidTitle      == null ? string.Empty : mAndroidTitle;
            androidMessage     = mAndroidMessage    == null ? string.Empty : mAndroidMessage;
            androidTicker      = mAndroidTicker     == null ? string.Empty : mAndroidTicker;
            iosMessage         = miOSMessage        == null ? string.Empty : miOSMessage;

            this.afterDays         = mAfterDays;
            this.hour              = mHour;
            this.minute            = mMinute;
            this.notifyRepeatMode  = mNotifyRepeatMode;
            this.notificationSource= mNotificationSource;

            // Local wall-clock time at construction, not the time the notification is due;
            // afterDays, hour and minute describe that separately.
            generateDate = System.DateTime.Now;
        }

        public AY_NotificationData(string          mAndroidTitle,
                                   string          mAndroidMessage,
                                   string          mAndroidTicker,
                                   string          mAndroidImagePath,
                                   NotifyParams    mNotifyParams,
                                   string          miOSTitle,
                                   string          miOSSubTitle,
                                   string          miOSMessage,
                                   string          miOSAttachmentPath,
                                   int             mId,
                                   int             mAfterDays,
                                   int             mHour,
                                   int             mMinute,
                                   NotifyRepeatMode mNotifyRepeatMode,
                                   string          mNotificationSource)
        {
            notificationId     = mId;
            androidTitle       = mAndroidTitle      == null ? string.Empty : mAndroidTitle;
            androidMessage     = mAndroidMessage    == null ? string.Empty : mAndroidMessage;
            androidTicker      = mAndroidTicker     == null ? string.Empty : mAndroidTicker;
            // Unlike the three Android strings above, the image path and every value below are
            // stored exactly as passed, so any of them may be null.
            andoridImagePath   = mAndroidImagePath;

            this.notifyParams  = mNotifyParams;

            iosTitle           = miOSTitle;
            iosSubTitle        = miOSSubTitle;
            iosMessage         = miOSMessage;
            iosAttachmentPath  = miOSAttachmentPath;

            afterDays          = mAfterDays;
            hour               = mHour;
            minute             = mMinute;
            notifyRepeatMode   = mNotifyRepeatMode;
            notificationSource = mNotificationSource;

            generateDate       = System.DateTime.Now;
        }
        /// <summary>
        /// Every property has a private setter and is written only by the constructors, so an
        /// instance keeps its values once built.
        /// </summary>
        public int    notificationId      { get; private set; }
        public string androidTitle        { get; private set; }
        public string androidMessage      { get; private set; }
        public string androidTicker       { get; private set; }
        public string andoridImagePath    { get; private set; }
        public NotifyParams notifyParams  { get; private set; }
        public string iosTitle            { get; private set; }
        public string iosSubTitle         { get; private set; }
        public string iosMessage          { get; private set; }
        public string iosAttachmentPath   { get; private set; }
        public int    afterDays           { get; private set; }
        public int    hour                { get; private set; }
        public int    minute              { get; private set; }
        public NotifyRepeatMode notifyRepeatMode { get; private set; }
        public string notificationSource  { get; private set; }

        public System.DateTime generateDate { get; private set; }
    }
    
    /// <summary>
    /// Serializable lets Unity store and show these public fields, for example in the inspector,
    /// when a NotifyParams is part of another serialized object.
    /// </summary>
    [System.Serializable]
    public class NotifyParams
    {
        public Color  notifyTextColor;
        public Color  notifyTextStrokeColor;
        public int    notifyTextWidthOffset;
        public string notifyTextFontName;
    }
}
