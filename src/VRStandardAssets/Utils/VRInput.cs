using System;
using System.Collections.Generic;
using UnityEngine;

namespace VRStandardAssets.Utils
{
    // This class handles input detection. It clumps all inputs
    // into easily usable events that can be subscribed to with delegates.
    public class VRInput : MonoBehaviour
    {   public enum MovePhase
        {
            NONE      = 0,
            MOVESTART,
            MOVEING,
            MOVEEND,
        }
        public enum SwipeDirection
        {
            NONE,
            UP,
            DOWN,
            LEFT,
            RIGHT
        }
        private float m_DoubleClickTime = 0.6f;                  // How long to wait to detect a double click.
        private float m_SwipeWidth = 0.3f;                       // How long the swipe must be to be detected.
        /// <summary>
        /// A release must come less than this many seconds after the press to count as a swipe;
        /// slower drags end as a click instead.
        /// </summary>
        private float m_swipeMaxTime = 0.5f;
        public event Action<MovePhase,Vector2> OnMove;

        public event Action<SwipeDirection> OnSwipe;
        public event Action<SwipeDirection> OnJoyStickContinue;
        public event Action OnClick;                       // Called when this object is clicked.
        public event Action OnLongClickStart;               // Called when this object is loog clicked start.
        public event Action OnLongClickEnd;

public event Action OnDown;
	    public event Action OnUp;

        public event Action OnDoubleClick;                 // Called when this object is double clicked.
        public event Action OnCancel;                      // Called when this object is cancel.
        public event Action OnJoystickCancel;              // Called when this object is joystick cancel.
        public event Action OnUnLock;                      // Called when this object is unlock.
        public event Action OnDownRaw;                      
        public event Action OnUpRaw;                        

        public bool ViewLocked
        {
            get
            {
                return mViewLocked;
            }

            set
            {
                mViewLocked = value;
            }
        }
        public float DoubleClickTime
        {
            get
            {
                return m_DoubleClickTime;
            }
        }

        /// <summary>
        /// Fixed size used to normalise touchpad distances, so the swipe threshold is a fraction of
        /// 400 units rather than of the real screen.
        /// </summary>
        public static Vector2 getScreenSize()
        {
            return new Vector2(400, 400);
        }

        private void Awake()
        {
            // Registers this instance with the script manager; if several instances exist, the
            // last one to wake is the one kept.
            ValleTra.ScriptManager.GetInstance().MainCameraVrInput = this;
        }

        private void Start()
        {
            Vector2 screenSize = getScreenSize();
            m_ScreenWidth = (int)screenSize.x;
            m_ScreenHeight = (int)screenSize.y;
            // Created here, so SubscribeCancelClick and UnsubscribeCancelClick must not be called
            // before this component's Start.
            mCancelClickActionList = new List<Action>();
        }

        public bool EnableInput
        {
            get
            {
                return mEnableInput;
            }
            set
            {
                // Keep the previous value so Update can tell the frame in which input was switched
                // back on.
                mOldEnableInput = mEnableInput;
                mEnableInput = value;
            }
        }

        // Update is called once per frame
        private void Update()
        {
            // 特定设备上面禁止使用返回按键
            if (ValleTra.PlatformManager.GetVRPlatformProperty().ContainFeatureChange(ValleTra.BaseVPlatformProperty.MinorFeatureChange.ForbitResetButton))
            {
                return;
            }

            // The first Update after input turns back on only syncs the flag and processes
            // nothing, cancel included.
            if (mEnableInput && !mOldEnableInput)
            {
                mOldEnableInput = mEnableInput;
                return;
            }

            // 取消必须要处理，否则容易循环开关plane导致无法使用
            if (ValleTra.ScriptManager.GetInstance().CameraController.CheckInputCancel())
            {
                CheckCancelInput();
            }

            if (mEnableInput)
            {
                CheckOtherInput();
            }
        }

        /// <summary>
        /// Empty here; subclasses override it to handle cancel.
        /// </summary>
        protected virtual void CheckCancelInput()
        {
        }

        private void CheckOtherInput()
        {
            // Store the current swipe direction
            SwipeDirection swipeDirection = SwipeDirection.NONE;
            // Both start as NONE every frame, so the phase passed to OnMove depends only on this
            // frame's press and release.
            MovePhase mp = MovePhase.NONE;
            // If the screen has been clicked / touched...
            if (Input.GetButtonDown("Fire1"))
            {
                if (OnMove != null)
                {
                    if (mp == MovePhase.MOVESTART && m_MouseDownPosition.x != Input.mousePosition.x && m_MouseDownPosition.y != Input.mousePosition.y)
                    {
                        mp = MovePhase.MOVEING;
                        OnMove(mp, m_MouseDownPosition);
                    }
                }
                //Store the position of this input
                m_MouseDownPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

                //Store the time of this input.
                m_LastMouseDownTime = Time.time;
                if (OnDown != null)
                {
                    OnDown();
                }
                if (OnDownRaw != null) 
                {
                    OnDownRaw();
                }
                // On a press, OnDown and OnDownRaw fire before OnMove(MOVESTART) with the press
                // position.
                if (OnMove != null && mp == MovePhase.NONE)
                {
                    mp = MovePhase.MOVESTART;
                    OnMove(mp, m_MouseDownPosition);
                }
            }

            // If the screen is no longer being touched / clicked...
            if (Input.GetButtonUp("Fire1"))
            {
                // Store the position of the input release.
                m_MouseUpPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

                // Detect the swipe direction.
                swipeDirection = DetectSwipe();
                if (OnUpRaw != null) 
                {
                    OnUpRaw();
                }
                if (OnMove != null)
                {
                    mp = MovePhase.MOVEEND;
                    OnMove(mp, m_MouseUpPosition);
                }
            }

            // ...if not detect in game swipe input
            if (swipeDirection == SwipeDirection.NONE)
            {
                swipeDirection = DetectKeyboardEmulatedSwipe();
            }

            // A release that ends as a swipe still reports the button going up.
            if (Input.GetButtonUp("Fire1") && swipeDirection != SwipeDirection.NONE && OnUp != null)
            {
                OnUp();
            }

            // If a swipe has occured, fire the relevent event.
            if (OnSwipe != null && swipeDirection != SwipeDirection.NONE)
            {
                // Gear VR returns after raising its own remapped direction, so OnSwipe is not
                // raised twice.
                if (OnSwipeInGear(swipeDirection))
                {
                    return;
                }

                if (OnSwipeGoolgeVR(swipeDirection))
                {
                    return;
                }

                OnSwipe(swipeDirection);
            }

            // ... if click and not a swip, it's a click
            if (Input.GetButtonUp("Fire1") && swipeDirection == SwipeDirection.NONE)
            {
                mp = MovePhase.MOVEEND;
                if (OnUp != null)
                {
                    OnUp();
                }
                if (OnClick != null)
                {
                    OnClick();
                }
            }
        }

        /// <summary>
        /// Ohter swipe for player platform
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        private bool OnSwipeInGear(SwipeDirection direction)
        {
            if (ValleTra.PlatformManager.CheckIfGearVR())
            {
                ValleTra.DordatorLog.LogInfo("UNITY", "VrInput -- OnSwipeInGear  >>>>> up/down ");
                if (direction == SwipeDirection.UP)
                {
                    OnSwipe(SwipeDirection.DOWN);
                }
                else if (direction == SwipeDirection.DOWN)
                {
                    OnSwipe(SwipeDirection.UP);
                }
                else
                {
                    OnSwipe(direction);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false, so the direction falls through to OnSwipe unchanged.
        /// </summary>
        private bool OnSwipeGoolgeVR(SwipeDirection direction)
        {
            return false;
        }

        private SwipeDirection DetectSwipe()
        {
            // Create a vector from the recorded start and stop positions.
            Vector2 swipeData = m_MouseUpPosition - m_MouseDownPosition;

            // Duration of swipe. Used to determine if it was a flick or a swipe.
            float swipeTime = Time.time - m_LastMouseDownTime;

            // Dividing by screen size removes resolution dependency.
            swipeData.x = swipeData.x / m_ScreenWidth;
            swipeData.y = swipeData.y / m_ScreenHeight;

            // Detect if the value is greater than the minimum distance.
            bool verticalMove = Mathf.Abs(swipeData.y) > m_SwipeWidth;
            // The threshold is strict: 120 units of travel is 120/400 = 0.3, which is not a swipe.
            bool holiMove = Mathf.Abs(swipeData.x) > m_SwipeWidth;

            // Detect if the swipe is fast enough to be a swipe rather than a drag.
            bool swipeSpeedMin = Mathf.Abs(swipeTime) < m_swipeMaxTime;

            // If this is an up swipe return SwipeDirection.UP.
            if (swipeData.y > 0 && verticalMove && swipeSpeedMin)
            {
                return SwipeDirection.UP;
            }
            // If this is a down swipe return SwipeDirection.DOWN.
            else if (swipeData.y < 0 && verticalMove && swipeSpeedMin)
            {
                return SwipeDirection.DOWN;
            }
            // If this is a right swipe return SwipeDirection.RIGHT.
            else if (swipeData.x > 0 && holiMove && swipeSpeedMin)
            {
                return SwipeDirection.RIGHT;
            }
            // If this is a left swipe return SwipeDirection.LEFT.
            else if (swipeData.x < 0 && holiMove && swipeSpeedMin)
            {
                return SwipeDirection.LEFT;
            }
            return SwipeDirection.NONE;
        }

        private SwipeDirection DetectKeyboardEmulatedSwipe()
        {
            // Get the value from the input.
            float xValue = Input.GetAxis("Horizontal");
            float yValue = Input.GetAxis("Vertical");

            // Check if the previous value was a button up.
            bool oldHoriButtonUp = Mathf.Abs(m_LastHorizontalValue) < float.Epsilon;
            bool oldVeticalButtonUp = Mathf.Abs(m_LastVerticalValue) < float.Epsilon;

            // Store the value.
            m_LastHorizontalValue = xValue;
            m_LastVerticalValue = yValue;

            // If this is an up swipe return SwipeDirection.UP.
            if (yValue > 0 && oldVeticalButtonUp)
            {
                return SwipeDirection.UP;
            }
            // If this is a down swipe return SwipeDirection.DOWN.
            else if (yValue < 0 && oldVeticalButtonUp)
            {
                return SwipeDirection.DOWN;
            }
            // If this is a right swipe return SwipeDirection.RIGHT.
            else if (xValue > 0 && oldHoriButtonUp)
            {
                return SwipeDirection.RIGHT;
            }
            // If this is a left swipe return SwipeDirection.LEFT.
            else if (xValue < 0 && oldHoriButtonUp)
            {
                return SwipeDirection.LEFT;
            }
            return SwipeDirection.NONE;
        }

        /// <summary>
        /// Only these events are cleared; the others keep their subscribers.
        /// </summary>
        private void OnDestroy()
        {
            OnSwipe = null;
            OnClick = null;
            OnJoyStickContinue = null;
            OnDoubleClick = null;

            OnDown = null;
            OnUp = null;
        }

        /// <summary>
        /// 订阅取消点击事件
        /// </summary>
        /// <param name="cancelClick"></param>
        public void SubscribeCancelClick(Action cancelClick)
        {
            // The list keeps the same handler from being added to OnUnLock twice. Only handlers
            // added here can be removed by UnsubscribeCancelClick.
            if (!mCancelClickActionList.Contains(cancelClick))
            {
                mCancelClickActionList.Add(cancelClick);
                this.OnUnLock += cancelClick;
                Debug.LogError("################SubscribeCancelClick " + (this.OnUnLock == null));

            }
        }
        /// <summary>
        /// 取消订阅取消点击事件
        /// </summary>
        /// <param name="cancelClick"></param>
        public void UnsubscribeCancelClick(Action cancelClick)
        {
            if (!mCancelClickActionList.Contains(cancelClick))
            {
                return;
            }
            mCancelClickActionList.Remove(cancelClick);
            this.OnUnLock -= cancelClick;
        }
        /// <summary>
        /// 操控者点击事件
        /// </summary>
        public void TrigClick()
        {
            if (OnClick != null)
            {
                OnClick();
            }
        }
        /// <summary>
        /// 操控者长按开始
        /// </summary>
        public void TrigLongClickStart()
        {
            if (OnLongClickStart != null)
            {
                OnLongClickStart();
            }
        }
        /// <summary>
        /// 操控者长按终止
        /// </summary>
        public void TrigLongClickEnd()
        {
            if (OnLongClickEnd != null)
            {
                OnLongClickEnd();
            }
        }
        /// <summary>
        /// 操控者滑动
        /// </summary>
        /// <param name="direction"></param>
        public void TrigSwipe(SwipeDirection direction)
        {
            // NONE is ignored, and unlike polled swipes no Gear VR up/down swap is applied.
            if (OnSwipe != null && direction != SwipeDirection.NONE)
            {
                OnSwipe(direction);
            }
        }
        /// <summary>
        /// 操控者摇杆滑动
        /// </summary>
        /// <param name="direction"></param>
        public void TrigJoyStickContinue(SwipeDirection direction)
        {
            if (OnJoyStickContinue != null && direction != SwipeDirection.NONE)
            {
                OnJoyStickContinue(direction);
            }
        }
        /// <summary>
        /// 操控者移动触摸板
        /// </summary>
        /// <param name="mp"></param>
        /// <param name="delta"></param>
        public void TrigTouchPadMove(MovePhase mp, Vector2 delta)
        {
            if (OnMove != null)
            {
                OnMove(mp, delta);
            }
        }
        /// <summary>
        /// 手势按下
        /// </summary>
        public void TrigDown()
        {
            if (OnDown != null)
            {
                OnDown();
            }
        }
        /// <summary>
        /// 操控者手势放开
        /// </summary>
        public void TrigUp()
        {
            if (OnUp != null)
            {
                OnUp();
            }
        }
        /// <summary>
        /// 操控者双击
        /// </summary>
        public void TrigDoubleClick()
        {
            if (OnDoubleClick != null)
            {
                OnDoubleClick();
            }
        }
        /// <summary>
        /// 操控者取消
        /// </summary>
        public void TrigCancel()
        {
            // Raises OnJoystickCancel; OnCancel is not raised here.
            if (OnJoystickCancel != null)
            {
                OnJoystickCancel();
            }
        }
        /// <summary>
        /// 解除视角锁定
        /// </summary>
        public void TrigUnLock()
        {
            if (OnUnLock != null)
            {
                OnUnLock();
            }
        }

        private float m_LastHorizontalValue;
        private float m_LastVerticalValue;
        private float m_LastMouseDownTime;
        private Vector2 m_MouseDownPosition;
        private Vector2 m_MouseUpPosition;
        private int m_ScreenWidth;
        private int m_ScreenHeight;

        private bool mViewLocked = false;       // 是否锁定视角
        List<Action> mCancelClickActionList;
        private bool mEnableInput = true;
        private bool mOldEnableInput = true;
    }
}
