/*
 * Routes share requests from the game to a native Android share class through static calls,
 * tracking each request in analytics and with a busy flag and audio mute. Public methods log the
 * share, wrap the caller's callback with CreateCallback and forward to the private Android
 * methods. Those register the wrapper with AY_ShareHelper and pass its id as the first argument to
 * the native class. Image shares first request external storage permission, save the texture as a
 * PNG in external or internal storage depending on the answer, then share that file. In the
 * editors no native class exists, so each registered request is completed at once with the failure
 * code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SelbeRix.Common;
using GameAnalytics = SelbeRix.Analytics.GameAnalytics;

namespace RalbeVex.Public
{
	public class AY_Share
	{
		/// <summary>
		/// logTag is the busy tag for most wrappers and the key under which CreateCallback mutes
		/// and unmutes audio in every wrapper.
		/// </summary>
		public const string  logTag                     = "share";
        public const int     RESULT_CODE_SUCCESSED      = 0;
        public const int     RESULE_CODE_FAILED         = 1;
        /// <summary>
        /// Permission results use the same values as share results; the image flows compare against
        /// RESULT_GRANT_EXTERNAL_SUCCESSED to pick external storage.
        /// </summary>
        public const int     RESULT_GRANT_EXTERNAL_SUCCESSED = 0;
        public const int     RESULT_GRANT_EXTERNAL_FAILED   = 1;

        /// <summary>
        /// Busy state per tag; a share counts as in progress while any tag maps to true.
        /// </summary>
        private static Dictionary<string, bool> shareBusyingTags = new Dictionary<string, bool>();
        private static string nativeShareClassName = "com.unity.nativeshare.NativeShare";
        /// <summary>
        /// Stays null in the editors; every native call checks it and falls back when it is
        /// missing.
        /// </summary>
        private static AndroidJavaClass nativeShareClass = null;

        static AY_Share()
        {
            // The native class is created on every platform except the Windows and macOS editors;
            // where it stays null, NativeShareClassCallStatic fails requests through its fallback.
            if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
                nativeShareClass = new AndroidJavaClass(nativeShareClassName);
        }

        private static void SetBusyingTag(string tag, bool isBusying)
        {
            // Null or empty tags are ignored, so they never mark a share as busy.
            if (!string.IsNullOrEmpty(tag))
            {
                shareBusyingTags[tag] = isBusying;
            }
        }

        /// <summary>
        /// Lets callers avoid starting a second share while a wrapper from CreateCallback has not
        /// yet reported back.
        /// </summary>
        public static bool IsBusying()
        {
            // In the editor nothing is reported as busy, whatever the tags say.
            if (AY_Utils.isEditor())
                return false;
                
            return shareBusyingTags.ContainsValue(true);
        }

        /// <summary>使用截图对生成的图像进行分享</summary>
        /// <param name="title">标题 android有效</param>
        /// <param name="message">分享文本</param>
        /// <param name="url">分享的链接 android有效</param>
        /// <returns></returns>
        public static void ShareWithTexture(string title, string message, string url, Texture2D texture, System.Action<int> callback = null)
        {
            GameAnalytics.TrackService.LogShare("classics", message, string.Empty);
            // This wrapper sets the classsic tag, which stays busy until the inner share wrappers
            // finish and call back through it.
            callback = CreateCallback("classsic", callback);
            // The url is folded into the message after a newline and null is passed as the url, so
            // the native side receives a single text.
            ShareAllContent(title, message + "\n" + url, null, texture, callback);
        }

        public static void ShareWithStreamingAssets(string title, string message, string url, string imageName, System.Action<int> callback = null)
        {
            GameAnalytics.TrackService.LogShare("classics", message, string.Empty);
            callback = CreateCallback("classsic", callback);
            // The image is read straight from streamingAssetsPath and no permission is requested;
            // only the classsic tag is set here, not the share tag.
            ShareAllContentAndroid(title, message + "\n" + url, null, Path.Combine(Application.streamingAssetsPath, imageName), callback);
        }

        /// <summary> Content包括分享的文本信息和图像信息
        /// iOS 暂不支持1\ 单独Text 2、单独图像3、Text与Url一起0
        /// Android 支持四种1、2、3、4
        /// </summary>
        /// <param name="title">Android 标题</param>
        /// <param name="message">Android与IOS有效</param>
        /// <param name="url">Android与IOS有效</param>
        /// <param name="texture">纹理</param>
        /// <param name="callback">回调 resultCode 0 分享成功 1失败</param>
        private static void ShareAllContent(string title, string message, string url, Texture2D texture, System.Action<int> callback = null)
        {
            // Without a texture the text is shared at once through the internal route, with no
            // image and no permission request.
            if (texture == null)
            {
                ShareAllContentFromInternal(title, message, url, null, callback);
            }
            else
            {
                // Runs once the permission request reports back; nothing is saved or shared before
                // that.
                System.Action<int> localCallback = (int ret) =>
                {
                    // 外部存储访问权限OK和Fail都分享，
                    // 只不过OK情况下是将图片保存到externalpath中
                    // Fail的情况下是将图片保存到internalpath中
                    string storagePath = (ret == RESULT_GRANT_EXTERNAL_SUCCESSED ? AY_File.GetExternalStoragePath() : AY_File.GetInternalStoragePath());

                    //用当前时间标示图片路径是为了兼容部分机型的Nokia手机设备无法找到路径问题，每次分享保存都能找到对应的图片
                    //Secure Sharing with WhatsApp Android 7.0 security policyy requirement
                    //需要解决在不同Android系统的兼容性问题，比如Android 7.0或者以上系统存储图片（可社用外部存储卡存储图片）
                    string imagePath = SaveImage(texture, storagePath);    
                    // The share call must match where the image was written: external storage
                    // pairs with ShareAllContentFromExternal, internal storage with the internal
                    // variant.
                    if (ret == RESULT_GRANT_EXTERNAL_SUCCESSED)
                    {
                        ShareAllContentFromExternal(title, message, url, imagePath, callback);
                    }
                    else
                    {
                        ShareAllContentFromInternal(title, message, url, imagePath, callback);
                    }
                };

                // RequestExternalPermission wraps localCallback again, so the share tag is busy
                // while the prompt is open, is cleared when it reports back, and is set again by
                // the share call inside localCallback.
                RequestExternalPermission(localCallback);
            }
        }

        /// <summary>
        /// 仅仅是分享图片
        /// </summary>
        /// <param name="texture">纹理</param>
        public static void ShareTexture(string message, Texture2D texture, System.Action<int> callback = null)
        {
            // Image-only share: whenever the permission result arrives, the texture is saved to a
            // file and shared through the path-based calls.
            System.Action<int> localCallback = (int ret) =>
            {
                //用当前时间标示图片路径是为了兼容部分机型的Nokia手机设备无法找到路径问题，每次分享保存都能找到对应的图片
                //Secure Sharing with WhatsApp Android 7.0 security policyy requirement
                //需要解决在不同Android系统的兼容性问题，比如Android 7.0或者以上系统存储图片（可社用外部存储卡存储图片）
                //外部存储访问权限OK和Fail都分享，
                //只不过OK情况下是将图片保存到externalpath中
                //Fail的情况下是将图片保存到internalpath中
                string storagePath = (ret == RESULT_GRANT_EXTERNAL_SUCCESSED ? AY_File.GetExternalStoragePath() : AY_File.GetInternalStoragePath());
                string imagePath = SaveImage(texture, storagePath);
                // Same external and internal pairing as in ShareAllContent: ShareFromExteral for
                // external storage, Share otherwise.
                if (ret == RESULT_GRANT_EXTERNAL_SUCCESSED)
                {
                    ShareFromExteral(message, imagePath, callback);
                }
                else
                {
                    Share(message, imagePath, callback);
                }
            };

            RequestExternalPermission(localCallback);
        }

        //此处存储文件的方式不同于什么图片是否编码为Jpg,png等,这样会报错
        //需要沿品原有的图像目录结构(比如目录文件最大尺寸maxsize=768),保证存储时图像样式不变
        //Android目录过深则不会分享出去
        public static string SaveImage(Texture2D texture, string storagePath)
        {
            // The file name carries the current UTC time in seconds from AY_Utils.GetUtcDtSec, as
            // images/share_image_<seconds>.png under the chosen storage root.
            string imagePath = Path.Combine(storagePath, string.Format("images/share_image_{0}.png", AY_Utils.GetUtcDtSec()));
            // The image folder is created when missing and then passed to AY_File.DirectoryClear
            // before the new file is written into it.
            string imageDirectory = Path.GetDirectoryName(imagePath);
            GameDebug.Log("Test", imageDirectory);

            //如果该路径不存在则创建目录
            if (!Directory.Exists(imageDirectory))
                Directory.CreateDirectory(imageDirectory);

            //清空所有文件
            AY_File.DirectoryClear(imageDirectory);

            // PNG encoding keeps the texture pixels losslessly and matches the .png extension in
            // the path.
            byte[] pngData = texture.EncodeToPNG();

            //保留的图片不变
            File.WriteAllBytes(imagePath, pngData);

            // Callers pass this full path on to the native share call.
            return imagePath;
        }

        /// <summary>从外部存储获取图片分享 无法获取真实包信息</summary>
        /// <param name="message">分享的文本信息</param>
        /// <param name="imagePath">图像路径</param>
        /// <param name="callback">回调</param>
        public static void ShareFromExteral(string message, string imagePath, System.Action<int> callback = null)
        {
            GameAnalytics.TrackService.LogShare("classics", message, string.Empty);
            // Logs first, then wraps the callback under the share tag before handing the file path
            // to the native side.
            callback = CreateCallback(logTag, callback);
            ShareFromExteralAndroid(message, imagePath, callback);
        }

        /// <summary>申请外部存储的访问权限</summary>
        /// <param name="callback">回调</param>
        public static void RequestExternalPermission(System.Action<int> callback = null)
        {
            // Even the permission prompt sets the busy tag and mutes audio until the native side,
            // or the fallback, reports back.
            callback = CreateCallback(logTag, callback);
            RequestExternalPermissionAndroid(callback);
        }

        /// <summary>校验外部存储的访问权限</summary>
        public static bool CheckExternalPermission()
        {
            // Without a native class, as in the editors, this reports true.
            return CheckExternalPermissionAndorid();
        }

        /// <summary>android设备构建版本
        /// 小于8.0返回值小于26
        /// </summary>
        public static int GetDeviceBuildVersion() 
        {
            // Returns 0 when no native class exists.
            return GetDeviceBuildVersionAndroid();
        }
        
        /// <summary>图片内容分享</summary>
        /// <param name="title">title 标题</param>
        /// <param name="message">文本信息</param>
        /// <param name="url">url 链接</param>
        /// <param name="imagePath">图片路径FileInfo filepath = @"D:\Images\s.png";</param>
        /// <returns></returns>
        private static void ShareAllContentFromInternal(string title, string message, string url, string imagePath, System.Action<int> callback = null)
        {
            callback = CreateCallback(logTag, callback);
            ShareAllContentAndroid(title, message, url, imagePath, callback);
        }

        /// <summary>
        /// Differs from ShareAllContentFromInternal only in the native method it calls, used when
        /// the image sits in external storage.
        /// </summary>
        private static void ShareAllContentFromExternal(string title, string message, string url, string imagePath, System.Action<int> callback = null)
        {
            callback = CreateCallback(logTag, callback);
            ShareAllContentFromExternalAndroid(title, message, url, imagePath, callback);
        }

        /**********************以下分享方法是由各自平台来实现对应的分享，对应关系如下：
          Android平台 ：有NativeShare弹出手机可以分享的客户端进行分享；如果没有对应可以分享的客户端则提示是否需要安装对应的应用程序，如果是则打开应用市场搜索分享应用
          IOS 平台：ShareWithFacebook /ShareWithTwitter/ShareWithEMail 有对应的效果，ios其它的则不支持
        **********************/

        /// <summary> Android_iOS_multiPurpose分享文本信息和图片(如果没有安装社交应用，而收到图片)，收到后展示带有文字分享内容的图片</summary>
        /// <param name="message">文本</param>
        /// <param name="imagePath">图像路径</param>
        /// <param name="callback">回调</param>
        /// <returns></returns>
        public static void Share(string message, string imagePath, System.Action<int> callback = null)
        {
            // Unlike the other public share methods, analytics is logged after the native call has
            // been started.
            callback = CreateCallback(logTag, callback);
		    ShareAndroid(message, imagePath, callback);

            GameAnalytics.TrackService.LogShare("classics", message, string.Empty);
        }

        /// <summary>Android_iOS仅支持facebook分享文本以及图片</summary>
        /// <param name="callback">回调</param>
        /// <returns></returns>
        public static void ShareWithFacebook(System.Action<int> callback = null, string mode = "app", int level = 0)
        {
            GameAnalytics.TrackService.LogShare("fb", string.Empty, string.Empty);
            callback = CreateCallback(logTag, callback);

            // The generated share link is sent as the message with no image; the native call
            // happens only if the app is installed, otherwise an alert ends the request with
            // failure.
            string link = GetShareLink(mode, level);
            //暂不支持IOS
            ShareWithFacebookAndroid(link, null, callback);
            
        }

        /// <summary>Android_iOS仅支持facebook分享文本以及图片</summary>
        /// <param name="imagePath">图像路径</param>
        /// <param name="callback">回调</param>
        /// <returns></returns>
        public static void ShareWithFacebook(string imagePath, System.Action<int> callback = null)
        {
            GameAnalytics.TrackService.LogShare("fb", string.Empty, string.Empty);

            // Image-only variant: the message is empty and the image path goes to the same native
            // call.
            callback = CreateCallback(logTag, callback);

            //暂不支持IOS
            ShareWithFacebookAndroid(string.Empty, imagePath, callback);
        }

        /// <summary>Android_iOS仅支持Twitter分享文本以及图片</summary>
        /// <param name="message">默认文本</param>
        /// <param name="callback">回调</param>
        /// <returns></returns>
        public static void ShareWithTwitter(string message, System.Action<int> callback = null, string mode = "app", int level = 0)
        {
            GameAnalytics.TrackService.LogShare("tw", message, string.Empty);

            // The message gets a newline and the tracked share link for mode and level appended,
            // and no image is sent.
            callback = CreateCallback(logTag, callback);
            // iOS 暂不支持
            ShareWithTwitterAndroid(message + "\n" + GetShareLink(mode, level), null, callback);
        }

        /// <summary>Android_iOS仅支持Twitter分享文本以及图片</summary>
        /// <param name="message">默认文本</param>
        /// <param name="imagePath">图像路径</param>
        /// <param name="callback">回调</param>
        /// <returns></returns>
        public static void ShareWithTwitter(string message, string imagePath, System.Action<int> callback = null)
        {
            GameAnalytics.TrackService.LogShare("tw", message, string.Empty);
            // Shares the given message and image as they are, without adding a link.
            callback = CreateCallback(logTag, callback);
            ShareWithTwitterAndroid(message, imagePath, callback);
        }

        /// <summary>Android_iOS 仅支持email分享，并且支持文本以及图片1\单独文本2\文本+图片3\单独图像
        ///      Android 接受者显示主题 + 分享文本 + 图片分享
        /// </summary>
        /// <param name="imagePath">直接为null为空单独文本分享android,iOS只有图片有效</param>
        public static void ShareWithEMail(string subject, string message, string imagePath, System.Action<int> callback = null)
        {
            GameAnalytics.TrackService.LogShare("email", message, string.Empty);
            callback = CreateCallback(logTag, callback);
            // Uses the five-argument native ShareWithEMail; the overload below adds a link
            // argument to the same native method.
            ShareWithEMailAndroid(subject, message,  imagePath, callback);
        }
    	
        /// <summary>Android_iOS 仅支持email分享，并且支持文本以及图片1\单独文本2\文本+图片3\单独图像
        ///      Android 接受者显示主题 + 分享文本 + 图片分享
        /// </summary>
        /// <param name="message">文本信息</param>
        /// <param name="link">文本中的链接信息</param>
        /// <param name="imagePath">图像路径</param>
        /// <param name="callback">回调</param>
        /// <returns></returns>
        public static void ShareWithEMail(string subject, string message, string link, string imagePath, System.Action<int> callback = null)
        {
            // Logs under email like the overload above; both wrap the callback under the share
            // tag.
            GameAnalytics.TrackService.LogShare("email", message, string.Empty);
            callback = CreateCallback(logTag, callback);
            ShareWithEMailAndroid(subject, message, link, imagePath, callback);
        }

        /// <summary>Android仅支持短信分享，支持文本和图像
        /// </summary>
        /// <param name="message">文本信息</param>
        /// <param name="imagePath">图像路径</param>
        /// <param name="callback">回调</param> 
        public static void ShareWithSMS(string message, string imagePath, System.Action<int> callback = null)
        {
            GameAnalytics.TrackService.LogShare("sms", message, string.Empty);
            // SMS shares go straight to the native call with no installed-app check.
            callback = CreateCallback(logTag, callback);
            ShareWithSMSAndroid(message, imagePath, callback);
        }

        /// <summary>
        /// Builds the share page link from the aid and ver stored under appcfg, the target type,
        /// mode and level, plus the share track code URL-escaped as the rt query value.
        /// </summary>
        public static string GetShareLink(string mode = "app", int level = 0)
        {
            string shareLinkFormat  = "http://share-link.example/nfs/a{0}_v{1}_t{2}_m{3}_l{4}.html?rt={5}";//level和rt参数不影响shareLink生成的hash
            return string.Format(shareLinkFormat, AY_Data.GetString("appcfg", "aid", string.Empty), AY_Data.GetString("appcfg", "ver", string.Empty), AY_Utils.GetTargetType(), mode, level, WWW.EscapeURL(GameAnalytics.TrackService.GetTrackCodeForShare()));
        }

        /// <summary>
        /// Same link without the rt tracking query, so it does not vary with the track code.
        /// </summary>
        public static string GetBaseShareLink(string mode = "app", int level = 0)
        {
            string shareLinkFormat  = "http://share-link.example/nfs/a{0}_v{1}_t{2}_m{3}_l{4}.html";//level和rt参数不影响shareLink生成的hash
            return string.Format(shareLinkFormat, AY_Data.GetString("appcfg", "aid", string.Empty), AY_Data.GetString("appcfg", "ver", string.Empty), AY_Utils.GetTargetType(), mode, level);
        }

        /// <summary>
        /// Marks busyingTag busy and mutes audio under logTag right away, and returns a wrapper
        /// that undoes both before forwarding ret to callback; wrappers can nest, since each clears
        /// only its own tag.
        /// </summary>
        private static Action<int> CreateCallback(string busyingTag, System.Action<int> callback)
        {
            SetBusyingTag(busyingTag, true);
            AY_AudioMgr.SetAudioMute(logTag, true);
            Action<int> localCallback = (int ret) =>
            {
                SetBusyingTag(busyingTag, false);
                AY_AudioMgr.SetAudioMute(logTag, false);
                if (callback != null)
                {
                    callback(ret);
                }
            };

            return localCallback;
        }



        private static void NativeShareClassCallStatic(string methodName, params object[] args)
        {
            if (nativeShareClass != null)
            {
                // Native calls receive the action id string first, followed by the method's own
                // arguments.
                nativeShareClass.CallStatic(methodName, args);
            }
            else if (args.Length > 0)
            {
                // Without a native class the request fails at once: args[0] is the action id
                // string, so InvokeAction delivers RESULE_CODE_FAILED to the wrapper registered
                // under it, clearing its busy tag and mute.
                RalbeVex.Private.AY_ShareHelper.InvokeAction(args[0].ToString(), RESULE_CODE_FAILED);
            }
        }

        /// <summary>检查App是否安装 只适用于Android平台</summary>
        /// <param name="bundleID">应用包名</param>
        /// <returns></returns>
        private static bool IsAppInstalled(string bundleID)
        {
            // In the editors this always returns false, so the social-app shares there show the
            // not-installed alert.
            if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
            {
                AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
                AndroidJavaObject launchIntent = null;

                try
                {
                    // Android returns a null launch intent for packages it cannot launch; a thrown
                    // exception is logged and treated the same way, as not installed.
                    launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
                }
                catch
                {
                    Debug.Log(bundleID + " is not installed");
                }

                if (launchIntent == null)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        #region Android接口

        /// <summary>申请外部存储的访问权限</summary>
        /// <param name="callback">回调</param>
        private static void RequestExternalPermissionAndroid(System.Action<int> callback)
        {
            // AddAction registers the wrapped callback and returns the id that ties the later
            // native or fallback result back to it.
            int action = RalbeVex.Private.AY_ShareHelper.AddAction(callback);
            NativeShareClassCallStatic("RequestExternalPermission", action.ToString());
        }
        
        private static bool CheckExternalPermissionAndorid()
        {
            if (nativeShareClass != null)
            {
                // Reads the permission state synchronously from the native class.
                return nativeShareClass.CallStatic<bool>("CheckExternalPermission");
            }

            return true;
        }

        private static int GetDeviceBuildVersionAndroid()
        {
            if (nativeShareClass != null)
            {
                return nativeShareClass.CallStatic<int>("GetDeviceBuildVersion");
            }

            return 0;
        }

        private static void ShareAllContentAndroid(string title, string message, string url, string imagePath, System.Action<int> callback = null)
        {
            int action = RalbeVex.Private.AY_ShareHelper.AddAction(callback);
            NativeShareClassCallStatic("ShareAllContent", action.ToString(), title, message, url, imagePath, "Choose to share...");
        }

        private static void ShareAllContentFromExternalAndroid(string title, string message, string url, string imagePath, System.Action<int> callback = null)
        {
            int action = RalbeVex.Private.AY_ShareHelper.AddAction(callback);
            NativeShareClassCallStatic("ShareAllContentFromExternal", action.ToString(), title, message, url, imagePath, "Choose to share...");
        }

        private static void ShareFromExteralAndroid(string message, string imagePath, System.Action<int> callback)
        {
            int action = RalbeVex.Private.AY_ShareHelper.AddAction(callback);
            NativeShareClassCallStatic("ShareFromExternal", action.ToString(), message, imagePath, "Choose to share...");
        }

        private static void ShareAndroid(string message, string imagePath, System.Action<int> callback)
        {
            int action = RalbeVex.Private.AY_ShareHelper.AddAction(callback);
            NativeShareClassCallStatic("Share", action.ToString(), message, imagePath, "Choose to share...");
        }

        private static void ShareWithFacebookAndroid(string message, string imagePath, System.Action<int> callback)
        {
            String facebookBundleId = "com.facebook.katana";
            // When the app is missing no action is registered; a localized alert is shown instead,
            // and its close action reports RESULE_CODE_FAILED to the wrapped callback, which
            // clears the busy tag and mute.
            if (IsAppInstalled(facebookBundleId))
            {
                int action = RalbeVex.Private.AY_ShareHelper.AddAction(callback);
                NativeShareClassCallStatic("ShareWithFacebook", action.ToString(), message, imagePath);
            }
            else
            {
                RalbeVex.Private.AY_Android.OpenAlertDialog(RalbeVex.Private.AY_LocalizationForAY.localizationInfo.FbAccountTitle, RalbeVex.Private.AY_LocalizationForAY.localizationInfo.FbAccountMsg, RalbeVex.Private.AY_LocalizationForAY.localizationInfo.BtnOK, 
                                                            () =>
                                                            {
                                                                if (callback != null)
                                                                    callback(AY_Share.RESULE_CODE_FAILED);
                                                            });
            }
        }

        private static void ShareWithTwitterAndroid(string message, string imagePath, System.Action<int> callback)
        {
            string twitterBundleId = "com.twitter.android";
            // Same installed-app check and failure alert as the social share above, with its own
            // localized texts.
            if (IsAppInstalled(twitterBundleId))
            {
                int action = RalbeVex.Private.AY_ShareHelper.AddAction(callback);
                NativeShareClassCallStatic("ShareWithTwitter", action.ToString(), message, imagePath);
            }
            else
            {
                RalbeVex.Private.AY_Android.OpenAlertDialog(RalbeVex.Private.AY_LocalizationForAY.localizationInfo.TwAccountTitle, RalbeVex.Private.AY_LocalizationForAY.localizationInfo.TwAccountMsg, RalbeVex.Private.AY_LocalizationForAY.localizationInfo.BtnOK, 
                                                            () =>
                                                            {
                                                                if (callback != null)
                                                                    callback(AY_Share.RESULE_CODE_FAILED);
                                                            });
            }
        }

        private static void ShareWithEMailAndroid(string subject, string message, string imagePath, System.Action<int> callback)
        {
            int action = RalbeVex.Private.AY_ShareHelper.AddAction(callback);
            NativeShareClassCallStatic("ShareWithEMail", action.ToString(), subject, message, imagePath, "Choose to share...");
        }

        private static void ShareWithEMailAndroid(string subject, string message, string link, string imagePath, System.Action<int> callback)
        {
            int action = RalbeVex.Private.AY_ShareHelper.AddAction(callback);
            // Sends the link as an extra argument before the image path to the same native method
            // name as the overload above.
            NativeShareClassCallStatic("ShareWithEMail", action.ToString(), subject, message, link, imagePath, "Choose to share...");
        }

        private static void ShareWithSMSAndroid(string message, string imagePath, System.Action<int> callback)
        {
            int action = RalbeVex.Private.AY_ShareHelper.AddAction(callback);
            NativeShareClassCallStatic("ShareWithSMS", action.ToString(), message, imagePath, "Choose to share...");
        }

        #endregion
	}
}
