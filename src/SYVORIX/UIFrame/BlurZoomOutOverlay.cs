/*
 * A lighter overlay, alpha 0.4 against the base 0.7. With args["zoomout"] true, it shrinks the
 * manager's "screen" layer to 95% over FadeTime; Close tweens the layer back to scale 1 and
 * CloseNow snaps it there. Without zoom, screenLayer stays null, so both close paths leave the
 * layer alone.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// 模糊遮罩：以较浅的遮色盖住下层界面；args["zoomout"]为true时，当前屏幕界面随之缩小，关闭时复原。
    /// </summary>
    public class BlurZoomOutOverlay : SolidColorOverlay
    {
        const float ZoomOutScale = 0.95f;

        Transform screenLayer;

        protected override Color color
        {
            get { return new Color(0f, 0f, 0f, 0.4f); }
        }

        public override void Init(AY_ViewManager mgr, Hashtable args)
        {
            base.Init(mgr, args);
            // "zoomout" must be present as a bool; a missing key gives null and the cast throws.
            if ((bool)args["zoomout"])
            {
                screenLayer = mgr.GetLayer("screen").transform;
                screenLayer.DOScale(ZoomOutScale, FadeTime);
            }
        }

        public override void Close()
        {
            base.Close();
            if (screenLayer != null)
            {
                screenLayer.DOScale(1f, FadeTime);
            }
        }

        public override void CloseNow()
        {
            base.CloseNow();
            if (screenLayer != null)
            {
                screenLayer.localScale = Vector3.one;
            }
        }
    }
}
