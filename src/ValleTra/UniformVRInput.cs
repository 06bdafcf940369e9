/*
 * Answers the base input queries for one HVR controller, reached through the lazily cached
 * controller property. Button, touch and app-button queries return false while no controller is
 * available, and gestures are reported as unsupported. The recenter query only returns a public
 * flag that other code sets and clears.
 */
#region

using UnityEngine;
using HVRCORE;
#endregion

namespace ValleTra
{
    public class UniformVRInput : VRInputBase<UniformVRInput>
    {
        private IController mController;


        private IController controller 
        {
            get
            {
                // The controller at valid index 1 is used and cached. If fewer than two indices
                // are valid, null is returned and the input queries report nothing; once cached, a
                // later reconnect that swaps the handle is not seen.
                if (mController == null)
                {
                    var hand = HvrApi.GetControllerHandle();
                    var indices = hand.GetValidIndices();
                    if (indices == null || indices.Length < 2)
                        return null;
                    mController = hand.GetControllerByIndex(indices[1]);
                }
                return mController;
            }
        }
        private bool isControllerDataValid = false;
        private Vector2 touchPos;
        
        public bool ShouldResetHeadTracker = false;

        #region 实现父类接口

        public override bool IsConnected()
        {
            var c = controller;
            return c != null && c.IsAvailable();
        }

		public override bool TriggerButtonDown() {
			// The trigger and the touch button both count, so either one drives click and long
			// press.
			return controller != null && (controller.IsButtonDown(ButtonType.BUTTON_TRIGGER) || controller.IsButtonDown(ButtonType.BUTTON_TOUCH));
		}

		public override bool TriggerButtonPressing() {
			return controller != null && (controller.IsButtonPressed(ButtonType.BUTTON_TRIGGER) || controller.IsButtonPressed(ButtonType.BUTTON_TOUCH));
		}

		public override bool TriggerButtonUp() {
			return controller != null && (controller.IsButtonUp(ButtonType.BUTTON_TRIGGER) || controller.IsButtonUp(ButtonType.BUTTON_TOUCH));
		}

		public override bool GuestureSupport()
        {
            return false;
        }

        /// <summary>
        /// Thresholds for local swipe detection, in the units of TouchPos after its scaling by 4.
        /// </summary>
        public override float XThreadHold()
        {
            return 0.5f;
        }

        public override float YThreadHold()
        {
            return 0.3f;
        }

        public override bool TouchDown()
        {
            return controller != null && controller.IsTouchpadTouchDown();
        }

        public override bool IsTouching()
        {
            return controller != null && controller.IsTouchpadTouching();
        }

        public override bool TouchUp()
        {
            return controller != null && controller.IsTouchpadTouchUp();
        }

        public override Vector2 TouchPos()
		{
            // touchPos is reused as the output buffer, and the value is scaled by 4, so a raw
            // travel of 0.2 along x becomes 0.8 and passes the 0.5 threshold.
            controller.GetTouchpadTouchPos(ref touchPos);
            return touchPos * 4;
		}

		public override Vector2 TouchUpPos() {
            controller.GetTouchpadTouchPos(ref touchPos);
            return touchPos * 4;
        }

		public override bool TouchGestureDown() {
			return false;
		}

		public override bool TouchGestureUp() {
			return false;
		}

		public override bool TouchGestureLeft() {
			return false;
		}

		public override bool TouchGestureRight() {
			return false;
        }

        /// <summary>
        /// True from when ShouldResetHeadTracker is set until UniformVR.ResetHeadTracker clears it.
        /// </summary>
        public override bool ReCentered()
        {
            return ShouldResetHeadTracker;
        }
        public override bool AppButtonUp()
        {
            return controller != null && controller.IsButtonUp(ButtonType.BUTTON_APP);
        }

        #endregion
    }
}
