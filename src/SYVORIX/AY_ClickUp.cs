/*
 * Raises onClick with itself on each pointer release that follows a press this object received,
 * for any mouse button and even if the pointer has moved off the object.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace SYVORIX
{
    /// <summary>
    /// 抬起即点击：手指在此对象上按下后抬起时发出onClick。
    /// 按下须由此对象接收，抬起事件才会发回给它。
    /// </summary>
    public class AY_ClickUp : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [Serializable]
        public class ClickUpEvent : UnityEvent<AY_ClickUp> { }

        [SerializeField]
        public ClickUpEvent onClick = new ClickUpEvent();

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            onClick.Invoke(this);
        }
    }
}
