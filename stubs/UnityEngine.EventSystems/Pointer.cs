// Stand-in for touch input: taps and drags on objects, sent through the event system as Unity's input module does.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class Pointer
    {
        // Pointer down, up and click at the centre of go; each goes to the first object up the parents that handles it.
        public static void Tap(GameObject go)
        {
            PointerEventData e = Press(go);
            ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerUpHandler);
            GameObject click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (click != null && e.pointerPress == click)
                ExecuteEvents.Execute(click, e, ExecuteEvents.pointerClickHandler);
        }

        // Pointer down on go, begin-drag, drag steps over to the centre of target, pointer up, end-drag (no click).
        public static void Drag(GameObject go, GameObject target)
        {
            PointerEventData e = Press(go);
            Vector2 from = e.position, to = Centre(target);
            e.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            if (e.pointerDrag != null)
            {
                ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.beginDragHandler);
                e.dragging = true;
                if (e.pointerPress != e.pointerDrag)
                {
                    ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerUpHandler);
                    e.pointerPress = null;
                }
            }
            int steps = Mathf.Max(3, Mathf.CeilToInt(Vector2.Distance(from, to) / 25f));
            for (int i = 1; i <= steps; i++)
            {
                MoveTo(e, from + (to - from) * ((float)i / steps));
                if (e.dragging)
                    ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.dragHandler);
            }
            ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerUpHandler);
            if (e.dragging)
                ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.endDragHandler);
        }

        static PointerEventData Press(GameObject go)
        {
            Vector2 at = Centre(go);
            Input.mousePosition = at;
            var e = new PointerEventData(EventSystem.current) { position = at, pressPosition = at, pointerEnter = go };
            e.pointerCurrentRaycast = e.pointerPressRaycast = new RaycastResult { gameObject = go };
            e.pointerPress = ExecuteEvents.ExecuteHierarchy(go, e, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            return e;
        }

        // Moves the pointer; what lies under it becomes the current raycast and pointerEnter.
        static void MoveTo(PointerEventData e, Vector2 at)
        {
            e.delta = at - e.position;
            e.position = at;
            Input.mousePosition = at;
            var hits = new List<RaycastResult>();
            EventSystem.current.RaycastAll(e, hits);
            e.pointerCurrentRaycast = hits.Count > 0 ? hits[0] : default;
            e.pointerEnter = e.pointerCurrentRaycast.gameObject;
        }

        static Vector2 Centre(GameObject go) =>
            go.transform is RectTransform rt ? RectTransformUtility.Centre(rt) : (Vector2)go.transform.position;
    }
}
