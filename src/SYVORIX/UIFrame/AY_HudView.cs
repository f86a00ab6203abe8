/*
 * Head-up view that, after base initialization, passes its rectTransform to
 * AY_ViewUtil.TransformCenterParent.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using RalbeVex.Public;
namespace SYVORIX.UIFrame
{
    public class AY_HudView : AY_UIView
    {
        public AY_HudView(): base()
        {
        }


        public override void OnInit()
        {
            base.OnInit();

            AY_ViewUtil.TransformCenterParent(this.rectTransform);
        }
    }
}
