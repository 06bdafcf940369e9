/*
 * Turns per-frame queries against UniformVRInput into the base class's input events: connection
 * edges, trigger click versus long press, touchpad move phases, locally detected swipes,
 * recentering and the app-button cancel. Update runs its checks in a fixed else-if chain, so at
 * most one of the trigger, touch, recenter and cancel branches fires per frame. It then handles
 * device gestures, records the connection state for the next frame's edge test and tracks
 * controller rotation. Touch positions are kept in three fields shared by Update and DetectSwipe,
 * and the camera view and controller transform are fetched lazily and cached.
 */
#region

using System;
using UnityEngine;
using UnityEngine.Events;
using VRStandardAssets.Utils;
using VRInput = VRStandardAssets.Utils.VRInput;

#endregion

namespace ValleTra
{
    internal class CommonVRInput : AbstractPlatformVRInput
    {
        /// <summary>
        /// Latest touch position while touching; at touch end it is the final point that
        /// DetectSwipe compares with the start.
        /// </summary>
        Vector2 m_MouseUpPosition;
        /// <summary>
        /// Position where the touch began, set once on TouchDown and used as the start of the whole
        /// swipe.
        /// </summary>
        Vector2 m_MouseDownPosition;
        /// <summary>
        /// Position from the previous frame, so MOVEING reports a per-frame delta rather than an
        /// absolute point.
        /// </summary>
        Vector2 m_MouseLastHitPosition;
        /// <summary>
        /// Raised with the swipe direction in addition to the base class TrigSwipe, both for local
        /// detection and for device gestures.
        /// </summary>
        public Action<VRInput.SwipeDirection> OnSwipe;
        public Action<VRInput.MovePhase, Vector2> OnTouchPadMove;

        #region 平台控制器变化及Input控制器变化

        /// <summary>
        /// Connection state from this frame and the last; comparing them in Update turns the polled
        /// state into one connect or disconnect call per change.
        /// </summary>
        bool mCurrentControllerConnected = false;
        bool mPreviousControllerConnected = false;

        /// <summary>
        /// Real time of the last trigger press; long press starts once the trigger has been held
        /// more than 0.3 s past this.
        /// </summary>
        float mTriggerButtonPressTime;
        /// <summary>
        /// Set when long press has started, so it fires only once per hold and the release is
        /// reported as TrigLongClickEnd instead of TrigClick.
        /// </summary>
        bool mTriggerButtonLongPress = false;
        #endregion



        private string LogTag = "CommonVRInput";
        private UniformVRCameraView mCameraView;
        private Transform _trsDPController;
        /// <summary>
        /// The as-cast yields null for a missing view or one of another type, and the lookup is
        /// then retried on later calls.
        /// </summary>
        private UniformVRCameraView GetCameraView()
        {
            if (mCameraView == null)
            {
                mCameraView = ScriptManager.GetInstance().CameraController.CameraView as UniformVRCameraView;
            }
            return mCameraView;
        }

        protected override void Update () {
            mCurrentControllerConnected = UniformVRInput.Inst.IsConnected();
            // A rising edge tries to switch to controller input and a falling edge switches to the
            // alternative input; nothing is called while the state stays the same.
            if (mCurrentControllerConnected && !mPreviousControllerConnected)
            {
                DordatorLog.LogDebug(LogTag, "OnControllerConnected");
                OnControllerConnected();
            }
            else if (!mCurrentControllerConnected && mPreviousControllerConnected)
            {
                DordatorLog.LogDebug(LogTag, "OnControllerDisconnected");
                OnControllerDisconnected();
            }

            // The trigger checks come first in the chain, so a frame with a trigger event skips
            // touch, recenter and app-button handling.
            if (UniformVRInput.Inst.TriggerButtonDown()) {
                mTriggerButtonPressTime = Time.realtimeSinceStartup;
                DordatorLog.LogDebug(LogTag, "TrigDown-TriggerButtonDown");
                TrigDown();
            }
            else if (UniformVRInput.Inst.TriggerButtonPressing()) {
                // Real time ignores the time scale; for example a press at 10.0 s starts the long
                // press on the first pressing frame after 10.3 s.
                if (Time.realtimeSinceStartup - mTriggerButtonPressTime > 0.3 && !mTriggerButtonLongPress) {
                    mTriggerButtonLongPress = true;
                    DordatorLog.LogDebug(LogTag, "TrigLongClickStart-TriggerButton");
                    TrigLongClickStart();
                }
            }
            else if (UniformVRInput.Inst.TriggerButtonUp()) {
                // A hold that passed the threshold ends the long press and clears the flag; a
                // shorter hold counts as a click.
                if (mTriggerButtonLongPress) {
                    mTriggerButtonLongPress = false;
                    DordatorLog.LogDebug(LogTag, "TrigLongClickEnd-TriggerButtonUp");
                    TrigLongClickEnd();
                }
                else {
                    DordatorLog.LogDebug(LogTag, "TrigClick-TriggerButtonUp");
                    TrigClick();
                }
            }
            else if (UniformVRInput.Inst.TouchDown()) {
                // All three positions start at the touch point, so the first MOVEING delta is
                // measured from here and a tap without movement gives a zero swipe.
                m_MouseDownPosition = m_MouseUpPosition = m_MouseLastHitPosition = UniformVRInput.Inst.TouchPos();
                DordatorLog.LogDebug(LogTag, "TrigTouchPadMove MOVESTART-TouchDown");
                TrigTouchPadMove(VRInput.MovePhase.MOVESTART, m_MouseDownPosition);
            }
            else if (UniformVRInput.Inst.IsTouching()) {
                m_MouseUpPosition = UniformVRInput.Inst.TouchPos();
                // Delta since the previous frame; moving from (0.4, 0) to (0.6, 0.2) gives (0.2,
                // 0.2).
                Vector2 mouseChangePosition = m_MouseUpPosition - m_MouseLastHitPosition;
                m_MouseLastHitPosition = m_MouseUpPosition;
                DordatorLog.LogDebug(LogTag, "TrigTouchPadMove MOVEING-TouchDown");
                TrigTouchPadMove(VRInput.MovePhase.MOVEING, mouseChangePosition);
            }
            else if (UniformVRInput.Inst.TouchUp()) {
                Vector2 mouseChangePosition = m_MouseUpPosition - m_MouseLastHitPosition;
                m_MouseLastHitPosition = m_MouseUpPosition;
                DordatorLog.LogDebug(LogTag, "TrigTouchPadMove MOVEEND-TouchUp");
                TrigTouchPadMove(VRInput.MovePhase.MOVEEND, mouseChangePosition);
                
                // 判断触控滑动操作 enum SwipeDirection { NONE = 0, UP = 1, DOWN = 2, LEFT = 3, RIGHT = 4}
                if (!UniformVRInput.Inst.GuestureSupport()) {
                    var swipeDir = DetectSwipe(UniformVRInput.Inst.XThreadHold(), UniformVRInput.Inst.YThreadHold());
                    if (swipeDir != VRInput.SwipeDirection.NONE) {
                        DordatorLog.LogDebug(LogTag, "local TrigSwipe " + swipeDir);
                        TrigSwipe(swipeDir);
                        if (OnSwipe != null)
                        {
                            OnSwipe.Invoke(swipeDir);
                        }
                    }
                }
            }
            else if (UniformVRInput.Inst.ReCentered()) {
                DordatorLog.LogDebug(LogTag, "OnRecentered-Recentered");
                OnRecentered();
            }
            else if (UniformVRInput.Inst.AppButtonUp())
            {
                 TrigCancel();
            }

            // 如果控制器设备支持触控手势判断，此部分代码生效
            if (UniformVRInput.Inst.GuestureSupport()) {
                if (UniformVRInput.Inst.TouchGestureDown()) {
                    DordatorLog.LogDebug(LogTag, "TrigSwipe " + VRInput.SwipeDirection.DOWN);
                    TrigSwipe(VRInput.SwipeDirection.DOWN);
                    if (OnSwipe != null)
                    {
                        OnSwipe.Invoke(VRInput.SwipeDirection.DOWN);
                    }
                }
                else if (UniformVRInput.Inst.TouchGestureLeft()) {
                    DordatorLog.LogDebug(LogTag, "TrigSwipe " + VRInput.SwipeDirection.LEFT);
                    TrigSwipe(VRInput.SwipeDirection.LEFT);
                    if (OnSwipe != null)
                    {
                        OnSwipe.Invoke(VRInput.SwipeDirection.LEFT);
                    }
                }
                else if (UniformVRInput.Inst.TouchGestureRight()) {
                    DordatorLog.LogDebug(LogTag, "TrigSwipe " + VRInput.SwipeDirection.RIGHT);
                    TrigSwipe(VRInput.SwipeDirection.RIGHT);
                    if (OnSwipe != null)
                    {
                        OnSwipe.Invoke(VRInput.SwipeDirection.RIGHT);
                    }
                }
                else if (UniformVRInput.Inst.TouchGestureUp()) {
                    DordatorLog.LogDebug(LogTag, "TrigSwipe " + VRInput.SwipeDirection.UP);
                    TrigSwipe(VRInput.SwipeDirection.UP);
                    if (OnSwipe != null)
                    {
                        OnSwipe.Invoke(VRInput.SwipeDirection.UP);
                    }
                }
            }
            // 状态记录
            mPreviousControllerConnected = mCurrentControllerConnected;

            DetectControllerTransformChange();
        }

        /// <summary>
        /// Classifies the whole touch from m_MouseDownPosition to m_MouseUpPosition. An axis counts
        /// only if its absolute travel exceeds its threshold; when both do, the axis with the
        /// larger travel-to-threshold ratio wins, with ties going to x. Positive x is RIGHT and
        /// positive y is DOWN. With thresholds 0.5 and 0.3, travel (1.2, -0.6) gives ratios 2.4 and
        /// 2.0, so x wins and the result is RIGHT; travel (0.2, 0.1) passes neither and gives NONE.
        /// </summary>
        VRInput.SwipeDirection DetectSwipe(float xTh, float yTh) {
            Vector2 swipeDirection = m_MouseUpPosition - m_MouseDownPosition;
            DordatorLog.LogDebug(LogTag, "detect swipe" + m_MouseUpPosition + m_MouseDownPosition+ swipeDirection);

            var swipeDirectionX = Mathf.Abs(swipeDirection.x);
            var swipeDirectionY = Mathf.Abs(swipeDirection.y);

            bool horSwipe = swipeDirectionY > yTh;
            bool verSwipe = swipeDirectionX > xTh;

            if (verSwipe&&horSwipe) {
                bool orgVerSwipe = swipeDirectionX/xTh>=swipeDirectionY/yTh;
                if (orgVerSwipe) {
                    return swipeDirection.x >= 0 ? VRInput.SwipeDirection.RIGHT : VRInput.SwipeDirection.LEFT;
                }
                return swipeDirection.y >= 0 ? VRInput.SwipeDirection.DOWN : VRInput.SwipeDirection.UP;
            }
            if (verSwipe) {
                return swipeDirection.x >= 0 ? VRInput.SwipeDirection.RIGHT : VRInput.SwipeDirection.LEFT;
            }
            if (horSwipe) {
                return swipeDirection.y >= 0 ? VRInput.SwipeDirection.DOWN : VRInput.SwipeDirection.UP;
            }

            return VRInput.SwipeDirection.NONE;
        }

        #region 检测头控变化
        /// <summary>
        /// Sends OnControllerTransformChange when the controller has turned more than s_minRotation
        /// degrees in total within s_checkTransformTime, then starts counting again. The angle is
        /// summed frame by frame against m_lastRotation, and once the window time is exceeded
        /// without reaching the limit, the sum and timer are reset. Nothing is measured until the
        /// controller transform has been found.
        /// </summary>
        protected override void DetectControllerTransformChange() {
            if (_trsDPController == null) {
                var cameraView = GetCameraView();
                if (cameraView != null && cameraView.ControllerTf != null) {
                    _trsDPController = cameraView.ControllerTf;
                }
            }
            if (_trsDPController == null) {
                return;
            }
            var diver = Quaternion.Angle(m_lastRotation, _trsDPController.rotation);
            if (m_addTime <= s_checkTransformTime) {
                m_curChangeAngle += Mathf.Abs(diver);
                if (m_curChangeAngle > s_minRotation) {
                    VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnControllerTransformChange, null);
                    m_addTime = 0;
                    m_curChangeAngle = 0;
                }
            }
            else {
                m_addTime = 0;
                m_curChangeAngle = 0;
            }
            // Time is added after the check, so a frame that resets still starts the new window
            // with its own delta.
            m_addTime += Time.deltaTime;
            // Kept for the next frame's angle, also on frames that reset the window.
            m_lastRotation = _trsDPController.rotation;
        }
        #endregion

        #region 父类接口实现
        protected override VRInputType[] SupportedVRInputs {
            get {
                // Queried from the device once and reused on later calls.
                if (mSupportedVRInputs == null) {
                    mSupportedVRInputs = UniformVRInput.Inst.SupportedVRInputs();
                }
                return mSupportedVRInputs;
            }
        }
        // 控制器激活
        protected override void OnControllerConnected() {
            // Switches only when CheckVRInputTypeSupported accepts controller input; otherwise the
            // current input type is kept.
            if (CheckVRInputTypeSupported(VRInputType.Controller)) {
                SwitchVRInputType(VRInputType.Controller);
            }
        }

        // 控制器断开连接
        protected override void OnControllerDisconnected() {
            SwitchVRInputType(GetAlternativeVRInputType());
        }

        // 重置头位置、朝向
        public override void OnRecentered() {
            DordatorLog.LogDebug("UNITY", "## recentered long clicked ##");
            ScriptManager.GetInstance().CameraController.ResetHeadTracker();
        }

        protected override void Start()
        {
            base.Start();
            // Base start-up runs before the device input is initialised.
            UniformVRInput.Inst.Init();
        }
        #endregion

        #region 接口
        public override bool GetControllerConnected() {
            // Returns the state sampled in the last Update, not a fresh device query.
            return mCurrentControllerConnected;
        }

        /// <summary>
        /// The camera view picks the controller or the left eye camera by connection state; before
        /// the view exists this returns null.
        /// </summary>
        public override Transform GetRayEmitter() {
            var cameraView = GetCameraView();
            if (cameraView != null) {
                return cameraView.RayEmitterTf;
            }
            return null;
        }

        public override float GetLaserOffset() {
            return UniformVRInput.Inst.GetLaserOffset();
        }

        public override bool IsSupport3Dof()
        {
            return UniformVRInput.Inst.Is3Dof();
        }
        #endregion
    }
}
