/*
 * SDK helpers: JSON parsing that falls back to an empty object, Unix-second time conversions,
 * build channel and device info, editor detection, the UI canvas root, and native alert dialogs
 * that only log in the editor.
 */
using System;
using UnityEngine;
using SelbeRix.Utils;
using SelbeRix.Utils.SimpleJSON;
using SelbeRix.Device.Android;
using SYVORIX.UIFrame;
using RalbeVex.Private;

namespace RalbeVex.Public
{
    public static class AY_Utils
    {
        /// <summary>解析json，为空时返回空的对象</summary>
        public static JSONNode GetJsonMap(string json, bool silent)
        {
            if (string.IsNullOrEmpty(json))
                json = "{}";

            return JSONNode.Parse(json, silent);
        }

        /// <summary>UTC秒数转为时间</summary>
        public static DateTime GetReadableTime(int utcSeconds)
        {
            // Treats the value as seconds since the Unix epoch and returns a DateTime of Kind Utc.
            return DateTimeOffset.FromUnixTimeSeconds(utcSeconds).UtcDateTime;
        }

        public static int GetUtcDtSec()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>发布渠道</summary>
        public static int GetTargetType()
        {
            return (int)BuildSettings.DistChannels;
        }

        /// <summary>1 手机，2 平板</summary>
        public static int GetDeviceType()
        {
            // Creates a new DeviceService on every call.
            return new DeviceService().DeviceType;
        }

        public static string GetDeviceId()
        {
            return new DeviceService().DeviceId;
        }

        public static bool isEditor()
        {
            return Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor;
        }

        /// <summary>界面根节点所在的Canvas</summary>
        public static Canvas GetCanvasRoot()
        {
            // Returns the nearest Canvas on AY_ViewManager.main or any of its parents.
            return AY_ViewManager.main.GetComponentInParent<Canvas>();
        }

        // 编辑器里没有原生对话框：打印出来，并当作点了默认按钮
        public static void OpenAlertDialog(string title, string message, string okLabel, Action actionOK = null)
        {
            if (isEditor())
            {
                Debug.Log("[alert] " + title + ": " + message);
                // In the editor, the one-button dialog behaves as if OK were pressed.
                if (actionOK != null)
                    actionOK();
                return;
            }

            AY_Android.OpenAlertDialog(title, message, okLabel, actionOK);
        }

        public static void OpenAlertDialogNoBlod(string title, string message, string okLabel, string cancelLabel, Action actionOK, Action actionCancel)
        {
            if (isEditor())
            {
                Debug.Log("[alert] " + title + ": " + message);
                // In the editor, the two-button dialog behaves as if cancel were pressed, not OK.
                if (actionCancel != null)
                    actionCancel();
                return;
            }

            AY_Android.OpenAlertDialog(title, message, okLabel, cancelLabel, actionOK, actionCancel);
        }
    }
}
