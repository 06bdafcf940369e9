/*
 * Extends ScrollRect so that horizontal drags snap to pages. When a drag ends, a DOTween tween
 * moves the content's anchored x by one MoveWidth step to the left, to the right, or back to where
 * it started. That step is clamped to the content and view bounds captured when the drag began.
 * While the tween runs, the control ignores its own drag input. At drag begin, a drag along an
 * axis that is switched off is handed to parentScroll, and the rest of that gesture goes there
 * too. Events report the start of a scroll, the cursor offset during a drag, the drag end, the
 * chosen direction and the tween's completion.
 */
using System;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Scroll Rect Dynamic", 37), SelectionBase]
    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRectDynamic : ScrollRect
    {
        /// <summary>
        /// Set true when a paging tween starts and cleared only in OnMovementEnd; while it is true,
        /// DoBeginDrag, DoDrag and DoEndDrag return early.
        /// </summary>
        bool mIsMoving = false;
        /// <summary>
        /// Content anchored x captured at drag begin; the tween target is this value plus the
        /// clamped step.
        /// </summary>
        float mOriginPosX = 0.0f;
        const float MOVEMENTTIME = 0.3f;

        /// <summary>
        /// Page step in view units; if it is still under 0.001 when a drag begins, it is filled
        /// with the viewport width.
        /// </summary>
        float mMoveWidth = 0.0f;
        [SerializeField]
        ScrollRect mParentScroll;

        /// <summary>
        /// Decided once per gesture in OnBeginDrag and followed by OnDrag and OnEndDrag; OnEndDrag
        /// clears it.
        /// </summary>
        bool _RouteToParent = false;

        /// <summary>
        /// View rect bounds in viewRect local space, refreshed at drag begin when mNeedCheckBounds
        /// is set.
        /// </summary>
        Bounds mViewBounds;

        /// <summary>
        /// Content corners mapped into the same viewRect space as mViewBounds, captured before the
        /// drag moves the content.
        /// </summary>
        Bounds mContentBounds;

        [SerializeField]
        ScrollRect.ScrollRectEvent m_OnScrollEnd = new ScrollRect.ScrollRectEvent();

        [SerializeField]
        ScrollRect.ScrollRectEvent m_OnBeginScroll = new ScrollRect.ScrollRectEvent();
        [SerializeField]
        ScrollRect.ScrollRectEvent m_OnDragEvent = new ScrollRect.ScrollRectEvent();

        [SerializeField]
        ScrollEndEvent m_OnBeginUserMovement = new ScrollEndEvent();
        [SerializeField]
        ScrollEndEvent m_OnScrollMoveEnd = new ScrollEndEvent();

        /// <summary>
        /// Fraction of mMoveWidth a release must beat to page; with width 400 and 0.5 the bar is
        /// 200.
        /// </summary>
        public float ScrollConstant = 0.5f;

        /// <summary>
        /// 是否可交互
        /// </summary>
        bool mIsInteractive = true;

        /// <summary>
        /// 是否需要检查边界
        /// </summary>
        [SerializeField]
        bool mNeedCheckBounds = true;

        /// <summary>
        /// Cursor position at drag start in viewRect local space; OnDrag and DoEndDrag measure
        /// offsets from it.
        /// </summary>
        Vector2 mStartLocalCursor = Vector2.zero;
        /// <summary>
        /// Reused buffer for GetWorldCorners so GetBounds does not allocate on each call.
        /// </summary>
        readonly Vector3[] m_ContentCorners = new Vector3[4];

        /// <summary>
        /// Its listeners receive MoveDir values boxed as object.
        /// </summary>
        [Serializable]
        public class ScrollEndEvent : UnityEvent<object> {

        }

        public ScrollRect.ScrollRectEvent OnScrollEnd
        {
            get
            {
                return m_OnScrollEnd;
            }

            set
            {
                m_OnScrollEnd = value;
            }
        }

        public ScrollRect.ScrollRectEvent OnBeginScroll
        {
            get
            {
                return m_OnBeginScroll;
            }

            set
            {
                m_OnBeginScroll = value;
            }
        }
        public ScrollRect.ScrollRectEvent OnDragEvent
        {
            get
            {
                return m_OnDragEvent;
            }

            set
            {
                m_OnDragEvent = value;
            }
        }

        public ScrollEndEvent OnBeginUserMovement
        {
            get
            {
                return m_OnBeginUserMovement;
            }

            set
            {
                m_OnBeginUserMovement = value;
            }
        }

        public ScrollEndEvent OnScrollMoveEnd
        {
            get
            {
                return m_OnScrollMoveEnd;
            }

            set
            {
                m_OnScrollMoveEnd = value;
            }
        }

        public float MoveWidth
        {
            get
            {
                return mMoveWidth;
            }

            set
            {
                mMoveWidth = value;
            }
        }

        public bool IsInteractive
        {
            get
            {
                return mIsInteractive;
            }

            set
            {
                mIsInteractive = value;
            }
        }

        public ScrollRect parentScroll
        {
            get
            {
                return mParentScroll;
            }

            set
            {
                mParentScroll = value;
            }
        }

        public bool NeedCheckBounds
        {
            get
            {
                return mNeedCheckBounds;
            }

            set
            {
                mNeedCheckBounds = value;
            }
        }
        /**如果该方向不启用，则传到外层控件 */
        public override void OnBeginDrag(PointerEventData eventData)
        {
            if (mMoveWidth < 0.001f)
            {
                mMoveWidth = viewport.rect.width;
            }

            mStartLocalCursor = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out mStartLocalCursor);

            _RouteToParent = false;

            // A drag counts as mostly horizontal when |delta.x| exceeds |delta.y|; an exact tie is
            // never routed.
            if (!horizontal)
            {
                if (Math.Abs(eventData.delta.x) > Math.Abs(eventData.delta.y))
                {
                    _RouteToParent = true;
                }
            }

            // If both axes are off, any drag that is not an exact diagonal tie is routed to the
            // parent.
            if (!vertical)
            {
                if (Math.Abs(eventData.delta.x) < Math.Abs(eventData.delta.y))
                {
                    _RouteToParent = true;
                }
            }

            if (_RouteToParent)
            {
                if (parentScroll != null)
                {
                    parentScroll.OnBeginDrag(eventData);
                }
                // Returns even when parentScroll is null, so this gesture then moves nothing.
                return;

            }
            DoBeginDrag(eventData);
        }

        void DoBeginDrag(PointerEventData eventData)
        {
            if (!IsInteractive)
            {
                return;
            }

            if (mIsMoving)
            {
                return;
            }

            if (OnBeginScroll != null)
            {
                OnBeginScroll.Invoke(eventData.delta);
            }

            // Bounds are taken before base.OnBeginDrag, so they match mOriginPosX and the clamp in
            // DoUserDefinedMoveMent works from the pre-drag position.
            if (mNeedCheckBounds)
            {
                UpdateScrollBounds();
            }

            mOriginPosX = content.anchoredPosition.x;

            base.OnBeginDrag(eventData);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            if (_RouteToParent)
            {
                if (parentScroll != null)
                {
                    parentScroll.OnEndDrag(eventData);
                }
                _RouteToParent = false;
                return;

            }

            DoEndDrag(eventData);

        }

        void DoEndDrag(PointerEventData eventData)
        {
            if (!IsInteractive)
            {
                return;
            }

            if (mIsMoving)
            {
                return;
            }

            // The base handler runs before the paging step, which then replaces the normal
            // inertia.
            base.OnEndDrag(eventData);

            if (OnScrollEnd != null)
            {
                OnScrollEnd.Invoke(eventData.delta);

            }

            Vector2 _localCursor;
            // If the release point can't be mapped, no paging tween starts and the content stays
            // where the drag left it.
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out _localCursor))
                return;

            // Only the total x offset since drag start decides the page; vertical movement is
            // ignored here.
            Vector2 _delta = _localCursor - mStartLocalCursor;

            DoUserDefinedMoveMent(_delta.x);
        }

        public override void OnDrag(PointerEventData eventData)
        {
            if (_RouteToParent)
            {
                if (parentScroll != null)
                {
                    parentScroll.OnDrag(eventData);
                }
                return;

            }

            DoDrag(eventData);

            // Listeners get the cumulative offset from drag start, not the per-frame delta in
            // eventData.
            if (m_OnDragEvent != null)
            {
                Vector2 _localCursor;
                if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out _localCursor))
                    return;
                Vector2 _delta = _localCursor - mStartLocalCursor;
                m_OnDragEvent.Invoke(_delta);
            }
        }

        void DoDrag(PointerEventData eventData)
        {
            if (!IsInteractive)
            {
                return;
            }

            if (mIsMoving)
            {
                return;
            }

            base.OnDrag(eventData);
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
        }


        void DoUserDefinedMoveMent(float delta)
        {
            // Set before the tween is created; stays true until the tween's OnComplete.
            mIsMoving = true;
            float _Pos = 0.0f;

            float _Move = 0.0f;
            // A negative (leftward) offset moves the content by -mMoveWidth; MoveDir_None leaves a
            // zero step, so the tween snaps back to mOriginPosX.
            MoveDir dir = CalcMoveDir(delta);
            if (dir == MoveDir.MoveDir_None)
            {
                _Move = 0.0f;
            }
            else if (dir == MoveDir.MoveDir_Left)
            {
                _Move = -mMoveWidth;
            }
            else
            {
                _Move = mMoveWidth;
            }

            // Trace with view x -200..200 and content -1000..200: a -400 step would give a max of
            // -200 < 200, so _Move = 200 - 200 = 0 and the content stays at the last page.
            if (mNeedCheckBounds)
            {
                float localMin = mContentBounds.min.x;
                float localMax = mContentBounds.max.x;
                localMin += _Move;
                localMax += _Move;
                if (localMin > mViewBounds.min.x)
                {
                    _Move = mViewBounds.min.x - mContentBounds.min.x;
                }
                else if (localMax < mViewBounds.max.x)
                {
                    _Move = mViewBounds.max.x - mContentBounds.max.x;
                }

            }

            _Pos = _Move + mOriginPosX;

            // Tweens anchoredPosition.x to _Pos over MOVEMENTTIME (0.3 s) with snapping off.
            var t = content.DOAnchorPosX(_Pos, MOVEMENTTIME, false);
            if (OnBeginUserMovement != null)
            {
                OnBeginUserMovement.Invoke(dir);
            }
            t.OnComplete(() =>
            {
                OnMovementEnd(dir);
            });
            t.SetAutoKill();
            // StopMovement zeroes the ScrollRect velocity so inertia does not fight the tween;
            // CalcMoveDir has already read velocity.x.
            StopMovement();

        }

        void OnMovementEnd(MoveDir dir)
        {
            mIsMoving = false;
            if (OnScrollMoveEnd != null)
            {
                OnScrollMoveEnd.Invoke(dir);
            }
        }


        MoveDir CalcMoveDir(float delta)
        {
            MoveDir _dir = MoveDir.MoveDir_None;

            // Trace with mMoveWidth 400 and ScrollConstant 0.5 (condition 200), velocity 0: d =
            // 100 gives 233.3 > 200, so it pages; d = 50 gives 116.7, so MoveDir_None.
            var condition = mMoveWidth * (ScrollConstant);
            var d = Mathf.Abs(delta);
            // Offsets under 0.01 return MoveDir_None before any velocity is considered.
            if (d < 0.01f)
            {
                return MoveDir.MoveDir_None;
            }

            var threshold = (d + Mathf.Abs(velocity.x)) * 2.333f;

            if (d > condition || threshold > condition)
            {
                if (delta < 0)
                {
                    _dir = MoveDir.MoveDir_Left;
                }
                else
                {
                    _dir = MoveDir.MoveDir_Right;
                }
            }

            return _dir;
        }

        void UpdateScrollBounds()
        {
            // Built from viewRect.rect in its own local space, with zero depth.
            mViewBounds = new Bounds(viewRect.rect.center, viewRect.rect.size);
            mContentBounds = GetBounds();
        }

        Bounds GetBounds()
        {
            // Without content this returns an empty Bounds at the origin, and the clamp then
            // measures against it.
            if (content == null)
                return new Bounds();
            var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            // Maps world corners into viewRect's local space, the same space as mViewBounds.
            Matrix4x4 worldToViewMatrix = viewRect.worldToLocalMatrix;
            content.GetWorldCorners(m_ContentCorners);
            for (int index = 0; index < 4; ++index)
            {
                Vector3 point = worldToViewMatrix.MultiplyPoint3x4(m_ContentCorners[index]);
                min = Vector3.Min(point, min);
                max = Vector3.Max(point, max);
            }
            // Starts at min with zero size and grows to max, so the box spans exactly the four
            // mapped corners.
            var bounds = new Bounds(min, Vector3.zero);
            bounds.Encapsulate(max);

            return bounds;
        }

    }

}
