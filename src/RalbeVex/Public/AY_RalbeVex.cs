/*
 * Tracks whether the app version changed since the last run and exposes SDK-wide actions. Init
 * records the current appcfg version and starts notifications. OnAndroidBack reports whether share
 * or notification work is in progress. RateApp asks for a store review.
 */
namespace RalbeVex.Public
{
    public static class AY_RalbeVex
    {
        private const string KEY_APP_VERSION = "app_version";

        // 上次运行的版本和appcfg里的当前版本不同，就是刚更新（包括首次安装）
        private static bool justUpdated = AY_Data.GetString("sys", KEY_APP_VERSION, string.Empty) != AY_Data.GetString("appcfg", "ver", string.Empty);

        // 有静态构造函数，上面的比较就在第一次用到本类时、Init记下当前版本之前进行
        static AY_RalbeVex()
        {
        }

        /// <summary>记下当前版本，启动通知</summary>
        public static void Init()
        {
            // Saved at once, so the next launch compares against this version; IsJustUpdated keeps
            // its earlier value.
            AY_Data.SetString("sys", KEY_APP_VERSION, AY_Data.GetString("appcfg", "ver", string.Empty), true);
            AY_Notification.Init();
        }

        public static bool IsJustUpdated()
        {
            return justUpdated;
        }

        /// <summary>SDK正忙（分享、通知设置）时吃掉返回键</summary>
        public static bool OnAndroidBack()
        {
            return AY_Share.IsBusying() || AY_Notification.IsBusying();
        }

        public static void RateApp()
        {
            AY_Review.RequestReview();
        }
    }
}
