using System.Linq;
using SYVORIX;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace RalbeVex.Tests
{
    public class ViewFrameTests
    {
        [Fact]
        public void ADialogClosedByItsButtonReportsItsCloseDetailTakesItsOverlayAndLeavesTheScreenOnTop()
        {
            Game.Start();
            AY_ViewManager views = AY_ViewManager.main;
            views.CloseAllDialog();
            GoodsManager.IncreaseGoods("gem", GameManager.Instance.infoMgr.initInfo.doubleHarvestCost, GameItemSourceId.GET_ITEM_SOURCE_PURCHASE);
            views.PopupDialogByDef("UpdateAllHarvestDialog");
            Game.Frames(20, 0.05f);
            AY_DialogView dialog = views.GetDialog("UpdateAllHarvestDialog");
            int closed = -1;
            dialog.onClose.AddListener(detail => closed = detail);
            Assert.Single(Object.FindObjectsOfType<ModalOverlay>());

            // Btn_Gem reaches the dialog's OnBtnGemClick: it spends the gems, sets closeDetail 1 and closes
            Pointer.Tap(dialog.GetComponentsInChildren<AY_Button>().Single(b => b.name == "Btn_Gem").gameObject);
            Game.Frames(20, 0.05f);

            Assert.Equal((int)AY_DialogView.eCloseDetail.justClose, closed);
            Assert.Equal("PlayScreen", views.GetCurrScreenOrDialogName());
            Assert.Empty(Object.FindObjectsOfType<ModalOverlay>());
        }

        [Fact]
        public void TransitionsSlideAlongTheirOwnAxisCompleteWithAMissingViewAndFollowTheirCustomCurve()
        {
            Game.Start();
            GameObject a = new GameObject("A", typeof(RectTransform));
            GameObject b = new GameObject("B", typeof(RectTransform));
            a.transform.SetParent(AY_ViewManager.main.transform);
            b.transform.SetParent(AY_ViewManager.main.transform);
            a.transform.localPosition = new Vector3(5, 100, 0);
            b.transform.localPosition = new Vector3(7, 200, 0);

            // SlideNone moves sideways to where each view already is
            AY_TransitionEffect.Transit(a, b, 2, AY_Tween.Hash("effect", "SlideNone", "time", 0.2f));
            Game.Frames(10, 0.05f);
            Assert.Equal(5f, a.transform.localPosition.x);
            Assert.Equal(7f, b.transform.localPosition.x);

            // the first screen slides in with no screen before it: the transition still completes
            bool completed = false;
            AY_TransitionEffect.Transit(null, b, 2, AY_Tween.Hash("effect", "SlideToLeft"), _ => completed = true);
            Assert.True(completed);
            Assert.Empty(AY_TransitionEffect.transDict);

            // a zoom with a custom ease follows its curve: halfway there at the end
            AY_TransitionEffect.Transit(a, b, 1, AY_Tween.Hash("effect", "ZoomOut", "time", 0.2f, "easetype", "Custom", "easecurve", AnimationCurve.Linear(0, 0, 1, 0.5f)));
            Game.Frames(10, 0.05f);
            Assert.Equal(0.55f, a.transform.localScale.x, 3);
            Object.Destroy(a);
            Object.Destroy(b);
        }
    }
}
