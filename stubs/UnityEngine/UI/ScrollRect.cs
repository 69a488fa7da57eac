// Stand-in for Unity's UI system (UnityEngine.UI): a scroll view. Nothing scrolls by itself; the
// normalized positions are read from and written to where the content sits in the viewport,
// and onValueChanged is raised after a frame in which that position changed.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public enum ScrollbarVisibility
        {
            Permanent,
            AutoHide,
            AutoHideAndExpandViewport,
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private RectTransform m_Content;
        private RectTransform m_Viewport;
        private ScrollbarVisibility m_VerticalScrollbarVisibility;
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [NonSerialized]
        private Vector2? m_PrevPosition;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public ScrollbarVisibility verticalScrollbarVisibility
        {
            get { return m_VerticalScrollbarVisibility; }
            set { m_VerticalScrollbarVisibility = value; }
        }

        // 0 when the content's left edge is at the view's left edge, 1 when its right edge is at
        // the view's right edge.
        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        // 0 at the bottom, 1 at the top.
        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        // The content never moves on its own, so there is no motion to stop.
        public virtual void StopMovement()
        {
        }

        private RectTransform ViewRect()
        {
            return m_Viewport != null ? m_Viewport : (RectTransform)transform;
        }

        // The lower-left corner and size of a rect, in world space, along one axis.
        private static void Bounds(RectTransform rt, int axis, out float min, out float size)
        {
            Vector3[] corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            min = axis == 0 ? corners[0].x : corners[0].y;
            size = axis == 0 ? corners[2].x - corners[0].x : corners[2].y - corners[0].y;
        }

        private float GetNormalizedPosition(int axis)
        {
            if (m_Content == null)
                return 0f;
            float contentMin, contentSize, viewMin, viewSize;
            Bounds(m_Content, axis, out contentMin, out contentSize);
            Bounds(ViewRect(), axis, out viewMin, out viewSize);
            if (contentSize <= viewSize)
                return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null)
                return;
            float contentMin, contentSize, viewMin, viewSize;
            Bounds(m_Content, axis, out contentMin, out contentSize);
            Bounds(ViewRect(), axis, out viewMin, out viewSize);
            float shift = viewMin - value * (contentSize - viewSize) - contentMin;
            if (shift == 0f)
                return;
            Vector3 position = m_Content.position;
            if (axis == 0)
                position.x += shift;
            else
                position.y += shift;
            m_Content.position = position;
        }

        private void LateUpdate()
        {
            if (m_Content == null)
                return;
            Vector2 position = new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            if (m_PrevPosition.HasValue && m_PrevPosition.Value == position)
                return;
            m_PrevPosition = position;
            m_OnValueChanged.Invoke(position);
        }
    }
}
