/*
 * Drives the gaze-selection radial on the camera's reticle. Enter grows the active circle to full
 * scale, waits out the rest of half a second, then fills the selection image over a per-target
 * duration; when the fill completes it fires OnSelectEvent and the stored callback. Leave shrinks
 * the circle back to zero and resets the reticle. Every transition first calls StopAnimator, which
 * stops all coroutines on this component, so only the newest animation runs. mStatus and mOverObj
 * are shared between the public calls and the coroutines, which check them to drop work that a
 * later call has superseded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using VRStandardAssets.Menu;
using ValleTra;

namespace VRStandardAssets.Utils
{
    public class SelectionRadial : MonoBehaviour
    {
        /// <summary>
        /// Raised with the selected object just before the per-instance callback, and only when
        /// that callback is set and raycaster input is enabled.
        /// </summary>
        public static System.Action<GameObject> OnSelectEvent = null;

        public const float DefaultSelectionAnimTime = 1f;
        public const float SpecialSelectionAnimTime = 1.5f;

        /// <summary>
        /// Fill time in seconds for the ticker; Enter overwrites it only while reticle interaction
        /// is enabled.
        /// </summary>
        private float mVerifyingDuration = 2f;

        private System.Action mSelectedCallback;
        private AbstractCameraView mCameraView;

        [SerializeField] private bool mHideOnStart = true;                        // Whether or not the radial should be hidden on startup.

        private const float mTimeBeforeTickerStart = 0.5f;
        private const float mScaleDuration = 0.3f;
        private Image mSelectionImg;
        private Transform mActiveCircleTrans;

        private SelectStatus mStatus;

        public GameObject mOverObj;

        /// <summary>
        /// Caches parts of the camera view from ScriptManager, so that controller and its view have
        /// to exist before this component wakes.
        /// </summary>
        private void Awake ()
		{
			mCameraView = ScriptManager.GetInstance().CameraController.CameraView;
			mSelectionImg = mCameraView.UiSelectionBar.GetComponent<Image> ();
			mActiveCircleTrans = mCameraView.UIActiveReticleTf;
		}
        
        /// <summary>
        /// Starts idle with an empty fill and a zero-scale circle, so the first Enter grows the
        /// circle from nothing.
        /// </summary>
        private void Start ()
        {
            mSelectionImg.fillAmount = 0f;
			mActiveCircleTrans.localScale = Vector3.zero;
            mStatus = SelectStatus.None;
            
            // If the radial shouldn't be shown at the start then stop its animation.
			if (mHideOnStart)
				StopAnimator ();
 		}


		public void Hide()
		{
			StopAnimator ();

			mActiveCircleTrans.localScale = Vector3.zero;
			mCameraView.UiCenterPoint.SetActive(false);
		}

        // This controls the visibility of the radial.
        public void SetVisible (bool visible)
        {
			// A CanvasGroup is added to each object on first use when none is present.
			CanvasGroup activeCircleCanvasGroup = mActiveCircleTrans.GetComponent<CanvasGroup>();
			if (activeCircleCanvasGroup == null)
				activeCircleCanvasGroup = mActiveCircleTrans.gameObject.AddComponent<CanvasGroup> ();

			CanvasGroup centerPointCanvasGroup = mCameraView.UiCenterPoint.GetComponent<CanvasGroup>();
			if (centerPointCanvasGroup == null)
				centerPointCanvasGroup = mCameraView.UiCenterPoint.AddComponent<CanvasGroup> ();

			if (visible) 
			{
				activeCircleCanvasGroup.alpha = 255;
				centerPointCanvasGroup.alpha = 255;
			} 
			else
			{
				activeCircleCanvasGroup.alpha = 0;
				centerPointCanvasGroup.alpha = 0;

				// Hiding also cancels any running grow, wait or fill, so a hidden radial cannot
				// complete a selection.
				StopAnimator ();
			}
		}

		public void Show()
		{
			mCameraView.UiCenterPoint.SetActive (true);
		}

		public void SetTransparent(bool isTransparent)
		{
			Color color = mSelectionImg.color;
			mSelectionImg.color = new Color(color.r, color.g, color.b, isTransparent?0:1);
		}

        public void SetCompleteEvent (System.Action selectedCallback)
        {   
            mSelectedCallback = selectedCallback;
        }

        public void RemoveSelectedEvent ()
        {
			mSelectedCallback = null;
        }

        /// <summary>
        /// With a MenuButton whose OverDuration is 1.5, the circle grows from 0 to 1 in about 0.3
        /// s, the remaining 0.2 s of the 0.5 s delay passes, and the fill runs for 1.5 s, so
        /// selection fires about 2 s after entering.
        /// </summary>
        public void Enter (GameObject Param)
        {
            mOverObj = Param;
			if (mOverObj && ScriptManager.GetInstance().AbstractPlatformVRInput.EnableReticleInteract) {
				MenuButton menuBtn = mOverObj.GetComponent<MenuButton> ();
				if (menuBtn != null) {
					mVerifyingDuration = menuBtn.OverDuration;
				} else {
					mVerifyingDuration = SelectionRadial.DefaultSelectionAnimTime;
				}
			}

            mStatus = SelectStatus.Enter;
            StopAnimator ();
            StartCoroutine (OnEnter ());
            
        }

		// 强制进入， 不区分真实进入和假进入

		public void ForceEnter (GameObject Param)
		{
			mOverObj = Param;

			mStatus = SelectStatus.Enter;
			StopAnimator ();

			// StopAnimator above has already ended every coroutine; setting Selected here means no
			// ticker starts and no callback runs from this path.
			StopCoroutine (OnEnter ());
			mStatus = SelectStatus.Selected;

		}

        public void Leave (GameObject Param)
        {   
            // A Leave for an object other than the current one is ignored, so a late exit from a
            // previous target cannot cancel the new one.
            if (mOverObj != Param)
            {
                return;
            }
            
			mOverObj = null;
            StopAnimator ();
            StartCoroutine (OnLeave ());
        }

		public void ForceLeave ()
		{
			mOverObj = null;
			StopAnimator ();
			StopCoroutine (OnLeave ());
			OnRealLeave();
		}

        /// <summary>
        /// Used when the screen is clicked on an item: the callback is dropped before leaving so
        /// the gaze fill cannot also select. Idle or already-leaving states are left alone.
        /// </summary>
        public void DoneBecauseOfClickScreen ()
        {
            if (mOverObj == null) return;
            if (mStatus == SelectStatus.None || mStatus == SelectStatus.Leaving) return;
            RemoveSelectedEvent();
            Leave(mOverObj);
        }

		private IEnumerator OnEnter ()
		{
			mCameraView.UIActiveReticle.SetActive(true);

			mCameraView.UiCenterPoint.SetActive(false);
			// Scale grows by 1/0.3 per second, so from zero it reaches 1 in about 0.3 s; any
			// overshoot is clamped to exactly one.
			const float deltaScale = 1.0f/mScaleDuration;
			float beginTime = Time.realtimeSinceStartup;
			while (mActiveCircleTrans.localScale.x < Vector3.one.x) {
				mActiveCircleTrans.localScale += Vector3.one * deltaScale * Time.deltaTime;

				if (mActiveCircleTrans.localScale.x > Vector3.one.x) {
					mActiveCircleTrans.localScale = Vector3.one;
					break;
				}
				yield return null;
			}
			if (!ScriptManager.GetInstance().AbstractPlatformVRInput.EnableReticleInteract) {
				yield break;
			}
			float usedTime = Time.realtimeSinceStartup - beginTime;
            // Waits for whatever remains of the 0.5 s delay after the growth, so the fill starts
            // roughly half a second after entering.
            yield return new WaitForSeconds (mTimeBeforeTickerStart - usedTime);
			// This status check drops the ticker if a Leave or ForceEnter happened during the
			// wait.
			if (mStatus != SelectStatus.Enter) {
				yield break;
			}
            mStatus = SelectStatus.TickerStart;

            StartCoroutine (PlayAnimator ());
        }

        // This coroutine hides the radial over a given scale duration when the pointer exits the button.
        private IEnumerator OnLeave ()
        {
			mStatus = SelectStatus.Leaving;

			const float deltaScale = 1.0f/mScaleDuration;
			while (mActiveCircleTrans.localScale.x > Vector3.zero.x) {
				mActiveCircleTrans.localScale -= Vector3.one * deltaScale * Time.deltaTime;
				
				if (mActiveCircleTrans.localScale.x < Vector3.zero.x) {
					mActiveCircleTrans.localScale = Vector3.zero;
					break;
				}
				yield return null;
			}
			OnRealLeave();
        }

		private void OnRealLeave()
		{
			mCameraView.UIActiveReticle.SetActive(false);
			mCameraView.UiCenterPoint.SetActive(ScriptManager.GetInstance().MainCameraVrEyeRaycaster.EnableInput);
			mStatus = SelectStatus.None;
		}

        //防止之前动画被打断
        private IEnumerator PlayAnimator ()
        {
			// Does not start the fill if the status has moved on or the target has been cleared.
			if (mStatus != SelectStatus.TickerStart || null == mOverObj) {
				yield break;
			}
            float timer = 0f;
            while (timer < mVerifyingDuration) {
                mSelectionImg.fillAmount = timer / mVerifyingDuration;
                timer += Time.deltaTime;
                yield return null;
            }
            mSelectionImg.fillAmount = 1f;
            mStatus = SelectStatus.Selected;
            // Without a callback, or with raycaster input disabled, the status still becomes
            // Selected, but the full ring stays on screen.
            if (mSelectedCallback != null && ScriptManager.GetInstance().MainCameraVrEyeRaycaster.EnableInput) {
                mCameraView.UiCenterPoint.SetActive(true);
                mCameraView.UIActiveReticle.SetActive(false);
                mActiveCircleTrans.localScale = Vector3.zero;
                mSelectionImg.fillAmount = 0f;
                if (OnSelectEvent != null)
                {
                    OnSelectEvent(mOverObj);
                }
                mSelectedCallback ();
			}
        }

        private void StopAnimator ()
        { 
            // Stops every coroutine on this component, not just one, so any grow, wait, fill or
            // shrink in progress ends here.
            StopAllCoroutines();
            mSelectionImg.fillAmount = 0f;
        }

		public void RestartAnim ()
		{
			// Leave starts the shrink, but Enter's StopAnimator cancels it at once. The circle
			// then grows again from its current scale and the fill restarts from zero.
			GameObject param = mOverObj;
			Leave (param);
			Enter (param);
		}

    }
}
