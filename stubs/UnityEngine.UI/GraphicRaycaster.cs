// Stand-in for UnityEngine.UI.GraphicRaycaster: hit-tests the graphics of its canvas under the pointer, topmost first.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
        // Active, enabled raycast targets whose nearest canvas is this one, containing the point and not filtered out.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var hits = new List<RaycastResult>();
            int depth = 0;
            foreach (GameObject root in EngineHost.Roots)
                Collect(root.transform, null, eventData.position, hits, ref depth);
            hits.Sort((a, b) => b.depth.CompareTo(a.depth));
            resultAppendList.AddRange(hits);
        }

        // Walks in draw order; depth counts every drawn graphic so that later ones lie on top.
        void Collect(Transform t, Canvas canvas, Vector2 point, List<RaycastResult> hits, ref int depth)
        {
            if (!t.gameObject.activeSelf)
                return;
            Canvas own = t.GetComponent<Canvas>();
            if (own != null && own.enabled)
                canvas = own;
            Graphic graphic = t.GetComponent<Graphic>();
            if (graphic != null && graphic.enabled)
            {
                depth++;
                if (canvas != null && canvas.gameObject == gameObject && graphic.raycastTarget
                    && RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, point) && Passes(t, point))
                    hits.Add(new RaycastResult { gameObject = t.gameObject, module = this, depth = depth, sortingOrder = canvas.Order });
            }
            for (int i = 0; i < t.childCount; i++)
                Collect(t.GetChild(i), canvas, point, hits, ref depth);
        }

        // The filters up the parents, as Graphic.Raycast applies them: canvas groups that block raycasts, masks that clip.
        static bool Passes(Transform t, Vector2 point)
        {
            bool ignoreParentGroups = false;
            for (; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !ignoreParentGroups)
                {
                    if (!group.blocksRaycasts)
                        return false;
                    ignoreParentGroups = group.ignoreParentGroups;
                }
                Behaviour mask = (Behaviour)t.GetComponent<Mask>() ?? t.GetComponent<RectMask2D>();
                if (mask != null && mask.enabled && !RectTransformUtility.RectangleContainsScreenPoint((RectTransform)t, point))
                    return false;
                Canvas canvas = t.GetComponent<Canvas>();
                if (canvas != null && canvas.enabled && canvas.overrideSorting)
                    break;
            }
            return true;
        }
    }
}
