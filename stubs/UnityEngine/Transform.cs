// Stands in for Unity's Transform and RectTransform: the hierarchy, positions, rotation, scale and UI rects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    // World = parent chain of (localPosition + localRotation * (localScale * p)), as in Unity.
    public class Transform : Component, IEnumerable
    {
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get { return m_parent == null ? m_LocalPosition : m_parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_parent == null ? m_LocalRotation : m_parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }
        public Vector3 lossyScale => m_parent == null ? m_LocalScale : Vector3.Scale(m_parent.lossyScale, m_LocalScale);
        public Vector3 right => rotation * Vector3.right;

        bool Unrotated => m_LocalRotation.x == 0 && m_LocalRotation.y == 0 && m_LocalRotation.z == 0;
        Vector3 ToParent(Vector3 p) { p = Vector3.Scale(m_LocalScale, p); return m_LocalPosition + (Unrotated ? p : m_LocalRotation * p); }
        Vector3 FromParent(Vector3 p)
        {
            var v = p - m_LocalPosition;
            if (!Unrotated) v = Quaternion.Inverse(m_LocalRotation) * v;
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        public Vector3 TransformPoint(Vector3 p) { p = ToParent(p); return m_parent == null ? p : m_parent.TransformPoint(p); }
        public Vector3 InverseTransformPoint(Vector3 p) => FromParent(m_parent == null ? p : m_parent.InverseTransformPoint(p));

        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
        public int childCount => m_children.Count;
        public Transform GetChild(int index) => m_children[index];
        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here, unlike Unity, where SetSiblingIndex also
            // reorders root objects within the scene.
            if (m_parent == null) return;
            var list = m_parent.m_children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        internal bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.m_parent) if (t == p) return true; return false; }
        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();

        // Relative path of child names, inactive children included.
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.m_children) if (c.gameObject.m_name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_parent)) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Can't parent a transform under its own child"); return; }
            var go = gameObject;
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            bool wasActive = go.activeInHierarchy;
            if (m_parent != null) m_parent.m_children.Remove(this); else EngineHost.s_roots.Remove(go);
            m_parent = p;
            if (p != null) p.m_children.Add(this); else if (!go.m_asset && !go.m_destroyed) EngineHost.s_roots.Add(go);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (go.IsLive && wasActive != go.activeInHierarchy)
            {
                if (wasActive) EngineHost.Deactivate(go); else EngineHost.Activate(go);
            }
        }
    }

    // Plain rule: anchoredPosition is localPosition's x,y (as if the anchors sat on the parent's pivot);
    // the anchors only size the rect: rect.size = sizeDelta + (anchorMax - anchorMin) * parent rect size.
    public sealed class RectTransform : Transform
    {
        [SerializeField] internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] internal Vector2 m_SizeDelta = new Vector2(100, 100), m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
            set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }
        public Vector3 anchoredPosition3D { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        Vector2 ParentSize => m_parent is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height);
        public Rect rect
        {
            get
            {
                var s = m_SizeDelta + Vector2.Scale(m_AnchorMax - m_AnchorMin, ParentSize);
                return new Rect(-m_Pivot.x * s.x, -m_Pivot.y * s.y, s.x, s.y);
            }
        }
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                var d = value - offsetMin;
                m_SizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot);
            }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                var d = value - offsetMax;
                m_SizeDelta += d;
                anchoredPosition += Vector2.Scale(d, m_Pivot);
            }
        }
    }
}
