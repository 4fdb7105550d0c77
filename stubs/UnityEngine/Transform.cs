// Stand-in for the Unity engine (UnityEngine.Transform, RectTransform): parent and children,
// sibling order, lookups by path, and local/world position and scale (rotation is only stored).
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] Transform m_Parent;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        public Vector3 position
        {
            get
            {
                if ((object)m_Parent == null) return localPosition;
                // The world position applies the parents' positions and scales but not their
                // rotations, so under a rotated parent it differs from Unity's, which rotates the
                // local offset as well.
                Vector3 p = m_Parent.position, s = m_Parent.lossyScale;
                return new Vector3(p.x + s.x * localPosition.x, p.y + s.y * localPosition.y, p.z + s.z * localPosition.z);
            }
            set
            {
                if ((object)m_Parent == null) { localPosition = value; return; }
                Vector3 p = m_Parent.position, s = m_Parent.lossyScale;
                localPosition = new Vector3(Div(value.x - p.x, s.x), Div(value.y - p.y, s.y), Div(value.z - p.z, s.z));
            }
        }

        public Vector3 lossyScale
        {
            get
            {
                // The scale multiplies down the chain with no rotation or skew taken into account,
                // unlike Unity's lossyScale.
                if ((object)m_Parent == null) return localScale;
                Vector3 s = m_Parent.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        public Transform parent { get { return m_Parent; } }
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            for (Transform p = parent; (object)p != null; p = p.m_Parent)
                if (p == this) { Debug.LogError("Cannot make a Transform its own descendant."); return; }
            if (parent == m_Parent) return;
            Vector3 pos = position, scale = lossyScale;
            Detach();
            if ((object)parent != null) parent.AddChild(this, -1);
            else Host.objects.Add(gameObject);
            if (worldPositionStays)
            {
                Vector3 s = (object)parent == null ? Vector3.one : parent.lossyScale;
                localScale = new Vector3(Div(scale.x, s.x), Div(scale.y, s.y), Div(scale.z, s.z));
                position = pos;
            }
            GameObject.Sync(gameObject);
        }

        // Children by name, inactive ones too; "a/b/c" walks down one name at a time.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.name == part) { next = c; break; }
                if ((object)next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }

        public int GetSiblingIndex() { return (object)m_Parent == null ? Host.Roots().IndexOf(this) : m_Parent.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if ((object)m_Parent == null)
            {
                Host.objects.Remove(gameObject);
                List<Transform> roots = Host.Roots();
                Host.objects.Insert(index < roots.Count ? Host.objects.IndexOf(roots[Math.Max(index, 0)].gameObject) : Host.objects.Count, gameObject);
                return;
            }
            m_Parent.children.Remove(this);
            m_Parent.children.Insert(Math.Max(0, Math.Min(index, m_Parent.children.Count)), this);
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        internal void AddChild(Transform child, int index)
        {
            child.Detach();
            child.m_Parent = this;
            if (index < 0) children.Add(child); else children.Insert(index, child);
        }

        internal void Detach()
        {
            if ((object)m_Parent != null) m_Parent.children.Remove(this);
            else Host.objects.Remove(gameObject);
            m_Parent = null;
        }

        // Hands this transform's place in the hierarchy and its values to a RectTransform.
        internal void MoveTo(Transform to)
        {
            to.localPosition = localPosition;
            to.localScale = localScale;
            to.localEulerAngles = localEulerAngles;
            to.m_Parent = m_Parent;
            to.children = children;
            foreach (Transform c in children) c.m_Parent = to;
            if ((object)m_Parent != null) m_Parent.children[m_Parent.children.IndexOf(this)] = to;
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
    }

    public sealed class RectTransform : Transform
    {
        // The position of the pivot from the anchors; with the anchors together at the parent's centre.
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta { get; set; }
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
    }
}
