using System.Linq;
using BindingFlags = System.Reflection.BindingFlags;
using SYVORIX;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.Events;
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
        public void ADialogThatKeepsItselfOpenOnceClosesOnTheNextTryAndASubViewShowsAfterItsLoad()
        {
            Game.Start();
            AY_ViewManager views = AY_ViewManager.main;
            views.CloseAllDialog();
            views.PopupDialogByDef("SettingDialog");
            Game.Frames(20, 0.05f);
            AY_DialogView dialog = views.GetDialog("SettingDialog");
            // as a subclass does in its begin-close handler: cancel the first close
            int tries = 0;
            dialog.onBeginClose.AddListener(detail =>
            {
                if (tries++ == 0)
                {
                    typeof(AY_DialogView).GetField("_closeCancelled", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, true);
                }
            });
            GameObject close = dialog.GetComponentsInChildren<AY_Button>().Single(b => b.name == "Btn_Close").gameObject;
            Pointer.Tap(close);
            Game.Frames(20, 0.05f);
            bool kept = views.GetCurrScreenOrDialogName() == "SettingDialog";
            Pointer.Tap(close);
            Game.Frames(20, 0.05f);

            AY_View sub = views.GetCurrScreen().AddView(AY_ViewType.Dialog, "StorageDialog");
            Game.Frames(5, 0.05f);
            float alpha = sub.alpha;
            views.GetCurrScreen().CloseView(sub);
            Game.Frames(2, 0.05f);

            Assert.True(kept);
            Assert.Equal(2, tries);
            Assert.Equal("PlayScreen", views.GetCurrScreenOrDialogName());
            Assert.Equal(1f, alpha);
        }

        [Fact]
        public void AQueuedDialogOfHigherPriorityAddedAsTheShownOneLoadsComesNext()
        {
            Game.Start();
            AY_ViewManager views = AY_ViewManager.main;
            views.CloseAllDialog();
            System.Reflection.MethodInfo add = typeof(AY_UIDialogHelper).GetMethod("AddPopupPriorityDialogByDef", BindingFlags.NonPublic | BindingFlags.Static);
            UnityAction onLoad = () => add.Invoke(null, new object[] { "StorageDialog", null, null, PriorityMode.MANUAL, DialogPriority.HIGH, 0 });
            add.Invoke(null, new object[] { "SettingDialog", onLoad, null, PriorityMode.MANUAL, DialogPriority.MEDIUM, 0 });
            Game.Frames(20, 0.05f);
            string first = views.GetCurrScreenOrDialogName();

            Pointer.Tap(views.GetDialog("SettingDialog").GetComponentsInChildren<AY_Button>().Single(b => b.name == "Btn_Close").gameObject);
            Game.Frames(20, 0.05f);
            string next = views.GetCurrScreenOrDialogName();
            views.CloseAllDialog();
            Game.Frames(20, 0.05f);

            Assert.Equal("SettingDialog", first);
            Assert.Equal("StorageDialog", next);
            Assert.Equal(0, AY_UIDialogHelper.GetDialogCount());
        }
    }
}
