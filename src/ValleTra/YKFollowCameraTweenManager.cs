/*
 * Keeps a follower transform's rotation lagging behind a target's, such as a panel that turns
 * after the head. YKFollowCameraTweenManager exposes a static instance, forwards start and end
 * requests, and on an "OnRecenteredDevices" message asks FollowTarget to snap the follower.
 * FollowTarget checks every LateUpdate while enabled: it starts turning once the angle reaches
 * checkAngle, eases toward the target until it is within sameAngleFactor, and pauses while a snap
 * waits one frame.
 */
using UnityEngine;
using System.Collections;

namespace ValleTra
{
    public class YKFollowCameraTweenManager : MonoBehaviour
    {
        public FollowTarget mFollowTarget;

        /// <summary>
        /// Holds the most recently initialised manager; both Awake and InitFollowCameraTweenManager
        /// overwrite it.
        /// </summary>
        private static YKFollowCameraTweenManager manager;
        public static YKFollowCameraTweenManager Ins { get { return manager; } }

        void Awake()
        {
            Init();
            VRServiceManager.GetMessageService().RegisterMessageReceiver("OnRecenteredDevices", OnRecenteredDevices);
        }

        private void Init()
        {
            manager = this;
        }

        private void OnRecenteredDevices(object param)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_FollowTarget, "RecenteredHeadPosition()");
            if (mFollowTarget != null)
                mFollowTarget.RightNowSameToTarget();
        }

        public void InitFollowCameraTweenManager()
        {
            Init();
        }

        //开始追随目标
        public void StartFollowTarget()
        {
            if (mFollowTarget != null)
                mFollowTarget.ResetToStartFollowTarget();
            DordatorLog.LogInfo(YKDebugLogPrefix.s_FollowTarget, "StartFollowTarget()");
        }

        //结束追随目标
        public void EndFollowTarget()
        {
            if (mFollowTarget != null)
                mFollowTarget.ShutDownFollowTarget();

            DordatorLog.LogInfo(YKDebugLogPrefix.s_FollowTarget, "EndFollowTarget()");
        }
    }

    public class FollowTarget : MonoBehaviour
    {
        public Transform target;
        public Transform follower;
        public Transform orginInitTrs;
        /// <summary>
        /// Refreshed from the target on each follow frame before the angle is compared.
        /// </summary>
        Quaternion targetRot;
        /// <summary>
        /// The lerp moves fixedDeltaTime × speed of the remaining rotation per frame, so 0.02 × 2.8
        /// closes about 5.6% each frame.
        /// </summary>
        public float speed = 2.8f;

        public bool followNow = false;//立刻追随目标物

        /// <summary>
        /// An angle in degrees, since Quaternion.Angle returns degrees; a 20° difference with the
        /// default 15 starts a catch-up.
        /// </summary>
        public float checkAngle = 15f;//发射射线 判断是否已经有物体的最大角度

        public float sameAngleFactor = 0.01f;//相同的比较系数

        private bool mEnableFollow = false;
        public bool EnableFollow { get { return mEnableFollow; } set { mEnableFollow = value; } }

        /// <summary>
        /// Set while a snap is pending; it stops DoFollow for that frame and stops a second snap
        /// coroutine from starting.
        /// </summary>
        private bool waitForReset = false;

        public void ResetToStartFollowTarget()
        {
            // Cancels a pending snap so it cannot override the start rotation.
            StopAllCoroutines();
            waitForReset = false;

            if (target != null && follower != null)
            {
                targetRot = target.rotation;
                EnableFollow = true;
                this.enabled = true;

                if (orginInitTrs != null)
                {
                    // Starting from the initial rotation with followNow set makes the follower
                    // ease from there to the target instead of waiting for the angle threshold.
                    follower.rotation = orginInitTrs.rotation;
                    followNow = true;
                }
            }
        }

        public void RightNowSameToTarget()
        {
            if (!waitForReset)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_FollowTarget, "RecenteredHeadPosition() RightNowSameToTarget()");
                waitForReset = true;
                StartCoroutine(_RightNowSameToTarget());
            }
        }

        private IEnumerator _RightNowSameToTarget()
        {
            // Waits one frame, so the snap uses the target rotation after the recenter has taken
            // effect.
            yield return 0;
            if (target != null && follower != null)
            {
                follower.rotation = target.rotation;
                waitForReset = false;
            }
        }

        Quaternion checkQuat = Quaternion.identity;
        public void ShutDownFollowTarget()
        {
            // Stopping coroutines drops any pending snap, and clearing the flag lets a later snap
            // start.
            StopAllCoroutines();
            EnableFollow = false;
            this.enabled = false;
            waitForReset = false;
        }

        /// <summary>
        /// Runs after every Update, so the target's rotation for this frame is already set when it
        /// is copied.
        /// </summary>
        void LateUpdate()
        {
            if (!EnableFollow) return;
            DoFollow();
        }

        private void DoFollow()
        {
            if (target != null && follower != null)
            {
                if (waitForReset)
                    return;

                targetRot = target.rotation;
                if (followNow)
                {
                    follower.rotation = Quaternion.Lerp(follower.rotation, targetRot, Time.fixedDeltaTime * speed);
                    float angleBetween = Quaternion.Angle(targetRot, follower.rotation);
                    // Catching up stops once within sameAngleFactor degrees, after which only the
                    // threshold check can restart it.
                    if (angleBetween <= sameAngleFactor)
                    {
                        followNow = false;
                    }
                }
                else
                {
                    CheckNeedFollow();
                }
            }
        }

        private void CheckNeedFollow()
        {
            checkQuat = follower.rotation;

            float angleBetween = Quaternion.Angle(targetRot, checkQuat);
            if (angleBetween >= checkAngle)//判断弧度
            {
                followNow = true;
            }
        }
    }
}
