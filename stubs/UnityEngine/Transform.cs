// Stand-in for the Unity engine (UnityEngine): Transform hierarchy and RectTransform layout (anchors, pivot, size).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_localPosition;

        public virtual Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => m_parent == null ? localPosition : m_parent.TransformPoint(localPosition);
            set => localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_parent == null ? localRotation : m_parent.rotation * localRotation;
            set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        public Vector3 lossyScale => m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale);

        public Transform parent
        {
            get => m_parent;
            set => SetParent(value);
        }

        public int childCount => m_children.Count;

        public Transform GetChild(int index) => m_children[index];

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_parent)
                return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Detach();
            m_parent = parent;
            if (parent != null)
                parent.m_children.Add(this);
            if (worldPositionStays)
            {
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x, scale.x), Div(scale.y, ps.y, scale.y), Div(scale.z, ps.z, scale.z));
                rotation = rot;
                position = pos;
            }
            gameObject.RefreshTree();
        }

        internal void Detach()
        {
            if (m_parent != null)
                m_parent.m_children.Remove(this);
            m_parent = null;
        }

        static float Div(float a, float b, float ifZero) => b == 0 ? ifZero : a / b;

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.m_children.Find(c => c.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        /// <summary>
        /// A root Transform always reports 0 here and SetSiblingIndex leaves it alone; in Unity,
        /// root objects have their own order among the scene's root objects, which these calls read
        /// and change.
        /// </summary>
        public int GetSiblingIndex() => m_parent == null ? 0 : m_parent.m_children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (m_parent == null)
                return;
            List<Transform> siblings = m_parent.m_children;
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return m_parent == null ? local : m_parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = Quaternion.Inverse(localRotation) * ((m_parent == null ? p : m_parent.InverseTransformPoint(p)) - localPosition);
            return new Vector3(Div(q.x, localScale.x, 0), Div(q.y, localScale.y, 0), Div(q.z, localScale.z, 0));
        }

        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();
    }

    // Stores anchors, pivot, sizeDelta and anchoredPosition as Unity does; rect and localPosition follow the parent's rect.
    public sealed class RectTransform : Transform
    {
        static readonly Vector2 s_half = new Vector2(0.5f, 0.5f);
        Vector3 m_anchored;

        public Vector2 anchorMin { get; set; } = s_half;
        public Vector2 anchorMax { get; set; } = s_half;
        public Vector2 pivot { get; set; } = s_half;
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get => m_anchored;
            set => m_anchored = new Vector3(value.x, value.y, m_anchored.z);
        }

        public Vector3 anchoredPosition3D
        {
            get => m_anchored;
            set => m_anchored = value;
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set
            {
                Vector2 d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += Vector2.Scale(d, pivot);
            }
        }

        Rect ParentRect => m_parent is RectTransform p ? p.rect : default;

        public Rect rect
        {
            get
            {
                Vector2 size = Vector2.Scale(ParentRect.size, anchorMax - anchorMin) + sizeDelta;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        // The point in the parent's space that anchoredPosition is measured from.
        Vector3 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                return pr.position + Vector2.Scale(pr.size, anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot));
            }
        }

        public override Vector3 localPosition
        {
            get => AnchorReference + m_anchored;
            set => m_anchored = value - AnchorReference;
        }

        /// <summary>
        /// An array that is null or shorter than four throws here; Unity instead logs an error and
        /// returns without writing any corners.
        /// </summary>
        public void GetLocalCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin);
            corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax);
            corners[3] = new Vector3(r.xMax, r.yMin);
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++)
                corners[i] = TransformPoint(corners[i]);
        }

        // Takes the place of the plain Transform it replaces (AddComponent<RectTransform>).
        internal void TakeOver(Transform old)
        {
            m_parent = old.m_parent;
            if (m_parent != null)
                m_parent.m_children[m_parent.m_children.IndexOf(old)] = this;
            foreach (Transform child in old.m_children)
            {
                child.m_parent = this;
                m_children.Add(child);
            }
            localRotation = old.localRotation;
            localScale = old.localScale;
            localPosition = old.localPosition;
            old.m_destroyed = true;
        }
    }
}
