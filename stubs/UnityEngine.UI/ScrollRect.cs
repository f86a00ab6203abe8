// Stand-in for UnityEngine.UI.ScrollRect: drags move the content along the enabled axes; normalized positions as in Unity (no inertia).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content, viewport;
        public bool horizontal = true, vertical = true;
        public MovementType movementType = MovementType.Elastic;
        /// <summary>
        /// Nothing reads it here: this stub handles no scroll wheel, where Unity's ScrollRect takes
        /// IScrollHandler events scaled by it.
        /// </summary>
        public float scrollSensitivity = 1f;
        /// <summary>
        /// The scrollbars and their visibility and spacing are never read here; Unity moves the
        /// bars with the content and moves the content when a bar is dragged.
        /// </summary>
        public Scrollbar horizontalScrollbar, verticalScrollbar;
        public ScrollbarVisibility horizontalScrollbarVisibility, verticalScrollbarVisibility;
        public float horizontalScrollbarSpacing, verticalScrollbarSpacing;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        [NonSerialized] bool m_Dragging;
        [NonSerialized] Vector2 m_PointerStart, m_ContentStart, m_PrevPosition;

        RectTransform viewRect => viewport != null ? viewport : (RectTransform)transform;

        public Vector2 normalizedPosition
        {
            get => new Vector2(GetNormalized(0), GetNormalized(1));
            set
            {
                SetNormalized(value.x, 0);
                SetNormalized(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalized(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalized(value, 1); }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive())
                return;
            m_PointerStart = Local(eventData);
            m_ContentStart = content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive())
                return;
            Vector2 position = m_ContentStart + Local(eventData) - m_PointerStart;
            // An Elastic drag here follows the pointer past the bounds with no rubber-band
            // slowdown, unlike Unity.
            if (movementType == MovementType.Clamped)
                position += Offset(position - content.anchoredPosition);
            SetContent(position);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
                m_Dragging = false;
        }

        // Outside a drag the content goes back inside its bounds (at once); onValueChanged reports a moved content.
        protected virtual void LateUpdate()
        {
            if (content == null)
                return;
            if (!m_Dragging && movementType != MovementType.Unrestricted)
                SetContent(content.anchoredPosition + Offset(Vector2.zero));
            // Unity also raises onValueChanged when the view or content bounds change; here only a
            // moved anchoredPosition counts.
            if (content.anchoredPosition != m_PrevPosition)
            {
                m_PrevPosition = content.anchoredPosition;
                onValueChanged.Invoke(normalizedPosition);
            }
        }

        Vector2 Local(PointerEventData eventData)
        {
            // No camera is passed where Unity passes the event's press camera; that matches the
            // screen-space overlay canvas of this stub.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, null, out Vector2 local);
            return local;
        }

        void SetContent(Vector2 position)
        {
            if (!horizontal)
                position.x = content.anchoredPosition.x;
            if (!vertical)
                position.y = content.anchoredPosition.y;
            content.anchoredPosition = position;
        }

        static float Axis(Vector2 v, int axis) => axis == 0 ? v.x : v.y;

        // View and content bounds in the view's space; a content smaller than the view counts as the view's size, placed by its pivot.
        void Bounds(out Vector2 viewMin, out Vector2 viewMax, out Vector2 contentMin, out Vector2 contentMax)
        {
            Rect view = viewRect.rect;
            viewMin = view.position;
            viewMax = view.position + view.size;
            Vector3[] corners = new Vector3[4];
            content.GetWorldCorners(corners);
            contentMin = viewRect.InverseTransformPoint(corners[0]);
            contentMax = viewRect.InverseTransformPoint(corners[2]);
            Vector2 excess = view.size - (contentMax - contentMin);
            if (excess.x > 0)
            {
                contentMin.x -= excess.x * content.pivot.x;
                contentMax.x += excess.x * (1 - content.pivot.x);
            }
            if (excess.y > 0)
            {
                contentMin.y -= excess.y * content.pivot.y;
                contentMax.y += excess.y * (1 - content.pivot.y);
            }
        }

        float GetNormalized(int axis)
        {
            Bounds(out Vector2 viewMin, out Vector2 viewMax, out Vector2 contentMin, out Vector2 contentMax);
            float hidden = Axis(contentMax - contentMin, axis) - Axis(viewMax - viewMin, axis);
            if (hidden <= 0.001f)
                return Axis(viewMin, axis) > Axis(contentMin, axis) ? 1 : 0;
            return (Axis(viewMin, axis) - Axis(contentMin, axis)) / hidden;
        }

        void SetNormalized(float value, int axis)
        {
            Bounds(out Vector2 viewMin, out Vector2 viewMax, out Vector2 contentMin, out Vector2 contentMax);
            float hidden = Axis(contentMax - contentMin, axis) - Axis(viewMax - viewMin, axis);
            float move = Axis(viewMin, axis) - value * hidden - Axis(contentMin, axis);
            if (Mathf.Abs(move) <= 0.01f)
                return;
            Vector2 position = content.anchoredPosition;
            if (axis == 0)
                position.x += move;
            else
                position.y += move;
            content.anchoredPosition = position;
        }

        // How far the content, moved by delta, must move back to stay inside the view on the enabled axes.
        Vector2 Offset(Vector2 delta)
        {
            Bounds(out Vector2 viewMin, out Vector2 viewMax, out Vector2 contentMin, out Vector2 contentMax);
            contentMin += delta;
            contentMax += delta;
            Vector2 offset = Vector2.zero;
            if (horizontal)
            {
                if (viewMin.x - contentMin.x < -0.001f)
                    offset.x = viewMin.x - contentMin.x;
                else if (viewMax.x - contentMax.x > 0.001f)
                    offset.x = viewMax.x - contentMax.x;
            }
            if (vertical)
            {
                if (viewMax.y - contentMax.y > 0.001f)
                    offset.y = viewMax.y - contentMax.y;
                else if (viewMin.y - contentMin.y < -0.001f)
                    offset.y = viewMin.y - contentMin.y;
            }
            return offset;
        }
    }
}
