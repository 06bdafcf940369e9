/*
 * Drives a VR slider bar built from UGUI images, whose input comes from a separate mesh collider
 * (the "agency") that can be wider than the visible bar. InitComponent must run first, directly or
 * through SetCallback: it caches the images, attaches VRInteractiveItem plus a MenuButton variant
 * to the agency collider, and registers the input handlers. In WithCursor mode, gaze movement over
 * the agency moves a cursor icon and maps its position onto the real bar to get a 0–1 value. A
 * click, a long drag or a swipe then moves the handle and progress fill to a value and reports it
 * through the stored callbacks.
 */
using System;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ValleTra
{
    public class YKControl_SliderBar : YK_BaseConsoleWidget
    {
        /// <summary>
        /// Receives the slider and a progress value, which is either the computed real progress or
        /// the handle progress depending on the event.
        /// </summary>
        public delegate void SliderBarDelegate(YKControl_SliderBar sliderBar, float value);

        public delegate void SliderBarSwipeDelegate(YKControl_SliderBar sliderBar, VRStandardAssets.Utils.VRInput.SwipeDirection dir);

        /// <summary>
        /// Callback slots filled by SetCallback; a null slot means that event is not reported,
        /// except that a swipe with no swipe callback falls back to built-in stepping.
        /// </summary>
        protected SliderBarDelegate mSliderClickCallBack;
        protected SliderBarDelegate mSliderHoverCallBack;
        protected SliderBarDelegate mSliderHoverOutCallBack;
        protected SliderBarDelegate mSliderHoverMovingCallBack;
        protected SliderBarSwipeDelegate mSliderSwipeCallBack;
        protected SliderBarDelegate mSliderLongDrag;
        protected SliderBarDelegate mSliderLongDragOver;

        //进度条
        public RectTransform m_rectProgress;
        /// <summary>
        /// Image components cached from the public RectTransforms in InitComponent, used to show or
        /// hide the parts.
        /// </summary>
        private Image m_progressImage;
        public RectTransform m_rectProgressBg;
        private Image m_progressBgImage;
        public RectTransform m_handleIcon;
        private Image m_handleImage;
        public RectTransform m_handleCursorIcon;
        private Image m_handlerCursorIconImage;
        public RectTransform m_BgRectTransform;
        public Image m_BgImage;

        [Header("slider响应代理")]
        protected MeshCollider m_inputAgencyCollider;
        public GameObject mInputAgency;
        //------------slider响应代理---------------------

        [Header("实际slider长度")]
        public GameObject mInputReal;

        //-------------实际slider长度--------------------

        //scrollView中使用
        public float m_totalWidth = 2f;
        //响应代理和实际长度的差距
        public float m_totalAgencyWidthAdded = 2f;

        public bool m_enableSwipe = true;
        public bool m_enableLongDrag = true;
        public bool m_enableClick = true;
        public float m_swipeDelta = 0.1f;

        /// <summary>
        /// Raw horizontal texture coordinate of the last gaze hit on the agency collider, passed to
        /// the hover and hover-out callbacks.
        /// </summary>
        protected float m_fHoverProgress;
        /// <summary>
        /// Handle position in [0,1] when set through SetHandleProgress; UpdateProgress stores it
        /// unclamped.
        /// </summary>
        protected float m_fHandleProgress;

        //SliderBar的类型
        public SliderType m_sliderType = SliderType.Normal;

        /// <summary>
        /// Normal puts a plain MenuButton on the agency; WithCursor puts YKMenuButtonSliderBar
        /// there and is the only mode in which hover movement updates the cursor and the real
        /// progress.
        /// </summary>
        public enum SliderType
        {
            Normal,
            WithCursor,
        }

        protected MenuButton m_menuButton;
        protected VRInteractiveItem m_interactive;

        //滚动的方向类型
        public YKControl_ScrollView.Direction m_direction = YKControl_ScrollView.Direction.Horizontal;

        //鼠标状态
        public enum Status
        {
            None,
            LongClickStart,
            LongClick,
            LongClickEnd
        }

        /// <summary>
        /// LongClick makes Update snap the handle and report a drag every frame until a long-click
        /// end, hover-out, click or swipe changes it.
        /// </summary>
        protected Status m_status = Status.None;

        /// <summary>
        /// Guards InitComponent against running twice, so handlers are not registered twice, and
        /// keeps Update idle before setup.
        /// </summary>
        private bool m_hasInit = false;

        /// <summary>
        /// Written only by OnHoverMoving in WithCursor mode; until then it stays 0, and afterwards
        /// it keeps the last computed value.
        /// </summary>
        private float mRealProgress = 0f;

        private float pre = float.MaxValue;

        private GameObject box = null;

        public float TotalWidth
        {
            get { return m_totalWidth; }
        }

        public Status SliderStatus
        {
            get { return m_status; }
        }

        protected virtual void Awake()
        {
        }

        /// <summary>
        /// 初始化组件
        /// </summary>
        public virtual void InitComponent()
        {
            // All four RectTransforms are dereferenced below, so each must be assigned before this
            // runs.
            if (m_hasInit) return;

            m_handlerCursorIconImage = m_handleCursorIcon.GetComponent<Image>();
            m_progressImage = m_rectProgress.GetComponent<Image>();
            m_progressBgImage = m_rectProgressBg.GetComponent<Image>();
            m_handleImage = m_handleIcon.GetComponent<Image>();

            m_hasInit = true;

            if (m_handlerCursorIconImage != null)
            {
                // The cursor object is made active but its image is disabled, so OnHoverMoving
                // only has to toggle the image's enabled flag.
                m_handlerCursorIconImage.gameObject.SetActive(true);
                m_handlerCursorIconImage.enabled = false;
            }

            if (mInputAgency != null)
                m_inputAgencyCollider = mInputAgency.GetComponent<MeshCollider>();

            if (m_inputAgencyCollider != null)
            {
                // Reuses an existing VRInteractiveItem or adds one, with BlockRay switched off.
                m_interactive = m_inputAgencyCollider.gameObject.GetNullAddComponent<VRInteractiveItem>();
                m_interactive.BlockRay = false;

                if (m_sliderType == SliderType.Normal)
                {
                    m_menuButton = m_inputAgencyCollider.gameObject.GetNullAddComponent<MenuButton>();
                }
                else if (m_sliderType == SliderType.WithCursor)
                {
                    m_menuButton = m_inputAgencyCollider.gameObject.GetNullAddComponent<YKMenuButtonSliderBar>();
                }
            }

            // The background's rect width replaces the inspector value and becomes the length that
            // all progress positions scale with.
            m_totalWidth = m_rectProgressBg.rect.width;
            if (mInputReal != null)
            {
                var trs = m_inputAgencyCollider.transform;
                //越来越小的是响应代理的长度
                //固定的是输入长度，如果输入长度较小，则响应代理会因为长度不够而无法scale
                m_totalAgencyWidthAdded = trs.localScale.x - m_totalWidth;
            }

            // Registration happens after m_hasInit is set, so a second call returns early and
            // events are never subscribed twice.
            RegisterInput();
        }

        public void DisableSliderBar()
        {
            // Turning the component off stops Update, and turning the collider off keeps it out of
            // raycasts, so no gaze events arrive.
            this.enabled = false;
            if (m_inputAgencyCollider != null)
                m_inputAgencyCollider.enabled = false;
        }

        /// <summary>
        /// With enableCollider false the collider is left in whatever state it already has.
        /// </summary>
        public void EnableSliderBar(bool enableCollider)
        {
            this.enabled = true;
            if (m_inputAgencyCollider != null && enableCollider)
                m_inputAgencyCollider.enabled = true;
        }

        /// <summary>
        /// 设置SliderBar回调
        /// </summary>
        /// <param name="clickCallBack"></param>
        /// <param name="hoverCallBack"></param>
        /// <param name="hoverMovingCallBack"></param>
        /// <param name="hoverOutCallBack"></param>
        /// <param name="swipeCallBack"></param>
        public void SetCallback(SliderBarDelegate clickCallBack = null,
            SliderBarDelegate hoverCallBack = null,
            SliderBarDelegate hoverMovingCallBack = null,
            SliderBarDelegate hoverOutCallBack = null,
            SliderBarDelegate longDrag = null,
            SliderBarDelegate longDragOver = null,
            SliderBarSwipeDelegate swipeCallBack = null)
        {
            // Initialising here lets callers skip an explicit InitComponent; every slot is
            // overwritten, so omitted arguments clear earlier callbacks.
            InitComponent();

            this.mSliderClickCallBack = clickCallBack;
            this.mSliderHoverCallBack = hoverCallBack;
            this.mSliderHoverMovingCallBack = hoverMovingCallBack;
            this.mSliderHoverOutCallBack = hoverOutCallBack;
            this.mSliderSwipeCallBack = swipeCallBack;
            this.mSliderLongDrag = longDrag;
            this.mSliderLongDragOver = longDragOver;
        }

        /// <summary>
        /// Clears any long-drag state and hides the gaze cursor without moving the handle.
        /// </summary>
        public virtual void ResetSliderBar()
        {
            m_status = Status.None;
            if (m_handlerCursorIconImage != null)
                m_handlerCursorIconImage.enabled = false;
        }

        /// <summary>
        /// 设置进度条进度
        /// </summary>
        /// <param name="value">进度值 [0-1]</param>
        public virtual void SetHandleProgress(float value)
        {
            // Out-of-range input is clamped, so 1.2 draws and stores 1 and -0.3 draws and stores
            // 0.
            m_fHandleProgress = Mathf.Clamp01(value);
            UpdateHandleIcon(m_fHandleProgress);
            UpdateProgressScale(m_fHandleProgress);
        }

        /// <summary>
        /// 注册动作事件
        /// </summary>
        protected virtual void RegisterInput()
        {
            // The MenuButton handlers are registered with a null param, which OnClick, OnHover and
            // OnHoverOut ignore.
            if (m_menuButton != null)
            {
                m_menuButton.SetOnSelected(null, OnClick);
                m_menuButton.SetOnOver(null, OnHover);
                m_menuButton.SetOnOut(null, OnHoverOut);
            }

            if (m_interactive != null)
            {
                m_interactive.OnOverMoving += new Action<Vector2, Vector2>(OnHoverMoving);
                m_interactive.OnSwipe += new Action<VRInput.SwipeDirection>(OnSwipe);
                m_interactive.OnLongClickStart += OnLongClickStart;
                m_interactive.OnLongClickEnd += OnLongClickEnd;
            }
        }

        protected virtual void UnRegisterInput()
        {
            if (m_menuButton != null)
            {
                m_menuButton.SetOnSelected(null, null);
                m_menuButton.SetOnOver(null, null);
                m_menuButton.SetOnOut(null, null);
            }

            if (m_interactive != null)
            {
                // Removing a newly built Action works because delegates compare equal by target
                // and method, so this detaches the handlers added in RegisterInput.
                m_interactive.OnOverMoving -= new Action<Vector2, Vector2>(OnHoverMoving);
                m_interactive.OnSwipe -= new Action<VRInput.SwipeDirection>(OnSwipe);
                m_interactive.OnLongClickStart -= OnLongClickStart;
                m_interactive.OnLongClickEnd -= OnLongClickEnd;
            }
        }

        /// <summary>
        /// While a long drag is active, each frame moves the handle to the latest hover-derived
        /// progress and reports it, so the handle follows the gaze until the drag ends.
        /// </summary>
        protected virtual void Update()
        {
            if (!m_hasInit) return;

            if (m_enableLongDrag && m_status == Status.LongClick)
            {
                SetHoverProgressToHandleProgress();
                if (mSliderLongDrag != null)
                    mSliderLongDrag(this, GetRealProgress());
            }

            if (m_inputAgencyCollider == null)
            {
                // Picks up the agency collider later if it was missing at init; this does not
                // attach input components or register handlers.
                m_inputAgencyCollider = mInputAgency == null ? null : mInputAgency.GetComponent<MeshCollider>();
            }
        }

        /// <summary>
        /// 指定便利更新进度条
        /// </summary>
        /// <param name="progress"></param>
        public void UpdateProgress(float progress)
        {
            // Unlike SetHandleProgress this does not clamp, so values outside [0,1] place the
            // handle and fill beyond the bar.
            m_fHandleProgress = progress;
            UpdateHandleIcon(progress);
            UpdateProgressScale(progress);
        }

        protected virtual void OnClick(object param)
        {
            // A click ends any long-drag state before the click is handled.
            m_status = Status.None;

            if (m_enableClick)
            {
                // The handle jumps to the progress computed from the last gaze position, and that
                // same value is passed to the click callback.
                SetHoverProgressToHandleProgress();

                float progress = GetRealProgress();
                if (mSliderClickCallBack != null)
                    mSliderClickCallBack(this, progress);
            }
        }

        public float GetRealProgress()
        {
            return mRealProgress;
        }

        /// <summary>
        /// Copies the hover-derived real progress into the clamped handle position and redraws.
        /// </summary>
        private void SetHoverProgressToHandleProgress()
        {
            float progress = GetRealProgress();
            SetHandleProgress(progress);
        }

        protected virtual void OnHover(object param)
        {
            if (mSliderHoverCallBack != null)
                mSliderHoverCallBack(this, m_fHoverProgress);
        }

        protected virtual void OnHoverOut(object param)
        {
            // Leaving the slider ends a long drag, hides the cursor, and shows the screen centre
            // point again unless the UI reticle is active.
            m_status = Status.None;

            if (mSliderHoverOutCallBack != null)
                mSliderHoverOutCallBack(this, m_fHoverProgress);

            if (m_handlerCursorIconImage != null)
                m_handlerCursorIconImage.enabled = false;

            var cameraView = ScriptManager.GetInstance().CameraController.CameraView;
            cameraView.UiCenterPoint.SetActive(!cameraView.UIActiveReticle.activeSelf);
        }

        protected virtual void OnHoverMoving(Vector2 tex01, Vector2 tex02)
        {
            if (!EnabledButton) return;

            // Only the x coordinate is used, so the slider reads as horizontal along the agency
            // mesh's texture space even when m_direction is vertical.
            m_fHoverProgress = tex01.x;

            if (m_handlerCursorIconImage != null)
            {
                if (m_sliderType == SliderType.WithCursor)//有视差效果视差圈范围
                {
                    if (!m_handlerCursorIconImage.enabled)
                        m_handlerCursorIconImage.enabled = true;

                    var cameraView = ScriptManager.GetInstance().CameraController.CameraView;
                    // The centre point is hidden while the slider's own cursor shows where the
                    // gaze is.
                    cameraView.UiCenterPoint.SetActive(false);
                    float agencyWidth = m_totalAgencyWidthAdded + m_totalWidth;
                    // The cursor spans the whole agency width centred on 0: with agency width 4, a
                    // hover of 0.75 gives x = 4 × 0.25 = 1.
                    m_handleCursorIcon.localPosition =
                        new Vector3(agencyWidth * (m_fHoverProgress - 0.5f),
                            m_handleCursorIcon.localPosition.y,
                            m_handleCursorIcon.localPosition.z);

                    var localX = m_handleCursorIcon.localPosition.x;
                    var posX = mInputReal.transform.localPosition.x;
                    // Cursor x is mapped onto the real bar centred on mInputReal; with width 2 and
                    // posX 0 the range is -1 to 1, so x = 0.4 gives (0.4 + 1) / 2 = 0.7 and x ≥ 1
                    // gives 1.
                    var retMin = posX - m_totalWidth * 0.5f;
                    var retMax = posX + m_totalWidth * 0.5f;
                    var ret = -1f;
                    if (localX <= retMin)
                    {
                        ret = 0F;
                    }
                    else if (localX >= retMax)
                    {
                        ret = 1F;
                    }
                    else
                    {
                        var sliderBarProgress = localX - retMin;
                        ret = sliderBarProgress / m_totalWidth;
                    }

                    mRealProgress = ret;

                    if (mSliderHoverMovingCallBack != null)
                        mSliderHoverMovingCallBack(this, ret);
                }
            }
        }

        protected virtual void OnSwipe(VRInput.SwipeDirection dir)
        {
            if (!EnabledButton) return;

            // Any swipe ends a long drag, even when swiping is switched off below.
            m_status = Status.None;

            if (!m_enableSwipe) return;

            // A registered swipe callback replaces the built-in stepping, so the handle does not
            // move and the click callback is not called.
            if (mSliderSwipeCallBack != null)
            {
                mSliderSwipeCallBack(this, dir);
            }
            else
            {
                // Right or up raises the value by m_swipeDelta, left or down lowers it, and any
                // other direction leaves it unchanged before the redraw.
                if (m_direction == YKControl_ScrollView.Direction.Horizontal)
                {
                    if (dir == VRInput.SwipeDirection.RIGHT)
                    {
                        m_fHandleProgress += m_swipeDelta;
                    }
                    else if (dir == VRInput.SwipeDirection.LEFT)
                    {
                        m_fHandleProgress -= m_swipeDelta;
                    }
                }
                else
                {
                    if (dir == VRInput.SwipeDirection.DOWN)
                    {
                        m_fHandleProgress -= m_swipeDelta;
                    }
                    else if (dir == VRInput.SwipeDirection.UP)
                    {
                        m_fHandleProgress += m_swipeDelta;
                    }
                }
                // Clamping rewrites the stored value, so 0.95 + 0.1 is reported to the click
                // callback as 1, not 1.05.
                SetHandleProgress(m_fHandleProgress);
                if (mSliderClickCallBack != null)
                    mSliderClickCallBack(this, m_fHandleProgress);
            }
        }

        public void RefreshUI()
        {
            // Redraws from the stored handle value, for example after m_totalWidth has changed.
            SetHandleProgress(m_fHandleProgress);
        }

        #region BASE_UPDATE
        /// <summary>
        /// 刷新进度图标
        /// </summary>
        /// <param name="value">进度值 [0-1]</param>
        private void UpdateHandleIcon(float value)
        {
            // Value 0 puts the handle at -m_totalWidth/2 and 1 at +m_totalWidth/2 from the anchor;
            // the Vector3 is converted to the Vector2 anchoredPosition, so z is dropped.
            m_handleIcon.anchoredPosition = new Vector3(m_totalWidth * (value - 0.5f), m_handleIcon.localPosition.y, m_handleIcon.localPosition.z);
        }

        /// <summary>
        /// 刷新进度条
        /// </summary>
        /// <param name="value">进度值 [0-1]</param>
        private void UpdateProgressScale(float value)
        {
            // Fill width is proportional to the value while its current height is kept; with width
            // 2 and value 0.25 the fill is 0.5 wide.
            m_rectProgress.sizeDelta = new Vector2(m_totalWidth * value,m_rectProgress.rect.height);
        }
        #endregion

        /// <summary>
        /// Without a MenuButton this is false, so the hover-moving, swipe and long-click handlers
        /// ignore all input.
        /// </summary>
        public bool EnabledButton
        {
            get
            {
                if (m_menuButton != null)
                {
                    return m_menuButton.Enabled;
                }
                return false;
            }
        }

        public void ShowWidgets(bool show)
        {
            YKViewHelper.SetGraphicActive(m_progressBgImage, show);
            YKViewHelper.SetGraphicActive(m_progressImage, show);
            YKViewHelper.SetGraphicActive(m_handleImage, show);
        }

        /// <summary>
        /// Keeps the background visible and hides only the fill and the handle.
        /// </summary>
        public void DisableWidgets()
        {
            YKViewHelper.SetGraphicActive(m_progressBgImage, true);
            YKViewHelper.SetGraphicActive(m_progressImage, false);
            YKViewHelper.SetGraphicActive(m_handleImage, false);
        }

        public void EnableMenuButton(bool enable)
        {
            // m_menuButton must exist here, and disabling it hides the cursor; if the gaze is
            // still over the slider, the centre point that OnHoverMoving hid is shown again.
            m_menuButton.Enabled = enable;
            if (!enable && m_handlerCursorIconImage != null)
            {
                m_handlerCursorIconImage.enabled = false;

                //视频光标显示的相关处理
                if (m_interactive.IsOver)
                {
                    var cameraView = ScriptManager.GetInstance().CameraController.CameraView;
                    cameraView.UiCenterPoint.SetActive(true);
                }
            }
        }

        protected virtual void OnLongClickStart()
        {
            if (!EnabledButton) return;

            if (!m_enableLongDrag) return;

            // The status ends as LongClick, which is the state Update checks; the handle snaps at
            // once so the first drag frame starts from the gaze position.
            m_status = Status.LongClickStart;
            m_status = Status.LongClick;

            SetHoverProgressToHandleProgress();
        }

        protected virtual void OnLongClickEnd()
        {
            if (!EnabledButton) return;

            if (!m_enableLongDrag) return;

            // Moving to LongClickEnd stops the per-frame drag in Update; the drag-over callback
            // gets the last computed progress.
            m_status = Status.LongClickEnd;
            if (mSliderLongDragOver != null)
                mSliderLongDragOver(this, GetRealProgress());
        }

        protected virtual void OnTouchPadMove(VRInput.MovePhase movePhase, Vector2 delta)
        {

        }
    }
}
