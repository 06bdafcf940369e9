/*
 * Generic singleton base for VR input, using the same self-referencing pattern as VRBase, so each
 * subclass T has one instance reachable through Inst. Every query has a neutral default: no
 * controller connected, no button, touch or gesture events, zero thresholds and zero positions. A
 * platform subclass therefore only overrides what its hardware reports. The defaults that are not
 * neutral are 3DoF input, a controller-only list of supported inputs and a laser offset of 0.051.
 */
using UnityEngine;

namespace ValleTra
{
    /// <summary>
    /// VR输入基类
    /// </summary>
    public class VRInputBase<T> where T : VRInputBase<T>, new()
    {
        /// <summary>
        /// Null until SupportedVRInputs runs; each call then replaces it with a new array.
        /// </summary>
        protected VRInputType[] mSupportedVRInputs;
        /// <summary>
        /// One instance per closed generic type, created when that type is initialised; new T()
        /// needs the subclass's public parameterless constructor.
        /// </summary>
        private static readonly T instance = new T();
        public static T Inst
        {
            get
            {
                return instance;
            }
        }
        #region Controller

        virtual public bool IsConnected()
        {
            return false;
        }

        virtual public bool TriggerButtonDown()
        {
            return false;
        }

        virtual public bool TriggerButtonPressing()
        {
            return false;
        }

        virtual public bool TriggerButtonUp()
        {
            return false;
        }



        virtual public bool AppButtonUp()
        {
            return false;
        }
        #endregion

        #region TouchSlider

        virtual public bool GuestureSupport()
        {
            return false;
        }

        /// <summary>
        /// A threshold of 0 by default, so any gesture logic relying on it gets no dead zone unless
        /// a subclass overrides it.
        /// </summary>
        virtual public float XThreadHold()
        {
            return 0;
        }

        virtual public float YThreadHold()
        {
            return 0;
        }

        virtual public bool TouchDown()
        {
            return false;
        }
        virtual public bool IsTouching()
        {
            return false;
        }

        virtual public bool TouchUp()
        {
            return false;
        }

        /// <summary>
        /// Both touch positions default to (0,0), which callers cannot tell apart from a real touch
        /// at the pad centre.
        /// </summary>
        virtual public Vector2 TouchPos()
        {
            return new Vector2(0, 0);
        }

        virtual public Vector2 TouchUpPos()
        {
            return new Vector2(0, 0);
        }

        virtual public bool TouchGestureDown()
        {
            return false;
        }

        virtual public bool TouchGestureUp()
        {
            return false;
        }

        virtual public bool TouchGestureLeft()
        {
            return false;
        }

        virtual public bool TouchGestureRight()
        {
            return false;
        }
        #endregion
        /// <summary>
        /// Re centers the headset
        /// 重置头显

        /// </summary>
        /// <returns><c>true</c> if the headset has been recentered, <c>false</c> otherwise.</returns>
        virtual public bool ReCentered()
        {
            // Returning false means no recentering took place.
            return false;
        }
        /// <summary>
        /// 获取雷射光偏移量
        /// </summary>
        /// <returns></returns>
        virtual public float GetLaserOffset()
        {
            // Default forward offset applied to the laser start point when a platform does not
            // provide its own.
            return 0.051f;
        }

        public virtual VRInputType[] SupportedVRInputs()
        {
            // A new array is built on every call, so a caller that edits the returned array does
            // not change later results.
            mSupportedVRInputs = new VRInputType[] { VRInputType.Controller };
            return mSupportedVRInputs;
        }

        virtual public void Init()
        { }

        /// <summary>
        /// 是否3Dof输入，，，
        /// 输入系统分为两个，一个是vr输入，一个点击输入，vr输入中有切换头手柄等操作来调整输入，
        /// </summary>
        /// <returns></returns>
        virtual public bool Is3Dof()
        {
            // Defaults to true, so inputs are treated as 3DoF unless a subclass says otherwise.
            return true;
        }
    }
}
