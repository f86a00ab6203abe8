/*
 * Adds an Image in the overridable color and fades it in from alpha 0 over FadeTime. Close first
 * turns off raycast blocking so clicks pass through during the fade-out, then destroys the object;
 * CloseNow destroys it at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SYVORIX.UIFrame
{
    //纯色半透明遮罩
    public class SolidColorOverlay : ModalOverlay
    {
        protected Image image;

        protected virtual Color color
        {
            get { return new Color(0f, 0f, 0f, 0.7f); }
        }

        public override void Init(AY_ViewManager mgr, Hashtable args)
        {
            base.Init(mgr, args);
            image = gameObject.AddComponent<Image>();
            image.color = color;
            image.DOFade(0f, FadeTime).From();
        }

        public override void Close()
        {
            image.raycastTarget = false;
            image.DOFade(0f, FadeTime).OnComplete(() => Destroy(gameObject));
        }

        public override void CloseNow()
        {
            Destroy(gameObject);
        }
    }
}
