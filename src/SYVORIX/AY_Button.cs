/*
 * A Selectable whose left-button pointer clicks and submit events both go through Press. Press
 * drops input while the component is inactive or not interactable, then throttles repeats. The
 * interval is measured in unscaled time, so it keeps running while Time.timeScale is zero.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SYVORIX
{
    /// <summary>
    /// 按钮。点击时以自身为参数发出onClick；clickMinInterval秒内的重复点击被忽略。
    /// </summary>
    public class AY_Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent<AY_Button> { }

        [SerializeField]
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        //点击时是否播放界面的按钮音效
        public bool playClickAudio = true;

        //两次点击的最小间隔（秒）
        public float clickMinInterval = 0.3f;

        /// <summary>
        /// Negative infinity lets the very first click pass the interval check.
        /// </summary>
        private float lastClickTime = float.NegativeInfinity;

        public bool Interactable
        {
            get { return IsInteractable(); }
        }

        private void Press()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            // With a 0.3 s interval, clicks at 1.0 s and 1.2 s give one onClick; the rejected
            // click leaves lastClickTime at 1.0.
            if (Time.unscaledTime - lastClickTime < clickMinInterval)
            {
                return;
            }
            lastClickTime = Time.unscaledTime;
            onClick.Invoke(this);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Press();
        }
    }
}
