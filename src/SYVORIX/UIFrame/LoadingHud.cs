/*
 * Each load drops any pending Cancel before scheduling a new one, so reopening restarts the
 * countdown. args must be a Dictionary<string, object> holding a boxed float under "cancel_time",
 * and Invoke finds Cancel by its name.
 */
using System.Collections.Generic;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// 加载界面（AY_ViewManager.SetLoadingHud打开）：挡住下层界面，cancel_time秒后自行关闭。
    /// </summary>
    public class LoadingHud : AY_HudView
    {
        const string CANCEL_METHOD = "Cancel";

        public override void OnLoad(object args)
        {
            base.OnLoad(args);
            Dictionary<string, object> viewArgs = args as Dictionary<string, object>;
            CancelInvoke(CANCEL_METHOD);
            Invoke(CANCEL_METHOD, (float)viewArgs["cancel_time"]);
        }

        void Cancel()
        {
            AY_ViewManager.SetLoadingHud(false);
        }
    }
}
