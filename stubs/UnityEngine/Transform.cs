// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform, the parent/child tree
// with positions and scales (objects are never rotated here). Every GameObject's transform is a
// RectTransform; with the default anchors and pivot its localPosition is its anchoredPosition.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the parent/child tree in two fields and works out world placement from local position
    /// and scale by walking up the parents. Unlike Unity's Transform there is no rotation here, so
    /// position, TransformPoint and the lossy scale use only per-axis offsets and scales.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform m_EngineParent;
        internal readonly List<Transform> m_EngineChildren = new List<Transform>();
        private Vector3 m_LocalPosition;
        private Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return m_EngineParent; }
        }

        public int childCount
        {
            get { return m_EngineChildren.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_EngineChildren[index];
        }

        // A direct child by name, or a path of names such as "Panel/Title".
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.m_EngineChildren)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                    return null;
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator()
        {
            return m_EngineChildren.ToArray().GetEnumerator();
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        // The new child goes last among its siblings. Becoming part of an active or inactive
        // hierarchy runs Awake/OnEnable or OnDisable as SetActive does.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Vector3 worldScale = EngineLossyScale();
            if (m_EngineParent != null)
                m_EngineParent.m_EngineChildren.RemoveAll(t => ReferenceEquals(t, this));
            m_EngineParent = parent;
            if (parent != null)
                parent.m_EngineChildren.Add(this);
            if (worldPositionStays)
            {
                Vector3 parentScale = parent != null ? parent.EngineLossyScale() : new Vector3(1f, 1f, 1f);
                m_LocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
                position = worldPosition;
            }
            EngineLoop.SyncHierarchy(gameObject);
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        public virtual Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 position
        {
            get { return m_EngineParent == null ? localPosition : m_EngineParent.TransformPoint(localPosition); }
            set
            {
                if (m_EngineParent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 origin = m_EngineParent.position;
                Vector3 scale = m_EngineParent.EngineLossyScale();
                localPosition = new Vector3(Divide(value.x - origin.x, scale.x), Divide(value.y - origin.y, scale.y), Divide(value.z - origin.z, scale.z));
            }
        }

        internal Vector3 EngineLossyScale()
        {
            if (m_EngineParent == null)
                return m_LocalScale;
            Vector3 p = m_EngineParent.EngineLossyScale();
            return new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z);
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 origin = this.position;
            Vector3 scale = EngineLossyScale();
            return new Vector3(origin.x + scale.x * position.x, origin.y + scale.y * position.y, origin.z + scale.z * position.z);
        }

        // Copies the local placement for Instantiate; the parent is set by the caller.
        internal virtual void EngineCopyPlacement(Transform from)
        {
            m_LocalPosition = from.m_LocalPosition;
            m_LocalScale = from.m_LocalScale;
        }
    }

    // The rect is laid out in the parent's rect (a root uses a zero-sized parent rect, so a root
    // canvas is given the screen size as its sizeDelta).
    public sealed class RectTransform : Transform
    {
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchoredPosition;
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        private float m_LocalZ;

        internal RectTransform()
        {
        }

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return m_AnchoredPosition; }
            set { m_AnchoredPosition = value; }
        }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_LocalZ); }
            set
            {
                m_AnchoredPosition = new Vector2(value.x, value.y);
                m_LocalZ = value.z;
            }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        // The lower-left corner relative to the lower-left anchor.
        public Vector2 offsetMin
        {
            get { return new Vector2(m_AnchoredPosition.x - m_SizeDelta.x * m_Pivot.x, m_AnchoredPosition.y - m_SizeDelta.y * m_Pivot.y); }
            set
            {
                Vector2 old = offsetMin;
                Vector2 d = new Vector2(value.x - old.x, value.y - old.y);
                m_SizeDelta = new Vector2(m_SizeDelta.x - d.x, m_SizeDelta.y - d.y);
                m_AnchoredPosition = new Vector2(m_AnchoredPosition.x + d.x * (1f - m_Pivot.x), m_AnchoredPosition.y + d.y * (1f - m_Pivot.y));
            }
        }

        // The upper-right corner relative to the upper-right anchor.
        public Vector2 offsetMax
        {
            get { return new Vector2(m_AnchoredPosition.x + m_SizeDelta.x * (1f - m_Pivot.x), m_AnchoredPosition.y + m_SizeDelta.y * (1f - m_Pivot.y)); }
            set
            {
                Vector2 old = offsetMax;
                Vector2 d = new Vector2(value.x - old.x, value.y - old.y);
                m_SizeDelta = new Vector2(m_SizeDelta.x + d.x, m_SizeDelta.y + d.y);
                m_AnchoredPosition = new Vector2(m_AnchoredPosition.x + d.x * m_Pivot.x, m_AnchoredPosition.y + d.y * m_Pivot.y);
            }
        }

        private Rect ParentRect()
        {
            RectTransform p = m_EngineParent as RectTransform;
            return p != null ? p.rect : new Rect(0f, 0f, 0f, 0f);
        }

        // In local space, around the pivot.
        public Rect rect
        {
            get
            {
                Rect p = ParentRect();
                float w = p.width * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
                float h = p.height * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        // The point in the parent's rect that anchoredPosition is measured from.
        private Vector2 AnchorReference()
        {
            Rect p = ParentRect();
            float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
            float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
            return new Vector2(p.x + p.width * ax, p.y + p.height * ay);
        }

        public override Vector3 localPosition
        {
            get
            {
                Vector2 r = AnchorReference();
                return new Vector3(r.x + m_AnchoredPosition.x, r.y + m_AnchoredPosition.y, m_LocalZ);
            }
            set
            {
                Vector2 r = AnchorReference();
                m_AnchoredPosition = new Vector2(value.x - r.x, value.y - r.y);
                m_LocalZ = value.z;
            }
        }

        // Lower left, upper left, upper right, lower right, in world space.
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            // Unity logs an error and returns when the array is null or has fewer than four
            // elements; this stub writes into it directly, so such an array throws instead.
            Rect r = rect;
            float right = r.x + r.width, top = r.y + r.height;
            fourCornersArray[0] = TransformPoint(new Vector3(r.x, r.y, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.x, top, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(right, top, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(right, r.y, 0f));
        }

        internal override void EngineCopyPlacement(Transform from)
        {
            base.EngineCopyPlacement(from);
            RectTransform r = (RectTransform)from;
            m_AnchorMin = r.m_AnchorMin;
            m_AnchorMax = r.m_AnchorMax;
            m_Pivot = r.m_Pivot;
            m_AnchoredPosition = r.m_AnchoredPosition;
            m_SizeDelta = r.m_SizeDelta;
            m_LocalZ = r.m_LocalZ;
        }
    }

    public static class RectTransformUtility
    {
        // With no camera (an overlay canvas) world units are screen pixels.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
                return new Vector2(worldPoint.x, worldPoint.y);
            return cam.EngineWorldToScreenPoint(worldPoint);
        }
    }
}
