/*
 * Drives a Unity ScrollRect from VR input instead of pointer drags. Touch pad moves, joystick
 * holds and move deltas are scaled into scroll deltas and fed to ScrollRect.OnScroll through one
 * reused PointerEventData. A small status machine tracks the gesture: after a pad release that
 * followed a drag, or after OnMoveScroll, Update keeps reapplying the last delta while shrinking
 * it each frame, until it reaches zero or the content rests at an end. SetValue and
 * ResetScrollView cancel that coasting and set the normalized position directly, and CurrentShow
 * reports which active content children overlap the viewport rectangle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using VRStandardAssets.Utils;
namespace ValleTra {
    [RequireComponent(typeof(UnityScrollViewWrapper))]
    public class YKControl_ScrollView : MonoBehaviour, YK_ControlInterface {

        public UnityScrollViewWrapper m_scrollRect;//滚动组件
        public RectTransform m_contentRoot;//所有子项的父节点
        public Image m_scrollColliderWidget;//滚动组件碰撞区
        public YKControl_ScrollBar m_scrollBar;//滚动条
        /// <summary>
        /// Raised on every pad move that scrolls, meaning after a start has put the view in
        /// DragStart or Drag.
        /// </summary>
        public System.Action onScrollDragEvent;
        /// <summary>
        /// Raised by OnMoveScroll with the right and down flags of the delta just applied.
        /// </summary>
        public System.Action<bool, bool> onSwiperingEvent;
        /// <summary>
        /// Raised on pad release after a drag, with the direction flags of the last move.
        /// </summary>
        public System.Action<bool, bool> onScrollEndEvent;
        VRInteractiveItem m_interactiveItem;//外部事件响应
        VRRelyInteractiveArea m_interactiveArea;//本地事件响应
        public Direction m_direction;
        /// <summary>
        /// Pad and move deltas are multiplied by this before OnScroll, so a pad delta of 0.01
        /// becomes a scroll delta of 6.
        /// </summary>
        public float m_moveFactor = 600;//全局事件分发凝固后的调整参数，直接影响滑动速度
        /// <summary>
        /// While coasting, the stored delta moves toward zero by Time.deltaTime times this each
        /// frame, which is about 0.33 per frame at 60 fps with the default 20.
        /// </summary>
        public float m_resistance = 20;//调试参数，Time.timeScale加速会导致这个参数偏小
        /// <summary>
        /// Only DragOverToStop makes Update coast; None and DragStart mean UserPadInput reports
        /// false.
        /// </summary>
        private Status m_status = Status.None;
        Collider m_collider;
        /// <summary>
        /// Counts coasting frames in which the normalized position sits at the end the content is
        /// moving toward, and more than one such frame ends the coast. It is reset whenever a new
        /// drag, move or joystick step begins.
        /// </summary>
        int m_touchCount;//记录改变方向的次数
        /// <summary>
        /// These flags are set from the sign of the latest delta: down means a positive y delta and
        /// right means a positive x delta. Update reads them to know which way to shrink the delta
        /// toward zero.
        /// </summary>
        bool m_bMoveDown;
        bool m_bMoveRight;
        bool ismove;
        [Header("摇杆滑动系数")]
        [SerializeField]
        //这里会影响所有的摇杆行为
        private float m_swiperFactor = 0.21f;
        [Header("显示的时候是否可以滑动")]
        [SerializeField]
        private bool m_swiper = true;
        public VRInteractiveItem InteractiveItem{
            get {
                return m_interactiveItem;
            }
        }
        public VRRelyInteractiveArea InteractiveArea{
            get {
                return m_interactiveArea;
            }
        }
        /// <summary>
        /// This one event object is reused for every OnScroll call, and its scrollDelta also stores
        /// the coasting delta that Update reads back each frame. Zeroing it therefore ends any
        /// coasting.
        /// </summary>
        private PointerEventData m_pointerData = new PointerEventData(null);
        //当前正在使用摇杆控制滑动中
        //挂载函数为长按摇杆移动
        public bool UserPadInput{
            get {
                // True for Drag, DragOver and DragOverToStop.
                return !(m_status == Status.None || m_status == Status.DragStart);
            }
        }
        //冰场的代码，颠簸会减弱滑动，请注意此点
        public bool Moving{
            get {
                // Only the ScrollRect's own velocity is checked here.
                return m_scrollRect.velocity != Vector2.zero;
            }
        }
        //清空list数据
        public void ClearScrollView() {
            // Destroy takes effect at the end of the frame, which lets the index loop read each
            // child in turn. Detaching afterwards then drops childCount to zero for code that runs
            // later in the same frame.
            if (m_contentRoot != null) {
                var count = m_contentRoot.transform.childCount;
                for (int i = 0; i < count; i++) {
                    Destroy(m_contentRoot.transform.GetChild(i).gameObject);
                }
                m_contentRoot.transform.DetachChildren();
            }
        }
        public void ResetScrollView() {
            // Clearing the status and the stored delta stops Update from coasting before the
            // position is reset.
            m_status = Status.None;
            m_pointerData.scrollDelta = Vector2.zero;
            //这个函数去掉可以解决  content.position不为0的问题  所以可以解决赛车问题
            m_scrollRect.StopMovement();
            // Any direction other than Horizontal is treated as vertical.
            switch (m_direction) {
                case Direction.Horizontal:
                    m_scrollRect.horizontalNormalizedPosition = 0;
                    break;
                default:
                    m_scrollRect.verticalNormalizedPosition = 0;
                    break;
            }
            // The content is then forced to anchored position zero, which wins over the normalized
            // value set just above.
            m_scrollRect.ResetScrollViewPosition();
        }
        /// <summary>
        /// The linked scroll bar calls this. It cancels coasting the same way ResetScrollView does,
        /// then sets the normalized position on the active axis, where 0 is left or bottom and 1 is
        /// right or top.
        /// </summary>
        public void SetValue(float value) {
            m_status = Status.None;
            m_pointerData.scrollDelta = Vector2.zero;
            m_scrollRect.StopMovement();
            switch (m_direction) {
                case Direction.Horizontal:
                    m_scrollRect.horizontalNormalizedPosition = value;
                    break;
                default:
                    m_scrollRect.verticalNormalizedPosition = value;
                    break;
            }
        }
        public virtual string GetParamsString() {
            System.Text.StringBuilder strbuid = new System.Text.StringBuilder();
            return strbuid.ToString();
        }
        protected virtual void Awake() {
            if (null != m_scrollColliderWidget) {
                // The collider, interactive item and rely area are all built on the collider
                // widget, so VR events come from that image. Without the widget, m_interactiveItem
                // stays null and OnEnable subscribes nothing.
                m_scrollColliderWidget.gameObject.AddBoxColliderToUGUI();
                m_collider = m_scrollColliderWidget.GetComponent<BoxCollider>();
                m_interactiveItem = m_scrollColliderWidget.gameObject.GetNullAddComponent<VRInteractiveItem>();
                m_interactiveArea = m_scrollColliderWidget.gameObject.GetNullAddComponent<VRRelyInteractiveArea>();
                m_interactiveArea.SetAreaColliderInit(m_scrollColliderWidget.gameObject);
            }
            // The ScrollRect then drives the linked scrollbar's value and hides it when the
            // content fits the viewport.
            if (null != m_scrollBar) {
                if (m_direction == Direction.Horizontal) {
                    m_scrollRect.horizontalScrollbar = m_scrollBar.m_slider;
                    m_scrollRect.horizontalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHide;
                }else {
                    m_scrollRect.verticalScrollbar = m_scrollBar.m_slider;
                    m_scrollRect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHide;
                }
            }
        }
        //配合 unity scrollview 来用
        public virtual void RefreshInit() {
            // This only acts when swiping is off. Content no larger than the viewport gets
            // Unrestricted movement and larger content gets Elastic; for example, vertical content
            // 300 high in a 400-high viewport becomes Unrestricted.
            if (m_swiper) {
                return;
            }
            if (m_scrollRect.content != null && m_scrollRect.viewport != null) {
                if (m_direction == Direction.Vertical) {
                    if (m_scrollRect.content.rect.height <= m_scrollRect.viewport.rect.height) {
                        m_scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
                    } else {
                        m_scrollRect.movementType = ScrollRect.MovementType.Elastic;
                    }
                } else {
                    if (m_scrollRect.content.rect.width <= m_scrollRect.viewport.rect.width) {
                        m_scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
                    } else {
                        m_scrollRect.movementType = ScrollRect.MovementType.Elastic;
                    }
                }
            }
        }
        void Update() {
            // The stored delta is cut down to the active axis first, so stray motion on the other
            // axis is never reapplied.
            Vector2 deltaTest =m_pointerData.scrollDelta;
            switch (m_direction) {
                case Direction.Horizontal: {
                    deltaTest.y = 0;
                    break;
                }
                default: {
                    deltaTest.x = 0;
                    break;
                }
            }
            if (m_status == Status.DragOverToStop) {
                if (deltaTest != Vector2.zero) {
                    var fx = deltaTest.x;
                    var fy = deltaTest.y;
                    // For example, with a vertical delta of 6 moving down, resistance 20 and
                    // deltaTime 0.05, fr is 1. The deltas applied are 5, 4, 3, 2, 1 and 0, and the
                    // clamp keeps the delta from crossing zero.
                    var fr = Time.deltaTime * m_resistance;
                    switch (m_direction) {
                        case Direction.Horizontal: {
                            // Moving right means a positive x delta, which is reduced; otherwise
                            // the negative delta is raised toward zero.
                            if (!m_bMoveRight) {
                                deltaTest.x += fr;
                                if (deltaTest.x >= 0) {
                                    deltaTest.x = 0;
                                }
                            } else {
                                deltaTest.x -= fr;
                                if (deltaTest.x <= 0) {
                                    deltaTest.x = 0;
                                }
                            }
                            break;
                        }
                        default: {
                            // Moving down means a positive y delta, which is reduced; otherwise
                            // the negative delta is raised toward zero.
                            if (m_bMoveDown) {
                                deltaTest.y -= fr;
                                if (deltaTest.y <= 0) {
                                    deltaTest.y = 0;
                                }
                            } else {
                                deltaTest.y += fr;
                                if (deltaTest.y >= 0) {
                                    deltaTest.y = 0;
                                }
                            }
                            break;
                        }
                    }
                    m_pointerData.scrollDelta = deltaTest;
                    m_scrollRect.OnScroll(m_pointerData);
                    float test = 0;
                    bool isup = true;
                    // In ScrollRect, a positive y delta pushes the vertical normalized position
                    // toward 1 and a positive x delta pushes the horizontal one toward 0. isup
                    // picks which of those ends to watch.
                    if (m_direction == Direction.Vertical) {
                        test = m_scrollRect.verticalNormalizedPosition;
                        isup = m_bMoveDown;
                    } else {
                        test = m_scrollRect.horizontalNormalizedPosition;
                        isup = !m_bMoveRight;
                    }
                    if (isup && test >= 1) {
                        m_touchCount++;
                    } else if (!isup && test <= 0) {
                        m_touchCount++;
                    }
                    // A second frame at that end stops coasting, even if some delta remains.
                    if (m_touchCount > 1) {
                        m_status = Status.None;
                    }
                } else {
                    // The delta reached zero on an earlier frame, so the coast is over.
                    m_status = Status.None;
                    DordatorLog.LogDebug("UNITY", "-Scroll View Auto Slow Down Over Slow down to zero... ");
                }
            }
        }
        #region VR事件
        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps a disabled view deaf to VR input
        /// and avoids double handlers after re-enabling.
        /// </summary>
        protected void OnEnable() {
            //进入事件
            if (null != m_interactiveItem) {
                m_interactiveItem.OnSwipe += OnSwipe;
                m_interactiveItem.OnClick += OnClick;
                m_interactiveItem.OnTouchPadMove += OnPadTouchMove;
            }
        }
        protected void OnDisable() {
            //取消事件
            if (null != m_interactiveItem) {
                m_interactiveItem.OnSwipe -= OnSwipe;
                m_interactiveItem.OnClick -= OnClick;
                m_interactiveItem.OnTouchPadMove -= OnPadTouchMove;
            }
        }

        /// <summary>
        /// Handles a held joystick. Each call applies one fixed step on the view's axis, and a
        /// direction off that axis leaves both dx and dy at zero. For example, vertical with DOWN
        /// gives dy 0.21 and a scroll delta of (0, -0.21), and it sets m_bMoveDown.
        /// </summary>
        virtual protected void OnJoyStickContinue(VRInput.SwipeDirection dir) {
            float delta = m_swiperFactor;
            bool changeDir = false;
            float dx = 0;
            float dy = 0;
            switch (m_direction) {
                case Direction.Horizontal: {
                    if (dir == VRInput.SwipeDirection.LEFT) {
                        if (m_bMoveRight) {
                            m_bMoveRight = false;
                            changeDir = true;
                        }
                        dx = -delta;
                    } else if (dir == VRInput.SwipeDirection.RIGHT) {
                        if (!m_bMoveRight) {
                            m_bMoveRight = true;
                            changeDir = true;
                        }
                        dx = delta;
                    }
                    break;
                }
                default: {
                    if (dir == VRInput.SwipeDirection.UP) {
                        if (m_bMoveDown) {
                            m_bMoveDown = false;
                            changeDir = true;
                        }
                        dy = -delta;
                    } else if (dir == VRInput.SwipeDirection.DOWN) {
                        if (!m_bMoveDown) {
                            m_bMoveDown = true;
                            changeDir = true;
                        }
                        dy = delta;
                    }
                    break;
                }
            }
            if (!m_swiper) {
                return;
            }
            // On a reversal in the middle of a drag, a zero delta is sent and movement is stopped
            // before the new step.
            if (changeDir && (m_status == Status.Drag || m_status == Status.DragStart)) {
                DordatorLog.LogDebug("UNITY", "** recent set top to zero first **");
                m_pointerData.scrollDelta = Vector2.zero;
                m_scrollRect.OnScroll(m_pointerData);
                m_scrollRect.StopMovement();
            } else {
                m_scrollRect.StopMovement();
            }
            // Update does not coast in Drag, so the joystick moves content only once per call.
            m_status = Status.Drag;
            m_touchCount = 0;
            m_pointerData.scrollDelta = new Vector2(dx, -dy);
            m_scrollRect.OnScroll(m_pointerData);
        }
        virtual protected void OnSwipe(VRInput.SwipeDirection dir) {
        }        
        /// <summary>
        /// Applies one scaled delta on the active axis and enters DragOverToStop right away, so
        /// Update coasts from this delta. For example, a vertical delta of (0, 0.01) becomes (0, 6)
        /// with m_bMoveDown set.
        /// </summary>
        void OnMoveScroll(Vector2  delta) {
            m_scrollRect.StopMovement();
            Vector2 tmpDelta = delta * m_moveFactor;
            if (m_direction == Direction.Vertical) {
                tmpDelta.x = 0;
            } else {
                tmpDelta.y = 0;
            }
            m_pointerData.scrollDelta = tmpDelta;
            m_scrollRect.OnScroll(m_pointerData);
            m_status = Status.DragOverToStop;
            m_bMoveRight = tmpDelta.x > 0 ? true : false;
            m_bMoveDown = tmpDelta.y > 0 ? true : false;
            m_touchCount = 0;
            if (onSwiperingEvent != null) {
                onSwiperingEvent(m_bMoveRight, m_bMoveDown);
            }
        }
        /// <summary>
        /// Handles a three-phase pad gesture. Start resets the flags and enters DragStart, each
        /// move applies delta times m_moveFactor on the active axis and enters Drag, and the end of
        /// a drag switches to DragOverToStop so Update coasts with the last move's delta.
        /// </summary>
        protected virtual void OnPadTouchMove(VRInput.MovePhase movePhase, Vector2 delta) {
            if (movePhase == VRInput.MovePhase.MOVESTART) {
                m_scrollRect.StopMovement();
                m_touchCount = 0;
                m_bMoveRight = false;
                m_bMoveDown = false;
                m_status = Status.DragStart;
            } else if (movePhase == VRInput.MovePhase.MOVEING) {
                // Moves are ignored unless a start was seen, for example after SetValue has reset
                // the status to None in the middle of a gesture.
                if (m_status == Status.DragStart || m_status == Status.Drag) {
                    // Stopping movement first keeps ScrollRect inertia from adding to the pad
                    // motion.
                    m_scrollRect.StopMovement();
                    Vector2 tmpDelta = delta * m_moveFactor;
                    if (m_direction == Direction.Vertical) {
                        tmpDelta.x = 0;
                    } else {
                        tmpDelta.y = 0;
                    }
                    m_pointerData.scrollDelta = tmpDelta;
                    m_scrollRect.OnScroll(m_pointerData);
                    m_status = Status.Drag;
                    m_bMoveRight = tmpDelta.x > 0 ? true : false;
                    m_bMoveDown = tmpDelta.y > 0 ? true : false;
                    m_touchCount = 0;
                    if (null != onScrollDragEvent) {
                        onScrollDragEvent();
                    }
                }
            } else if (movePhase == VRInput.MovePhase.MOVEEND) {
                // A release with no move in between, still in DragStart, does nothing, so a tap
                // never coasts.
                if (m_status == Status.Drag) {
                    m_status = Status.DragOver;
                    m_status = Status.DragOverToStop;
                    m_touchCount = 0;
                    if (null != onScrollEndEvent) {
                        onScrollEndEvent(m_bMoveRight, m_bMoveDown);
                    }
                }
            }
        }
        virtual protected void OnClick() {
        }
        #endregion
        #region Moving Test
        Dictionary<RectTransform, DynamicRect> m_RectChildren;
        /// <summary>
        /// The child-to-rect cache is rebuilt only when it is absent or the child count has
        /// changed. Since DynamicRect copies positions when it is built, the cached rects reflect
        /// the layout at the last rebuild.
        /// </summary>
        public void CalculateLayout() {
            if (m_RectChildren == null || m_RectChildren.Count != this.rectTransform.childCount) {
                m_RectChildren = new Dictionary<RectTransform, DynamicRect>();
                for (int i = 0; i < this.rectTransform.childCount; i++) {
                    RectTransform item =  this.rectTransform.GetChild(i) as RectTransform;
                    // Children that are not RectTransforms are skipped.
                    if (item == null) {
                        continue;
                    }
                    m_RectChildren.Add(item, new DynamicRect(item));
                }
            }
        }
        /// <summary>
        /// This returns the content root, so the layout cache covers the items under it.
        /// </summary>
        protected RectTransform rectTransform {
            get {
                return m_contentRoot;
            }
        }
        //考察滑动item需要判断当前显示的item
        public List<RectTransform> CurrentShow() {
            List<RectTransform> lisRet = new List<RectTransform>();
            CalculateLayout();
            foreach (var element in m_RectChildren) {
                //显示不在范围内
                if (Showlaps(element.Key) && element.Value.Overlaps(ViewRect.MRect)) {
                    lisRet.Add(element.Key);
                }
            }
            return lisRet;
        }
        //item显示判断
        public bool Showlaps(RectTransform otherRect) {
            // Null items, and items inactive in the hierarchy, are never reported as shown.
            if (otherRect == null || otherRect.gameObject.activeInHierarchy == false) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The viewport rect is captured on first access and is not refreshed afterwards.
        /// </summary>
        DynamicRect viewRect;
        public DynamicRect ViewRect{
            get {
                if (viewRect == null) {
                    viewRect = new DynamicRect(m_scrollRect.viewport);
                }
                return viewRect;
            }
        }

        #endregion
        #region 展示窗口判断
        public class DynamicRect {
            Rect mRect;
            public DynamicRect(float x, float y, float width, float height) {
                mRect = new Rect(x, y, width, height);
            }
            public DynamicRect(RectTransform mRectTransform) {
                // y is shifted down by anchorMin.y times the height. For example, anchoredPosition
                // (10, 50), anchorMin.y 1 and height 100 give a rect at x 10, y -50, 100 high.
                float y = mRectTransform.anchoredPosition.y - (mRectTransform.anchorMin.y * mRectTransform.rect.height);
                mRect = new Rect(mRectTransform.anchoredPosition.x, y, mRectTransform.rect.width, mRectTransform.rect.height);
            }

            public Rect MRect{
                get {
                    return mRect;
                }
            }

            /// <summary>
            /// Rect.Overlaps uses strict comparisons, so rects that only share an edge do not
            /// count.
            /// </summary>
            public bool Overlaps(Rect otherRect) {
                return this.mRect.Overlaps(otherRect);
            }
        }
        #endregion
        public enum Direction { Horizontal = 0, Vertical = 1 }

        enum Status {
            None,
            DragStart,
            Drag,       //拖动中
            DragOver,   //拖动完毕
            DragOverToStop,  //拖动完毕逐渐停止
        }
    }
}
