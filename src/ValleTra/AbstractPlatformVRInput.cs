/*
 * Base for platform input handlers. It forwards trigger, swipe, touch-pad and unlock events to the
 * main camera's VRInput through ScriptManager, and its public callback methods forward only while
 * the component is enabled. It also tracks which input type is active. Setting that type also
 * switches reticle (head) interaction in the shared PlatformManager, and SwitchVRInputType checks
 * the type against the platform's supported list and broadcasts the change and the controller
 * model's visibility. Connecting or disconnecting a controller switches the type and shows a
 * toast.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using ValleTra.YKUI;

namespace ValleTra
{
    public abstract class AbstractPlatformVRInput : MonoBehaviour
    {
        protected VRInputType[] mSupportedVRInputs;
        protected VRInputType mCurrentVRInputType;

        /// <summary>
        /// Every assignment also writes the shared head-control flag: true only for ReticleIntact,
        /// false for every other type, None included.
        /// </summary>
        protected VRInputType CurrentVRInputType
        {
            get
            {
                return mCurrentVRInputType;
            }
            set
            {
                mCurrentVRInputType = value;

                if (value == VRInputType.ReticleIntact)
                {
                    EnableReticleInteract = true;
                }
                else
                {
                    EnableReticleInteract = false;
                }
            }
        }

        public bool IsControllerVrInputType
        {
            get
            {
                return (mCurrentVRInputType == VRInputType.Controller);
            }
        }

        /// <summary>
        /// By default only ReticleIntact is supported. With one entry, GetAlternativeVRInputType
        /// returns None. Subclasses override this to list more types.
        /// </summary>
        protected virtual VRInputType[] SupportedVRInputs
        {
            get
            {
                //this platform only support reticle intact as default
                mSupportedVRInputs = new VRInputType[1] {VRInputType.ReticleIntact};
                return mSupportedVRInputs;
            }
        }

		protected float s_checkTransformTime = 2.5f;

        /// <summary>
        /// Backed by PlatformManager's static flag, so every input instance and any other reader
        /// share one value.
        /// </summary>
        public bool EnableReticleInteract
        {
            get
            {
                return PlatformManager.EnableHeadControl;
            }
            set
            {
				PlatformManager.EnableHeadControl = value;
            }
        }

        protected abstract void Update();

        protected virtual void Awake()
        {
            //nothing to do
        }

        protected virtual void OnDestroy()
        {
            //nothing to do
        }

        protected virtual void Start()
        {
            // Turns head control off without touching mCurrentVRInputType, so the flag and the
            // stored type can disagree until the next assignment.
            EnableReticleInteract = false;
        }

        protected virtual void TrigClick()
        {
            ScriptManager.GetInstance().MainCameraVrInput.TrigClick();
        }
        protected virtual void TrigLongClickStart()
        {
            ScriptManager.GetInstance().MainCameraVrInput.TrigLongClickStart();
        }
        protected virtual void TrigLongClickEnd()
        {
            ScriptManager.GetInstance().MainCameraVrInput.TrigLongClickEnd();
        }

        protected virtual void TrigDown()
        {
            ScriptManager.GetInstance().MainCameraVrInput.TrigDown();
        }
        protected virtual void TrigUp()
        {
            ScriptManager.GetInstance().MainCameraVrInput.TrigUp();
        }
        protected virtual void TrigDoubleClick()
        {
            ScriptManager.GetInstance().MainCameraVrInput.TrigDoubleClick();
        }
        protected virtual void TrigCancel()
        {
            ScriptManager.GetInstance().MainCameraVrInput.TrigCancel();
        }
        protected virtual void TrigSwipe(VRInput.SwipeDirection direction)
        {
			ScriptManager.GetInstance().MainCameraVrInput.TrigSwipe(direction);
        }
		protected virtual void TrigJoyContineSwipe(VRInput.SwipeDirection direction)
		{
			ScriptManager.GetInstance().MainCameraVrInput.TrigJoyStickContinue(direction);
		}
        protected virtual void TrigTouchPadMove(VRInput.MovePhase mp, Vector2 delta)
        {
            ScriptManager.GetInstance().MainCameraVrInput.TrigTouchPadMove(mp, delta);
        }

        protected virtual void TrigUnLock()
        {
            ScriptManager.GetInstance().MainCameraVrInput.TrigUnLock();
        }

        /// <summary>
        /// The CB methods are the public entry points. A disabled component ignores the event
        /// instead of forwarding it.
        /// </summary>
        public virtual void CBTriggerClick()
        {
            if (enabled)
            {
                TrigClick();
            }
        }

        public virtual void CBTriggerCancel()
        {
            if (enabled)
            {
                TrigCancel();
            }
        }

        public virtual void CBTriggerSwipe(VRInput.SwipeDirection direction)
        {
            if (enabled)
            {
                TrigSwipe(direction);
            }
        }

        public virtual void CBJoyContineSwipe(VRInput.SwipeDirection direction)
        {
            if (enabled)
            {
                TrigJoyContineSwipe(direction);
            }
        }

        #region Alternative VR Input Type

        protected virtual void LOG(string log)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.VRPlatformInput, string.Format("{0} -> {1}", GetType().Name, log));
        }

        int m_AlterCounter = 0;
        /// <summary>
        /// If the type is unsupported, the current type becomes None, which also turns off head
        /// control. The controller model visibility is still broadcast, but OnVRInputTypeChanged is
        /// not sent. If the type is already current, nothing is broadcast at all.
        /// </summary>
        protected void SwitchVRInputType(VRInputType inputType)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.VRPlatformInput, "=============== SwitchToNextInteractionType ==========");
            DordatorLog.LogInfo(YKDebugLogPrefix.VRPlatformInput, string.Format("VRInputType to switch is: {0}", inputType.ToString()));
            
            if (!CheckVRInputTypeSupported(inputType))
            {
                CurrentVRInputType = VRInputType.None;

                DordatorLog.LogInfo(YKDebugLogPrefix.VRPlatformInput, string.Format("in SwitchToNextInteractionType(): {0} is not supported for this platform", inputType));

                OnPadControllerModelShowChanged(inputType == VRInputType.Controller);

                return;
            }

            if (CurrentVRInputType == inputType)
            {
                return;
            }

            CurrentVRInputType = inputType;
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnVRInputTypeChanged, inputType);

            OnPadControllerModelShowChanged(inputType == VRInputType.Controller);
        }

        protected bool CheckVRInputTypeSupported(VRInputType inputType)
        {
            foreach (var input in SupportedVRInputs)
            {
                if (input == inputType)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Walks the whole list once, starting from the offset in m_AlterCounter, and keeps the
        /// last entry that differs from the current type. Example: with [ReticleIntact,
        /// Controller], current Controller and a counter of 0, it returns ReticleIntact and sets
        /// the counter to 1.
        /// </summary>
        protected VRInputType GetAlternativeVRInputType()
        {
            if (SupportedVRInputs.Length == 1)
            {
                return VRInputType.None;
            }

            var count = SupportedVRInputs.Length;
            VRInputType result = VRInputType.None;
            var testCount = SupportedVRInputs.Length;
            for (int i = 0, index = m_AlterCounter; i < testCount; ++i, ++index)
            {
                var testVrInput = SupportedVRInputs[index % count];
                if (CurrentVRInputType != testVrInput)
                {
                    result = testVrInput;
                    m_AlterCounter = i + 1;
                }
            }

            return result;
        }

        protected virtual void OnControllerConnected()
        {
            // Switches only if controllers are supported, but the toast is shown either way.
            if (CheckVRInputTypeSupported(VRInputType.Controller))
            {
                SwitchVRInputType(VRInputType.Controller);
            }
			new Toast(YKPageType.None).Show("手柄已连接", false, ToastStyleEnum.Normal);
        }

        protected virtual void OnControllerDisconnected()
        {
            // With a single supported type, this passes None. None fails the support check unless
            // it is listed, so the current type becomes None and the model is hidden.
            SwitchVRInputType(GetAlternativeVRInputType());
			new Toast(YKPageType.None).Show("手柄已断开", false, ToastStyleEnum.Normal);
        }

        #endregion


        public virtual bool GetControllerConnected()
        {
            return false;
        }

        public virtual void OnRecentered()
        {
        }

        /// <summary>
        /// Listeners of PadControllerModelShowStatusChanged receive this flag as the message
        /// payload.
        /// </summary>
        protected void OnPadControllerModelShowChanged(bool show)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.VRPlatformInput, "ShowControllerModelAndRays() show=" + show);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.PadControllerModelShowStatusChanged, show);
        }

        //should be override if need
        public virtual Transform GetRayEmitter()
        {
			return ScriptManager.GetInstance().CameraController.CameraView.MainCameraTf;
        }
            
        public virtual float GetLaserOffset()
        {
            return 0.0f;
        }

        /// <summary>
        /// This rotation state and s_minRotation (18 by default) are for subclasses that override
        /// DetectControllerTransformChange; the base method is empty.
        /// </summary>
        protected Quaternion m_lastRotation = Quaternion.identity;
        protected virtual float s_minRotation
        {
            get
            {
                return 18.0f;
            }
        }

        protected float m_curChangeAngle;
        protected float m_addTime;

        protected virtual void DetectControllerTransformChange()
        {
        }

		public virtual bool IsSupport3Dof(){
			return true;
		}
    }
}
