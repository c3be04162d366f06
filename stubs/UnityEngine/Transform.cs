// Stand-in for UnityEngine's Transform and RectTransform: the hierarchy and real local/world TRS math, UI rects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        // ---- local ----
        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = Quaternion.Normalize(value); }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        // ---- world ----
        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = m_LocalScale;
                // The product takes each ancestor's local scale axis by axis and ignores every
                // rotation in the chain, so under a rotated parent this stub's lossyScale can
                // differ from Unity's, which derives it from the world rotation and scale
                // together.
                for (Transform p = m_Parent; p != null; p = p.m_Parent) s = Vector3.Scale(s, p.m_LocalScale);
                return s;
            }
        }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition;
            return m_Parent == null ? local : m_Parent.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
            return DivideScale(Quaternion.Inverse(m_LocalRotation) * (inParent - m_LocalPosition), m_LocalScale);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        private static Vector3 DivideScale(Vector3 v, Vector3 s) =>
            new Vector3(s.x != 0f ? v.x / s.x : 0f, s.y != 0f ? v.y / s.y : 0f, s.z != 0f ? v.z / s.z : 0f);

        // ---- movement ----
        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo)
        {
            if (relativeTo == Space.World) position += translation;
            else position += TransformDirection(translation);
        }

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        // ---- hierarchy ----
        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot make a transform a child of its own descendant."); return; }
            GameObject go = m_GameObject;
            bool before = go.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            World.Reparent(this, p);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = m_Parent != null ? m_Parent.lossyScale : Vector3.one;
                localScale = DivideScale(ws, ps);
            }
            World.ActivationChanged(go, before);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null) t = t.m_Parent;
                return t;
            }
        }
        public int childCount => m_Children.Count;
        /// <summary>
        /// An index outside the children gives the list's ArgumentOutOfRangeException here, where
        /// Unity reports a transform child out of bounds with its own exception.
        /// </summary>
        public Transform GetChild(int index) => m_Children[index];
        internal bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.m_Parent) if (t == p) return true;
            return false;
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> list = m_Parent != null ? m_Parent.m_Children : null;
            if (list == null) { World.SetRootIndex(this, index); return; }
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        // Finds a child by name or by "A/B/C" path below this transform, inactive ones included.
        public Transform Find(string n)
        {
            if (n == null) return null;
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in current.m_Children)
                    if (!c.m_Destroyed && c.m_GameObject.name == part) { next = c; break; }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        /// <summary>
        /// The loop runs over a copy of the child list taken when it starts, so children added,
        /// removed or reordered during a foreach are not seen, which Unity's index-based enumerator
        /// can see.
        /// </summary>
        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();

        // Copies the pose (and, for rect transforms, the rect layout) into another transform.
        internal virtual void CopyTo(Transform other)
        {
            other.m_LocalPosition = m_LocalPosition;
            other.m_LocalRotation = m_LocalRotation;
            other.m_LocalScale = m_LocalScale;
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }

        private Rect ParentRect => m_Parent is RectTransform pr ? pr.rect : new Rect(0f, 0f, 0f, 0f);

        // A root canvas is the size of the screen (in canvas units), whatever its own size.
        private bool IsScreenCanvas => !(m_Parent is RectTransform) && m_GameObject.GetComponent<Canvas>() != null;

        // The point in the parent's local space that anchoredPosition is measured from.
        private Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                Vector2 a = m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot);
                return new Vector2(pr.x + pr.width * a.x, pr.y + pr.height * a.y);
            }
        }

        public Vector2 anchoredPosition
        {
            get => (Vector2)m_LocalPosition - AnchorReference;
            set { Vector2 r = AnchorReference; localPosition = new Vector3(value.x + r.x, value.y + r.y, m_LocalPosition.z); }
        }
        public Rect rect
        {
            get
            {
                Rect pr = ParentRect;
                Vector2 size = new Vector2(pr.width * (m_AnchorMax.x - m_AnchorMin.x), pr.height * (m_AnchorMax.y - m_AnchorMin.y)) + m_SizeDelta;
                if (IsScreenCanvas) size = new Vector2(Screen.width, Screen.height) / m_GameObject.GetComponent<Canvas>().scaleFactor;
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }

        internal override void CopyTo(Transform other)
        {
            base.CopyTo(other);
            if (other is RectTransform r)
            {
                r.m_AnchorMin = m_AnchorMin;
                r.m_AnchorMax = m_AnchorMax;
                r.m_Pivot = m_Pivot;
                r.m_SizeDelta = m_SizeDelta;
            }
        }
    }
}
