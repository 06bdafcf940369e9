/*
 * Drives a gaze activation bar. Enter shows the bar image and scales the centre point, then waits
 * mBeforeActivedTime seconds. After the wait it fires the registered callback, but only when the
 * eye raycaster's input is enabled, and starts a repeating pulse. mStatus steps from None to Enter
 * to Active to Animate. The coroutines check it, so a Leave during the wait cancels activation.
 * Awake registers the instance with ScriptManager and takes the image and transforms from the
 * camera view, so that view must exist before this Awake runs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ValleTra;

namespace VRStandardAssets.Utils
{
    // This script is for loading bars which show how long the user
    // has before selection takes place.
    // Attach this script, along with the PointerReticle script, to the reticle UI element.
    public class ActiveRadial : MonoBehaviour
    {
        private Action mActiveCallback;

        private Image mImage;
        public GameObject mEnterObj;
        private ValleTra.AbstractCameraView mCameraView;

        // Reference to the RectTransform component.
        private RectTransform mActiveImgRectTrans;
        private RectTransform mCenterPointReactTrans;

        /// <summary>
        /// None means idle, Enter means waiting, Active means the callback phase, and Animate means
        /// pulsing. Enter and Leave are the only public entry points that change it.
        /// </summary>
        private ActiveStatus mStatus;

        // The speed at which the animation will complete.
        private float mAnimatorDuration = 0.5f;              
        // The duration the user will have before the enter takes place.
        private const float mBeforeActivedTime = 0.5f;

        /// <summary>
        /// Set in OnDestroy so that a late Leave or Enter does not stop coroutines or scale a
        /// transform that is being torn down.
        /// </summary>
        private bool mIsDestroy;

        private void Awake()
        {
            mIsDestroy = false;
            ScriptManager.GetInstance().CameraActiveRadial = this;
            mCameraView = ScriptManager.GetInstance().CameraController.CameraView;
            mImage = mCameraView.UiActtiveBar.GetComponent<Image>();
            mActiveImgRectTrans = mImage.GetComponent<RectTransform>();
            mCenterPointReactTrans = mCameraView.UiCenterPoint.GetComponent<RectTransform>();
        }

        private void Start()
        {
            mStatus = ActiveStatus.None;
            Hide();
        }

        public void Hide()
        {
            // Unity's bool check makes this false for a destroyed component, so it is harmless to
            // call during teardown.
            if (!!this && !!mImage)
            {
                mImage.enabled = false;
            }
        }

        public void Show()
        {
            if (!!this && !!mImage)
            {
                mImage.enabled = true;
            }
        }

        public void SetTransparent(bool isTransparent)
        {
            if (!!this && !!mImage)
            {
                Color image = mImage.color;
                // Keeps the RGB and toggles the alpha between 0 and 0.698.
                mImage.color = new Color(image.r, image.g, image.b, isTransparent ? 0 : 0.698f);
            }
        }

        public void SetActiveEvent(Action activeCallback)
        {
            mActiveCallback = activeCallback;
        }

        /// <summary>
        /// The argument is ignored, and whatever callback is registered gets cleared.
        /// </summary>
        public void RemoveActiveEvent(Action avtiveCallback)
        {
            mActiveCallback = null;
        }

        public void Enter(GameObject EnterObj)
        {
            mEnterObj = EnterObj;
            Show();
            mStatus = ActiveStatus.Enter;
            if (mCenterPointReactTrans)
                mCenterPointReactTrans.localScale = ReticleConfig.ScaleWhenEnter;

            // Stops any running wait or pulse first, so repeated Enter calls restart the timer
            // instead of running two waits. Starting the coroutines by name is what lets
            // StopCoroutine stop them by name.
            StopAnimator();         
            StartCoroutine("OnEnter");
    
        }

        public void Leave()
        {
            mEnterObj = null;
            mStatus = ActiveStatus.None;
            if (mCenterPointReactTrans)
                mCenterPointReactTrans.localScale = Vector3.one;
            StopAnimator();
            Hide();    
        }

        private IEnumerator OnEnter()
        {
            yield return new WaitForSeconds(mBeforeActivedTime);
            // Leave resets the status to None, so a gaze that left during the wait never
            // activates.
            if (mStatus != ActiveStatus.Enter)
            {
                yield break;
            }

            mStatus = ActiveStatus.Active;
            // When input is disabled the callback is skipped, but the pulse still starts.
            if (mActiveCallback != null && ScriptManager.GetInstance().MainCameraVrEyeRaycaster.EnableInput)
            {
                mActiveCallback();
            }
            StartCoroutine("PlayAnimator");
        }

        private IEnumerator PlayAnimator()
        {
            if (mStatus != ActiveStatus.Active)
            {
                yield break;
            }
            mActiveImgRectTrans.localScale = ReticleConfig.ScaleWhenEnter;
            mStatus = ActiveStatus.Animate;
            // Repeats grow-and-shrink cycles until the status changes or StopAnimator stops the
            // coroutine.
            for (; mStatus == ActiveStatus.Animate; )
            {
                float timer = 0f;
                while (timer < mAnimatorDuration)
                {
                    // Grows from ScaleWhenEnter to twice its value. Example with x=1 and a
                    // duration of 0.5: at timer 0.25 the offset is 0.5, so the scale is 1.5. Only
                    // the x component is used for all three axes.
                    float scale = (timer / mAnimatorDuration) * ReticleConfig.ScaleWhenEnter.x;
                    mActiveImgRectTrans.localScale = new Vector3(scale, scale, scale) + ReticleConfig.ScaleWhenEnter;
                    timer += Time.deltaTime;

                    yield return null;
                }
                // Snaps to the exact peak so frame timing does not leave the bar short of 2x, then
                // waits one frame.
                mActiveImgRectTrans.localScale = ReticleConfig.ScaleWhenEnter * 2;
                yield return null;

                timer = 0f;
                Vector3 maxScale = mActiveImgRectTrans.localScale;
                while (timer < mAnimatorDuration)
                {
                    float scale = (timer / mAnimatorDuration) * ReticleConfig.ScaleWhenEnter.x;
                    // Shrinks from the peak back down to ScaleWhenEnter over the same duration.
                    mActiveImgRectTrans.localScale = maxScale - new Vector3(scale, scale, scale);
                    timer += Time.deltaTime;
                    yield return null;
                }
                mActiveImgRectTrans.localScale = ReticleConfig.ScaleWhenEnter;
                yield return null;
            }
        }

        private void StopAnimator()
        {
            if (mIsDestroy)
                return;
            StopCoroutine("OnEnter");
            StopCoroutine("PlayAnimator");
            // The resting bar scale is ScaleWhenEnter, not Vector3.one.
            mActiveImgRectTrans.localScale = ReticleConfig.ScaleWhenEnter;
        }

        private void OnDestroy()
        {
            mIsDestroy = true;
        }
    }
}
