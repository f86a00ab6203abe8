/*
 * Gates game logging behind a debug switch and a per-tag allow list. The static constructor loads
 * the list from a comma-separated config file in app storage, and SetLogEnable edits the list and
 * rewrites the file. Each Log, LogError and LogWarning call formats "[tag]:message" and forwards
 * it through JNI to a native Android log class when the tag or "all" is enabled. On other
 * platforms that Java class is never created, so nothing is emitted. Public static test flags set
 * by the cheat commands, and Assert wrappers active only in debug mode, also live here.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using UnityEngine;

#endregion

/// <summary>
/// Extends the unity game debug class for log message.
/// </summary>
public class GameDebug
{
    #region fields

    /// <summary>
    /// Holds the enabled tags. Entries are compared exactly, so case and surrounding spaces matter.
    /// </summary>
    private static List<string> logEnableTags = new List<string>();

    /// <summary>
    /// Enabling this tag lets every tag through the Log, LogError and LogWarning checks.
    /// </summary>
    private const string logAllEnableTag = "all";

    private static string internalStoragePath;

    private const string debugConfigFile = "gamedebug_config.txt";

    /// <summary>
    /// Debug output starts enabled until SetDebugMode turns it off.
    /// </summary>
    private static bool _debug = true;

    public static bool skipDailyCheck = false;

    public static bool _win_main_panel_test = false;
    public static bool _win_all_panel_test = false;
    public static bool _rate_test = false;
    public static bool _qu_test = false;
    public static bool _non_invitable_friends_test = false;
    public static bool _onekey_test = false;
    public static bool _audio_test = false;
    public static bool _collection_test = false;

    public static int _showlevel_test = -1;

    public static bool _popup_all_test = false;

    public static int _pass_level_num = 1;

    public static bool _free_style = false;

    public static bool _cheat_show = false;

    public static bool _adAlready = false;

    public static bool _uncheckProduct = false;

    #endregion

    #region constructor

    /// <summary>
    /// Runs on the first access to any GameDebug member, even a plain flag read. That first access
    /// therefore reads the config file and, on Android, makes JNI calls.
    /// </summary>
    static GameDebug()
    {
        ReadDebugConfig();
    }

    #endregion

    #region public static methods

    public static void SetFreeStyle(bool value)
    {
        _free_style = value;
    }

    public static void SetUnCheckProduct(bool value)
    {
        _uncheckProduct = value;
    }

    public static void SetDebugMode(bool value)
    {
        _debug = value;
        // Also toggles ADHelper.testLog, so ad logging follows the same switch.
        ADHelper.testLog = value;
    }

    public static bool GetDebugMode()
    {
        return _debug;
    }

    public static void SetDailyShow(bool value)
    {
        // Inverted on purpose: showing the daily content means not skipping its check.
        skipDailyCheck = !value;
    }

    public static void SetCheatMode(bool value)
    {
        _onekey_test = value;
        _cheat_show = value;
        // Cheat mode switches one-key mode, cheat visibility and CheatDialog.CheatUnlocked
        // together.
        CheatDialog.CheatUnlocked = value;
    }

    /// <summary>
    /// Keeps the list free of duplicates, and rewrites the config file on every call even when the
    /// list did not change.
    /// </summary>
    public static void SetLogEnable(string logTag, bool isEnable)
    {
        if (isEnable && !logEnableTags.Contains(logTag))
        {
            logEnableTags.Add(logTag);
        }
        else if (!isEnable && logEnableTags.Contains(logTag))
        {
            logEnableTags.Remove(logTag);
        }

        WriteDebugConfig();
    }

    public static bool GetLogEnable(string logTag)
    {
        return logEnableTags.Contains(logTag);
    }

    public static void SetLogEnable(string[] logTags, bool isEnable)
    {
        if (isEnable)
        {
            foreach (string tag in logTags)
            {
                if (!logEnableTags.Contains(tag))
                {
                    logEnableTags.Add(tag);
                }
            }
        }
        else
        {
            foreach (string tag in logTags)
            {
                if (logEnableTags.Contains(tag))
                {
                    logEnableTags.Remove(tag);
                }
            }
        }

        WriteDebugConfig();
    }

    public static void SetLogMessageReceived(bool isReceived)
    {
    }

    #region Log & LogFormat

    public static void Log(string logTag, object message)
    {
        if (_debug)
        {
            // The tag is lower-cased here, whereas the three-argument overload compares it exactly
            // as given.
            Log(logTag.ToLower(), message, null);
        }
    }

    public static void Log(string logTag, object message, UnityEngine.Object context)
    {
        // The three-argument overload does not test _debug itself, so a direct call to it is gated
        // only by the tag list.
        if (logEnableTags.Contains(GameDebug.logAllEnableTag)
            || logEnableTags.Contains(logTag))
        {
            // For example, tag "map" and message "ready" produce "[map]:ready".
            var logToWrite = string.Format("[{0}]:{1}", logTag, message);
            GameDebug.LogClassCallStatic("Log", "Unity", logToWrite);
        }
    }

    public static void LogFormat(string logTag, string format, params System.Object[] args)
    {
        if (_debug)
        {
            Log(logTag.ToLower(), string.Format(format, args));
        }
    }

    public static void LogFormat(string logTag, UnityEngine.Object context, string format, params System.Object[] args)
    {
        if (_debug)
        {
            Log(logTag.ToLower(), string.Format(format, args), context);
        }
    }

    #endregion

    #region LogError & LogErrorFormat

    public static void LogError(string logTag, object message)
    {
        if (_debug)
        {
            GameDebug.LogError(logTag.ToLower(), message, null);
        }
    }

    public static void LogError(string logTag, object message, UnityEngine.Object context)
    {
        if (!_debug)
        {
            return;
        }

        if (logEnableTags.Contains(GameDebug.logAllEnableTag)
            || logEnableTags.Contains(logTag))
        {
            var logToWrite = string.Format("[{0}]:{1}", logTag, message);
            GameDebug.LogClassCallStatic("LogError", "Unity", logToWrite);
        }
    }

    public static void LogErrorFormat(string logTag, string format, params System.Object[] args)
    {
        if (_debug)
        {
            // The tag is passed unchanged here, but the two-argument LogError lower-cases it.
            LogError(logTag, string.Format(format, args));
        }
    }

    public static void LogErrorFormat(string logTag, UnityEngine.Object context, string format, params System.Object[] args)
    {
        if (_debug)
        {
            LogError(logTag.ToLower(), string.Format(format, args), context);
        }
    }

    #endregion

    #region LogWarning & LogWarningFormat

    public static void LogWarning(string logTag, object message)
    {
        if (_debug)
        {
            LogWarning(logTag.ToLower(), message, null);
        }
    }

    public static void LogWarning(string logTag, object message, UnityEngine.Object context)
    {
        if (!_debug)
        {
            return;
        }

        if (logEnableTags.Contains(GameDebug.logAllEnableTag)
            || logEnableTags.Contains(logTag))
        {
            var logToWrite = string.Format("[{0}]:{1}", logTag, message);
            GameDebug.LogClassCallStatic("LogWarning", "Unity", logToWrite);
        }
    }

    public static void LogWarningFormat(string logTag, string format, params System.Object[] args)
    {
        if (_debug)
        {
            LogWarning(logTag, string.Format(format, args));
        }
    }

    public static void LogWarningFormat(string logTag, UnityEngine.Object context, string format, params System.Object[] args)
    {
        if (_debug)
        {
            LogWarning(logTag.ToLower(), string.Format(format, args), context);
        }
    }

    #endregion

    #endregion

    #region private static methods

    // read config file from app's internal storage, only effect ingame
    private static void ReadDebugConfig()
    {
        // A missing file leaves the list as it was, which is empty on first load.
        var configFilePath = Path.Combine(GameDebug.GetInternalStoragePath(), GameDebug.debugConfigFile);

        if (File.Exists(configFilePath))
        {
            var logTagsStr = File.ReadAllText(configFilePath);
            // Split does not trim, so a file holding "map, grid" enables "map" and " grid", and
            // the second entry never matches a tag.
            GameDebug.logEnableTags = logTagsStr.Split(',').ToList();
        }

        GameDebug.EnableLogForiOS();
    }

    // write config file to app's internal storage, only effect ingame
    private static void WriteDebugConfig()
    {
        var configFilePath = Path.Combine(GameDebug.GetInternalStoragePath(), GameDebug.debugConfigFile);

        // Writes the list as one comma-joined line, which is the format ReadDebugConfig splits.
        File.WriteAllText(configFilePath, string.Join(",", GameDebug.logEnableTags.ToArray()));

        GameDebug.EnableLogForiOS();
    }

    private static void EnableLogForiOS()
    {
    }

    // get the internal external storage path
    private static string GetInternalStoragePath()
    {
        // The path is cached after the first non-empty result.
        if (!string.IsNullOrEmpty(GameDebug.internalStoragePath))
        {
            return GameDebug.internalStoragePath;
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            // JNI chain: current activity, then application context, then files directory, then
            // its absolute path.
            var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            var applicationContext = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
            var filePath = applicationContext.Call<AndroidJavaObject>("getFilesDir");
            GameDebug.internalStoragePath = filePath.Call<string>("getAbsolutePath");
        }

        // Non-Android platforms, or an empty Android result, fall back to
        // Application.persistentDataPath.
        if (string.IsNullOrEmpty(internalStoragePath))
        {
            GameDebug.internalStoragePath = Application.persistentDataPath;
        }

        return GameDebug.internalStoragePath;
    }

    private static string unityLogClassName = "com.unity3d.nativelog.NativeLog";

    private static AndroidJavaClass unityLogClass = null;

    private static void LogClassCallStatic(string methodName, params System.Object[] args)
    {
        // The Java class is created lazily, once, and only on Android.
        if (Application.platform == RuntimePlatform.Android
            && GameDebug.unityLogClass == null)
        {
            GameDebug.unityLogClass = new AndroidJavaClass(GameDebug.unityLogClassName);
        }

        if (GameDebug.unityLogClass != null)
        {
            // Passes "Unity" and the formatted message as the Java method's arguments, as in
            // CallStatic("Log", "Unity", "[map]:ready").
            GameDebug.unityLogClass.CallStatic(methodName, args);
        }
    }

    #endregion

    #region Disable Unity Editor Log, for release version

    public static void Assert(bool condition)
    {
        // Assertions are skipped entirely when debug mode is off.
        if (_debug)
            Debug.Assert(condition);
    }

    public static void Assert(bool condition, UnityEngine.Object context)
    {
        if (_debug)
            Debug.Assert(condition, context);
    }

    public static void Assert(bool condition, object message)
    {
        if (_debug)
            Debug.Assert(condition, message);
    }


    #endregion
}
