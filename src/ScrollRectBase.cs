/*
 * Extends ScrollRect so other code can register callbacks for the start, middle and end of a drag.
 * Each drag event reaches the base ScrollRect and the callbacks only while
 * GameManager.Instance.newPlayerState equals "1". In any other state the event is dropped, so the
 * content does not move and no callback runs. Registration ignores callbacks already in a list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SYVORIX.UIFrame;
public class ScrollRectBase : ScrollRect
{
    /// <summary>
    /// Callbacks run after the base handler, in registration order. The drag-start and drag-end
    /// lists hold single-argument callbacks, and the in-progress list holds two-argument ones.
    /// </summary>
    List<Action<PointerEventData>> begin = new List<Action<PointerEventData>>();
    List<Action<PointerEventData>> end = new List<Action<PointerEventData>>();

    List<Action<PointerEventData, PointerEventData>> draging = new List<Action<PointerEventData, PointerEventData>>();

    public void register(DragType type, Action<PointerEventData> call)
    {
        // Any DragType other than Start is filed under the end list, both here and in unregister.
        if (type == DragType.Start)
        {
            if (!begin.Contains(call))
            {
                begin.Add(call);
            }
        }
        else
        {
            if (!end.Contains(call))
            {
                end.Add(call);
            }
        }
    }

    public void registerDrag(Action<PointerEventData, PointerEventData> call)
    {
        if (!draging.Contains(call))
        {
            draging.Add(call);
        }
    }

    public void unregisterDrag(Action<PointerEventData, PointerEventData> call)
    {
        if (draging.Contains(call))
        {
            draging.Remove(call);
        }
    }

    public void unregister(DragType type, Action<PointerEventData> call)
    {
        if (type == DragType.Start)
        {
            if (begin.Contains(call))
            {
                begin.Remove(call);
            }
        }
        else
        {
            if (end.Contains(call))
            {
                end.Remove(call);
            }
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        // The base handler is called inside this check, so in other states the scroll rect itself
        // ignores the drag, not just the listeners.
        if (GameManager.Instance.newPlayerState == "1")
        {
            base.OnBeginDrag(eventData);
            for (int i = 0; i < begin.Count; i++)
            {
                var item = begin[i];
                // Null entries are skipped instead of throwing.
                if (item != null)
                    item(eventData);
            }
        }
    }
    public override void OnDrag(PointerEventData eventData)
    {
        if (GameManager.Instance.newPlayerState == "1")
        {
            base.OnDrag(eventData);
            for (int i = 0; i < draging.Count; i++)
            {
                var item = draging[i];
                if (item != null)
                    item(eventData, eventData);
            }
        }
    }
    public override void OnEndDrag(PointerEventData eventData)
    {
        if (GameManager.Instance.newPlayerState == "1")
        {
            base.OnEndDrag(eventData);
            for (int i = 0; i < end.Count; i++)
            {
                var item = end[i];
                if (item != null)
                    item(eventData);
            }
        }
    }
}
