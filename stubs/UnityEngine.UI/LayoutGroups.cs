// Stand-in for the UnityEngine.UI layout groups: each frame (LateUpdate) they place and size their active children as Unity does.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment = TextAnchor.UpperLeft;

        protected RectTransform rectTransform => (RectTransform)transform;

        protected List<RectTransform> Children()
        {
            var children = new List<RectTransform>();
            // No child is left out for ignoreLayout here, unlike Unity, which skips children whose
            // layout ignorer asks it to; this stub's LayoutElement has no such field.
            foreach (Transform child in transform)
                if (child.gameObject.activeSelf && child is RectTransform rt)
                    children.Add(rt);
            return children;
        }

        /// <summary>
        /// Runs every frame whether or not anything changed, where Unity lays out only when the
        /// layout is marked for rebuild.
        /// </summary>
        void LateUpdate() => Layout();

        // Forces the layout now (Unity's SetLayoutHorizontal lays out the horizontal axis; this lays out both).
        public void SetLayoutHorizontal() => Layout();

        protected abstract void Layout();

        protected static float Along(Vector2 v, int axis) => axis == 0 ? v.x : v.y;

        protected float Alignment(int axis) => (axis == 0 ? (int)childAlignment % 3 : (int)childAlignment / 3) * 0.5f;

        protected float PaddingSum(int axis) => axis == 0 ? padding.left + padding.right : padding.top + padding.bottom;

        protected float StartOffset(int axis, float requiredWithoutPadding)
        {
            float surplus = Along(rectTransform.rect.size, axis) - requiredWithoutPadding - PaddingSum(axis);
            return (axis == 0 ? padding.left : padding.top) + surplus * Alignment(axis);
        }

        // Anchors the child to the top left corner and puts it pos from there along the axis (x right, y down).
        protected static void SetChildAlongAxis(RectTransform child, int axis, float pos, float size)
        {
            child.anchorMin = child.anchorMax = Vector2.up;
            Vector2 sizeDelta = child.sizeDelta, anchored = child.anchoredPosition;
            if (axis == 0)
            {
                sizeDelta.x = size;
                anchored.x = pos + size * child.pivot.x;
            }
            else
            {
                sizeDelta.y = size;
                anchored.y = -pos - size * (1 - child.pivot.y);
            }
            child.sizeDelta = sizeDelta;
            child.anchoredPosition = anchored;
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        public bool childForceExpandWidth = true, childForceExpandHeight = true;

        protected abstract bool isVertical { get; }

        protected override void Layout()
        {
            List<RectTransform> children = Children();
            SetChildrenAlongAxis(children, 0);
            SetChildrenAlongAxis(children, 1);
        }

        // A child with a LayoutElement is sized by its minimum size; others keep their size (Unity's layout with and without size control).
        void Sizes(RectTransform child, int axis, out bool control, out float size, out float flexible)
        {
            var element = child.GetComponent<LayoutElement>();
            control = element != null;
            // Unity also reads preferred and flexible sizes from a child's layout elements; here
            // only minWidth or minHeight counts, and flexible space comes only from the
            // force-expand flags.
            size = control ? Mathf.Max(0, axis == 0 ? element.minWidth : element.minHeight) : Along(child.sizeDelta, axis);
            flexible = (axis == 0 ? childForceExpandWidth : childForceExpandHeight) ? 1 : 0;
        }

        void SetChildrenAlongAxis(List<RectTransform> children, int axis)
        {
            float size = Along(rectTransform.rect.size, axis);
            if (isVertical != (axis == 1))
            {
                float inner = size - PaddingSum(axis);
                foreach (RectTransform child in children)
                {
                    Sizes(child, axis, out bool control, out float childSize, out float flexible);
                    float required = Mathf.Clamp(inner, childSize, flexible > 0 ? size : childSize);
                    float start = StartOffset(axis, required);
                    if (control)
                        SetChildAlongAxis(child, axis, start, required);
                    else
                        SetChildAlongAxis(child, axis, start + (required - childSize) * Alignment(axis), childSize);
                }
                return;
            }
            float total = PaddingSum(axis) + spacing * (children.Count - 1), totalFlexible = 0;
            foreach (RectTransform child in children)
            {
                Sizes(child, axis, out _, out float childSize, out float flexible);
                total += childSize;
                totalFlexible += flexible;
            }
            float pos = axis == 0 ? padding.left : padding.top, perFlexible = 0;
            if (size > total)
            {
                if (totalFlexible == 0)
                    pos = StartOffset(axis, total - PaddingSum(axis));
                else
                    perFlexible = (size - total) / totalFlexible;
            }
            foreach (RectTransform child in children)
            {
                Sizes(child, axis, out bool control, out float childSize, out float flexible);
                float cell = childSize + flexible * perFlexible;
                if (control)
                    SetChildAlongAxis(child, axis, pos, cell);
                else
                    SetChildAlongAxis(child, axis, pos + (cell - childSize) * Alignment(axis), childSize);
                pos += cell + spacing;
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override bool isVertical => false;
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override bool isVertical => true;
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Axis { Horizontal, Vertical }
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public Axis startAxis;
        public Constraint constraint;
        public int constraintCount = 2;

        // Cells from the upper left corner, filled along the start axis.
        protected override void Layout()
        {
            List<RectTransform> children = Children();
            if (children.Count == 0)
                return;
            Vector2 size = rectTransform.rect.size;
            int countX = 1, countY = 1;
            if (constraint == Constraint.FixedColumnCount)
            {
                countX = constraintCount;
                countY = Mathf.CeilToInt(children.Count / (float)countX);
            }
            else if (constraint == Constraint.FixedRowCount)
            {
                countY = constraintCount;
                countX = Mathf.CeilToInt(children.Count / (float)countY);
            }
            else
            {
                countX = Mathf.Max(1, Mathf.FloorToInt((size.x - PaddingSum(0) + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
                countY = Mathf.Max(1, Mathf.FloorToInt((size.y - PaddingSum(1) + spacing.y + 0.001f) / (cellSize.y + spacing.y)));
            }
            int perLine = startAxis == Axis.Horizontal ? countX : countY;
            int lines = Mathf.CeilToInt(children.Count / (float)perLine);
            int usedX = startAxis == Axis.Horizontal ? Mathf.Clamp(countX, 1, children.Count) : Mathf.Clamp(countX, 1, lines);
            int usedY = startAxis == Axis.Horizontal ? Mathf.Clamp(countY, 1, lines) : Mathf.Clamp(countY, 1, children.Count);
            float startX = StartOffset(0, usedX * cellSize.x + (usedX - 1) * spacing.x);
            float startY = StartOffset(1, usedY * cellSize.y + (usedY - 1) * spacing.y);
            for (int i = 0; i < children.Count; i++)
            {
                int x = startAxis == Axis.Horizontal ? i % perLine : i / perLine;
                int y = startAxis == Axis.Horizontal ? i / perLine : i % perLine;
                SetChildAlongAxis(children[i], 0, startX + (cellSize.x + spacing.x) * x, cellSize.x);
                SetChildAlongAxis(children[i], 1, startY + (cellSize.y + spacing.y) * y, cellSize.y);
            }
        }
    }

    /// <summary>
    /// Empty in this stub; Unity's ILayoutElement declares the min, preferred and flexible sizes,
    /// layoutPriority and the CalculateLayoutInput methods.
    /// </summary>
    public interface ILayoutElement
    {
    }

    public class LayoutElement : UIBehaviour, ILayoutElement
    {
        /// <summary>
        /// Only the minimum sizes exist; Unity's LayoutElement also has preferred and flexible
        /// sizes, ignoreLayout and layoutPriority.
        /// </summary>
        public float minWidth = -1, minHeight = -1;
    }
}
