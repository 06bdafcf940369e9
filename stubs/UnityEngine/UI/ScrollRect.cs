// Stand-in for the Unity engine's UnityEngine.UI.ScrollRect: content position, normalized position, drag, scroll wheel, inertia and its value event.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Moves its content inside the viewport. Positions are worked out from the rects alone (the content
    /// taken as a child of the viewport), with no layout pass.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        bool m_Horizontal = true;
        bool m_Vertical = true;
        MovementType m_MovementType = MovementType.Elastic;
        bool m_Inertia = true;
        float m_DecelerationRate = 0.135f;
        float m_ScrollSensitivity = 1.0f;
        [SerializeField] RectTransform m_Viewport;
        Scrollbar m_HorizontalScrollbar;
        Scrollbar m_VerticalScrollbar;
        ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 m_PointerStartLocalCursor = Vector2.zero;
        protected Vector2 m_ContentStartPosition = Vector2.zero;
        [NonSerialized] Vector2 m_Velocity;
        [NonSerialized] bool m_Dragging;
        Vector2 m_PrevPosition = Vector2.zero;
        Vector2 m_PrevNormalized = new Vector2(float.NaN, float.NaN);

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        /// <summary>
        /// Stored only: nothing here reads the scrollbar visibility, so scrollbars are never hidden
        /// and the viewport never expands, unlike Unity's AutoHide modes.
        /// </summary>
        public ScrollbarVisibility horizontalScrollbarVisibility { get; set; }
        public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        public Scrollbar horizontalScrollbar
        {
            get { return m_HorizontalScrollbar; }
            set
            {
                if (m_HorizontalScrollbar) m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
                m_HorizontalScrollbar = value;
                if (m_HorizontalScrollbar && isActiveAndEnabled) m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            }
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set
            {
                if (m_VerticalScrollbar) m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
                m_VerticalScrollbar = value;
                if (m_VerticalScrollbar && isActiveAndEnabled) m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
            }
        }

        protected RectTransform viewRect
        {
            get { return m_Viewport != null ? m_Viewport : UIRect.Of(this); }
        }

        /// <summary>The content's rect in its parent's space: anchor reference plus anchored position plus its own rect.</summary>
        Rect ContentRectInView()
        {
            Rect own = m_Content.rect;
            var parent = m_Content.parent as RectTransform;
            Vector2 reference = Vector2.zero;
            if (parent != null)
            {
                Rect p = parent.rect;
                Vector2 aMin = p.min + Vector2.Scale(p.size, m_Content.anchorMin);
                Vector2 aMax = p.min + Vector2.Scale(p.size, m_Content.anchorMax);
                reference = new Vector2(Mathf.Lerp(aMin.x, aMax.x, m_Content.pivot.x), Mathf.Lerp(aMin.y, aMax.y, m_Content.pivot.y));
            }
            Vector2 pos = reference + m_Content.anchoredPosition;
            return new Rect(pos + own.min, own.size);
        }

        float GetNormalized(int axis)
        {
            if (m_Content == null) return 0f;
            Rect view = viewRect.rect, c = ContentRectInView();
            float hidden = c.size[axis] - view.size[axis];
            if (hidden <= 0f) return view.min[axis] > c.min[axis] + 0.001f ? 1f : 0f;
            return (view.min[axis] - c.min[axis]) / hidden;
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            Rect view = viewRect.rect, c = ContentRectInView();
            float hidden = c.size[axis] - view.size[axis];
            float contentMin = view.min[axis] - value * hidden;
            float offset = contentMin - c.min[axis];
            if (Mathf.Abs(offset) <= 0.01f) return;
            Vector2 pos = m_Content.anchoredPosition;
            pos[axis] += offset;
            m_Content.anchoredPosition = pos;
            m_Velocity[axis] = 0;
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }

        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalizedPosition(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalizedPosition(value, 1); } }

        void SetHorizontalNormalizedPosition(float value) { SetNormalizedPosition(value, 0); }
        void SetVerticalNormalizedPosition(float value) { SetNormalizedPosition(value, 1); }

        /// <summary>How far the content must move back to stay within the view (Clamped and, when released, Elastic).</summary>
        Vector2 CalculateOffset(Vector2 delta)
        {
            Vector2 offset = Vector2.zero;
            if (m_MovementType == MovementType.Unrestricted || m_Content == null) return offset;
            Rect view = viewRect.rect, c = ContentRectInView();
            for (int axis = 0; axis < 2; axis++)
            {
                if (axis == 0 ? !m_Horizontal : !m_Vertical) continue;
                float min = c.min[axis] + delta[axis], max = c.max[axis] + delta[axis];
                if (c.size[axis] <= view.size[axis])
                {
                    // Content smaller than the view stays at the content's own top/left edge.
                    float target = axis == 0 ? view.min[axis] : view.max[axis] - c.size[axis];
                    // Unity instead lines up small content by its pivot, which gives this same
                    // top-left place only for a pivot of (0, 1).
                    offset[axis] = target - min;
                }
                else if (min > view.min[axis]) offset[axis] = view.min[axis] - min;
                else if (max < view.max[axis]) offset[axis] = view.max[axis] - max;
            }
            return offset;
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
            if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
            if (position != m_Content.anchoredPosition) m_Content.anchoredPosition = position;
        }

        public virtual void StopMovement() { m_Velocity = Vector2.zero; }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || m_Content == null) return;
            Vector2 delta = data.scrollDelta;
            delta.y *= -1;
            if (m_Vertical && !m_Horizontal)
            {
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) delta.y = delta.x;
                delta.x = 0;
            }
            if (m_Horizontal && !m_Vertical)
            {
                if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) delta.x = delta.y;
                delta.y = 0;
            }
            Vector2 position = m_Content.anchoredPosition + delta * m_ScrollSensitivity;
            if (m_MovementType == MovementType.Clamped) position += CalculateOffset(position - m_Content.anchoredPosition);
            SetContentAnchoredPosition(position);
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            m_PointerStartLocalCursor = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            Vector2 localCursor;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out localCursor)) return;
            Vector2 position = m_ContentStartPosition + (localCursor - m_PointerStartLocalCursor);
            // Elastic drags pass the edges with no resistance here; Unity shrinks the overshoot
            // with a rubber-band curve while dragging.
            if (m_MovementType == MovementType.Clamped) position += CalculateOffset(position - m_Content.anchoredPosition);
            SetContentAnchoredPosition(position);
        }

        /// <summary>Per frame: drag velocity, inertia, pulling back inside the bounds, scrollbars and onValueChanged.</summary>
        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            float deltaTime = Time.unscaledDeltaTime;
            if (!m_Dragging && (m_Velocity != Vector2.zero || CalculateOffset(Vector2.zero) != Vector2.zero))
            {
                Vector2 position = m_Content.anchoredPosition;
                for (int axis = 0; axis < 2; axis++)
                {
                    if (m_Inertia)
                    {
                        m_Velocity[axis] *= Mathf.Pow(m_DecelerationRate, deltaTime);
                        if (Mathf.Abs(m_Velocity[axis]) < 1) m_Velocity[axis] = 0;
                        position[axis] += m_Velocity[axis] * deltaTime;
                    }
                    else m_Velocity[axis] = 0;
                }
                if (m_MovementType != MovementType.Unrestricted)
                {
                    Vector2 offset = CalculateOffset(position - m_Content.anchoredPosition);
                    // Elastic content jumps straight back here, as Clamped does; Unity eases
                    // Elastic content back with SmoothDamp over its elasticity time.
                    if (offset != Vector2.zero) { position += offset; m_Velocity = Vector2.zero; }
                }
                SetContentAnchoredPosition(position);
            }
            if (m_Dragging && m_Inertia && deltaTime > 0)
            {
                Vector2 newVelocity = (m_Content.anchoredPosition - m_PrevPosition) / deltaTime;
                m_Velocity = Vector2.Lerp(m_Velocity, newVelocity, deltaTime * 10);
            }
            Vector2 normalized = normalizedPosition;
            // Only the value is set here; Unity also sizes each scrollbar's handle to the visible
            // fraction of the content.
            if (m_HorizontalScrollbar) m_HorizontalScrollbar.SetValueWithoutNotify(normalized.x);
            if (m_VerticalScrollbar) m_VerticalScrollbar.SetValueWithoutNotify(normalized.y);
            // The event fires when the normalized position changes, and not for the first value
            // seen; Unity fires it when the content's position or the view or content bounds
            // change.
            if (normalized != m_PrevNormalized)
            {
                bool first = float.IsNaN(m_PrevNormalized.x);
                m_PrevNormalized = normalized;
                if (!first) m_OnValueChanged.Invoke(normalized);
            }
            m_PrevPosition = m_Content.anchoredPosition;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_HorizontalScrollbar) m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            if (m_VerticalScrollbar) m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
        }

        protected override void OnDisable()
        {
            if (m_HorizontalScrollbar) m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
            if (m_VerticalScrollbar) m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
            m_Dragging = false;
            m_Velocity = Vector2.zero;
            base.OnDisable();
        }
    }
}
