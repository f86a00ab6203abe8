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
    }
}
