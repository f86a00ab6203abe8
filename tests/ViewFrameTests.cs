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
            particle.duration = 1f;
            particle.startLifetime = 2f;
            AY_ViewAnim clip = AddViewAnim(clipObject, "<Anim><Timeline name=\"run\"><KeyPoint time=\"0\"><Element type=\"Delay\" time=\"10\"/></KeyPoint></Timeline></Anim>");
            clip.Play("run");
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
            AY_ViewAnim anim = go.AddComponent<AY_ViewAnim>();
            typeof(AY_ViewAnim).GetField("m_EffectAsset", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(anim, new TextAsset(xml));
            anim.ParseData();
            anim.InitVars();
            return anim;
        }
    }
}
