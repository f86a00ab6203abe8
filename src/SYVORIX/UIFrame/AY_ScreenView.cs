/*
 * Full-screen view that stretches its rectTransform through AY_ViewUtil.TransformFullParent on
 * load and fits itself around an ad banner. FitAdBanner gets false when m_LayoutWithAdBanner is
 * set and true when only m_AutoFitAdBanner is set. The fit runs on load and again 0.3 seconds
 * after the enter transition ends. Banner show and hide listeners are added in that delayed step
 * and removed when exit begins; they refit only in auto-fit mode.
 */
using UnityEngine;
using RalbeVex.Public;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// 全屏界面基类。
    /// </summary>
    public class AY_ScreenView : AY_UIView
    {
        [SerializeField]
        bool m_LayoutWithAdBanner;
        //当广告条显示或隐藏时，是否自动调整大背景的大小。
        [SerializeField]
        bool m_AutoFitAdBanner;

        public override void OnLoad(object args)
        {
            base.OnLoad(args);

            AY_ViewUtil.TransformFullParent(this.rectTransform);

            // m_LayoutWithAdBanner takes precedence; with both flags off, no fit happens.
            if (m_LayoutWithAdBanner)
                FitAdBanner(false);
            else if (m_AutoFitAdBanner)
                FitAdBanner(true);
        }

        public override void OnEnterEnd()
        {
            base.OnEnterEnd();

            WaitForSecondsDo(0.3f, () =>
            {
                if (m_LayoutWithAdBanner)
                    FitAdBanner(false);
                else if (m_AutoFitAdBanner)
                    FitAdBanner(true);

                this.viewManager.AddListener("adbanner_show", OnAdBannerShow);
                this.viewManager.AddListener("adbanner_hide", OnAdBannerHide);
            });

        }

        public override void OnExitBegin()
        {
            base.OnExitBegin();
            this.viewManager.RemoveListener("adbanner_show", OnAdBannerShow);
            this.viewManager.RemoveListener("adbanner_hide", OnAdBannerHide);
        }

        protected virtual void OnAdBannerShow()
        {
            if (m_AutoFitAdBanner)
                FitAdBanner(true);
        }

        protected virtual void OnAdBannerHide()
        {
            if (m_AutoFitAdBanner)
                FitAdBanner(true);
        }
    }
}
