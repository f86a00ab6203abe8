/*
 * Tests the UI frame the game's views run on: dialog closing and its overlay, cancelled closes,
 * the priority queue of dialogs, transitions, view animations defined in XML and the grid view.
 * Each test starts the game, and the objects it creates are destroyed at its end. Private fields
 * that a scene would fill are set by reflection, and NewGrid builds a grid view whose item size
 * comes from its caption.
 */
using System.Linq;
using BindingFlags = System.Reflection.BindingFlags;
using SYVORIX;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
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
            // The gem button needs doubleHarvestCost gems, so they are added first.
            GoodsManager.IncreaseGoods("gem", GameManager.Instance.infoMgr.initInfo.doubleHarvestCost, GameItemSourceId.GET_ITEM_SOURCE_PURCHASE);
            views.PopupDialogByDef("UpdateAllHarvestDialog");
            Game.Frames(20, 0.05f);
            AY_DialogView dialog = views.GetDialog("UpdateAllHarvestDialog");
            // -1 is no close detail, so a missing onClose call shows in the assert.
            int closed = -1;
            dialog.onClose.AddListener(detail => closed = detail);
            // Exactly one overlay while the dialog is open, none once it has closed.
            Assert.Single(Object.FindObjectsOfType<ModalOverlay>());

            // Btn_Gem reaches the dialog's OnBtnGemClick: it spends the gems, sets closeDetail 1 and closes
            Pointer.Tap(dialog.GetComponentsInChildren<AY_Button>().Single(b => b.name == "Btn_Gem").gameObject);
            Game.Frames(20, 0.05f);

            Assert.Equal((int)AY_DialogView.eCloseDetail.justClose, closed);
            // With the dialog gone, the play screen must be on top again.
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
            // With no old view the completion callback runs at once, before any frame, and no
            // entry stays in transDict.
            AY_TransitionEffect.Transit(null, b, 2, AY_Tween.Hash("effect", "SlideToLeft"), _ => completed = true);
            Assert.True(completed);
            Assert.Empty(AY_TransitionEffect.transDict);

            // a zoom with a custom ease follows its curve: halfway there at the end
            AY_TransitionEffect.Transit(a, b, 1, AY_Tween.Hash("effect", "ZoomOut", "time", 0.2f, "easetype", "Custom", "easecurve", AnimationCurve.Linear(0, 0, 1, 0.5f)));
            Game.Frames(10, 0.05f);
            // The curve ends at 0.5, so the zoom stops halfway; 0.55 is the scale there, checked
            // to three decimals.
            Assert.Equal(0.55f, a.transform.localScale.x, 3);
            Object.Destroy(a);
            Object.Destroy(b);
        }

        [Fact]
        public void AViewAnimRunsEveryKeyPointDueWithItsVariablesStopsClipsAndLetsParticlesLive()
        {
            Game.Start();
            GameObject root = new GameObject("Anim", typeof(RectTransform));
            GameObject target = new GameObject("A", typeof(RectTransform));
            GameObject clipObject = new GameObject("Clip", typeof(RectTransform));
            GameObject particleObject = new GameObject("P", typeof(RectTransform), typeof(ParticleSystem));
            target.transform.SetParent(root.transform);
            clipObject.transform.SetParent(root.transform);
            particleObject.transform.SetParent(root.transform);
            ParticleSystem particle = particleObject.GetComponent<ParticleSystem>();
            // The particle emits for 1 s and each particle lives 2 s, so it plays 3 s in all:
            // still playing at 2.5 s, stopped at 3.5 s.
            particle.duration = 1f;
            particle.startLifetime = 2f;
            // A 10 s delay keeps this clip playing, so the stop key point has something to stop.
            AY_ViewAnim clip = AddViewAnim(clipObject, "<Anim><Timeline name=\"run\"><KeyPoint time=\"0\"><Element type=\"Delay\" time=\"10\"/></KeyPoint></Timeline></Anim>");
            clip.Play("run");
            // w is 40, so the Position key point sets x to w × 2 = 80.
            AY_ViewAnim anim = AddViewAnim(root, @"<Anim>
  <Vars><Var name=""w"" type=""Float"" value=""40""/></Vars>
  <Timeline name=""show"">
    <KeyPoint time=""0""><Element type=""Position"" target=""A"" x=""{(@w)*2}""/></KeyPoint>
    <KeyPoint time=""0""><Element type=""AnimClip"" target=""Clip"" action=""stop""/></KeyPoint>
    <KeyPoint time=""0""><Element type=""Particle"" target=""P"" action=""play""/></KeyPoint>
  </Timeline>
</Anim>");

            // the three key points are due at once, in the frame the timeline ends
            anim.Play("show");
            Assert.Equal(80f, target.transform.localPosition.x);
            Assert.False(clip.runningInfo.isPlaying);
            Assert.True(particle.isPlaying);

            // a particle lives its emission time, then its particles' lifetime
            Game.Frames(25, 0.1f);
            Assert.True(particle.isPlaying);
            Game.Frames(10, 0.1f);
            Assert.False(particle.isPlaying);
            Object.Destroy(root);
        }

        private static AY_ViewAnim AddViewAnim(GameObject go, string xml)
        {
            // The asset field is private, so reflection sets the XML; it is parsed before InitVars
            // runs.
            AY_ViewAnim anim = go.AddComponent<AY_ViewAnim>();
            typeof(AY_ViewAnim).GetField("m_EffectAsset", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(anim, new TextAsset(xml));
            anim.ParseData();
            anim.InitVars();
            return anim;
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
                // The first begin-close sets the private cancel flag and the dialog stays; the
                // second goes through, leaving tries at 2.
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

            // After 5 frames the loaded subview must be at full alpha.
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
            // The queueing method is private and static, so it is called by reflection with a
            // name, an on-load action, a null, manual mode, a priority and 0.
            System.Reflection.MethodInfo add = typeof(AY_UIDialogHelper).GetMethod("AddPopupPriorityDialogByDef", BindingFlags.NonPublic | BindingFlags.Static);
            // StorageDialog is queued at HIGH while SettingDialog, at MEDIUM, is loading, and must
            // come next once SettingDialog closes.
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
            // Closing all dialogs must leave none counted by the helper.
            Assert.Equal(0, AY_UIDialogHelper.GetDialogCount());
        }

        /// <summary>A grid view as a view builds it (the serializer leaves padding an empty RectOffset); its item template, measured by its caption.</summary>
        private static AY_GridView NewGrid(bool measured = false)
        {
            // The view is 400 × 150; measured decides whether the grid takes item sizes from
            // MeasureSize.
            GameObject go = new GameObject("Grid", typeof(RectTransform));
            ((RectTransform)go.transform).sizeDelta = new Vector2(400, 150);
            AY_GridView grid = go.AddComponent<AY_GridView>();
            typeof(AY_GridView).GetField("m_padding", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(grid, new RectOffset());
            GameObject item = new GameObject("SizedItem", typeof(RectTransform));
            item.transform.SetParent(go.transform);
            item.AddComponent<SizedItem>();
            typeof(AY_GridView).GetField("m_itemPrefab", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(grid, item);
            typeof(AY_GridView).GetField("m_UseMeasuredItemSize", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(grid, measured);
            grid.Init();
            return grid;
        }

        private class SizedItem : AY_GridView.AY_GridItemViewBase
        {
            public override Vector2 MeasureSize(AY_GridView.GridItem item)
            {
                // The height is the caption parsed as a float, so "200" measures 400 × 200;
                // captions in a measured grid must be numbers.
                return new Vector2(400, float.Parse(item.caption));
            }
        }

        [Fact]
        public void AGridViewKeepsItsSelectionAndItemSizesWithTheirItemsAsItemsGoOrAllAreCleared()
        {
            Game.Start();
            AY_GridView grid = NewGrid(true);
            foreach (string height in new[] { "100", "200", "100", "50", "50" })
            {
                grid.AddItem(height);
            }
            grid.allowMultipleSelection = true;
            grid.SelectItem(1);
            grid.SelectItem(3);
            Game.Frames(2, 0.05f);

            // the third item: not selected, before the last selected one, as tall as the first
            grid.RemoveItem(2);
            // Removing index 2 shifts the selected index 3 down to 2, so the selection reads 1, 2.
            int[] selected = grid.selectedIndices;
            // Read right after the removal, before any frame runs.
            float second = grid.GetItemNormalPosition(1).y;
            Game.Frames(2, 0.05f);
            grid.DataCollection.Clear();
            // Clearing the data clears the selection too; one new item of 100 then makes the
            // content 100 tall, with no spacing.
            AY_GridView.GridItem none = grid.selectedItem;
            int[] selectedAfterClear = grid.selectedIndices;
            grid.AddItem("100");
            Game.Frames(2, 0.05f);
            Object.Destroy(grid.gameObject);

            Assert.Equal(new[] { 1, 2 }, selected);
            // items 100, 200, 50, 50 with 10 between: the second starts at 110 of 430 - 150 to scroll
            Assert.Equal(1 - 110f / 280, second, 3);
            Assert.Null(none);
            Assert.Empty(selectedAfterClear);
            Assert.Equal(100f, grid.ContentSize.y);
        }

        [Fact]
        public void AGridFilledColumnByColumnReportsItsFewItemsInViewAndScrollsBackToTheTop()
        {
            Game.Start();
            AY_GridView columns = NewGrid();
            // These two settings fill the grid column by column; all three items fit in view, so
            // the event reports 0, 1, 2.
            columns.layoutVertical = 2;
            columns.layoutHorizontal = 0;
            int[] fullInView = null;
            columns.onFullInViewChanged.AddListener(indices => fullInView = indices);
            columns.AddItem("a");
            columns.AddItem("b");
            columns.AddItem("c");
            Game.Frames(5, 0.05f);

            AY_GridView list = NewGrid();
            for (int i = 0; i < 20; i++)
            {
                list.AddItem("item " + i);
            }
            Game.Frames(5, 0.05f);
            ScrollRect scroll = list.GetComponent<ScrollRect>();
            // The list is scrolled to the middle, then ScrollToZero brings it back to 1, the top
            // of a ScrollRect's vertical position.
            scroll.verticalNormalizedPosition = 0.5f;
            Game.Frames(2, 0.05f);
            list.ScrollToZero();
            Game.Frames(10, 0.05f);
            Object.Destroy(columns.gameObject);
            Object.Destroy(list.gameObject);

            Assert.Equal(new[] { 0, 1, 2 }, fullInView);
            Assert.Equal(1f, scroll.verticalNormalizedPosition, 3);
        }
    }
}
