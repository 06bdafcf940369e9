/*
 * Shows a spinning loading indicator under VRCameraUI/loading while eye-raycaster input is
 * disabled, and undoes both when loading stops. StartLoadingAnimation blocks input at once but
 * shows the indicator only after a short delay. StopLoadingAnimation cancels a pending delay,
 * rewinds the spin, hides the indicator, may show the selection radial, re-enables input and
 * raises OnFadeComplete. is_First is the shared flag that pairs each start with one stop.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
namespace ValleTra
{
    public class Opening : MonoBehaviour
    {
        private Transform mLoadingTrans;
        private Tweener mTweener;
        public event System.Action<bool> OnFadeComplete;
        /// <summary>
        /// True between a start and its stop; repeated starts are ignored and a stop without a
        /// start does nothing.
        /// </summary>
        bool is_First =false;
        Coroutine myCoroutine;
        private AbstractCameraView mCameraView;
        // Use this for initialization
        void Awake()
        {
            ScriptManager.GetInstance().OpeningController = this;
            mCameraView = ScriptManager.GetInstance().CameraController.CameraView;
            mLoadingTrans = transform.Find("VRCameraUI/loading");
        }

        /// <summary>
        /// Wait objects reused for the normal 0.5 s delay and the short 0.02 s delay.
        /// </summary>
        WaitForSeconds forSeconds = new WaitForSeconds(0.5f);
        WaitForSeconds shortLoadingSeconds = new WaitForSeconds(0.02f);
        public void StartLoadingAnimation(bool useShort = false)
        {
            if (mLoadingTrans && !is_First)
            {
                is_First = true;
                ScriptManager.GetInstance().MainCameraVrEyeRaycaster.EnableInput = false;
                myCoroutine = StartCoroutine(StartDelay(useShort));
            }
        }

        private IEnumerator StartDelay(bool useShort)
        {
            if (!useShort)
            {
                yield return forSeconds;
            }
            else
            {
                yield return shortLoadingSeconds;
            }
            mLoadingTrans.gameObject.SetActive(true);
            if (!Animationstate)
            {
                MTweener.Play();
            }
        }
        /// <summary>
        /// Stopping the pending coroutine keeps a start followed quickly by a stop from showing the
        /// indicator after it was hidden.
        /// </summary>
        void RetSetState()
        {
            is_First = false;
            if (myCoroutine == null)
            {
                return;
            }
            StopCoroutine(myCoroutine);
            myCoroutine = null;
        }
        public void StopLoadingAnimation()
        {
            if (!is_First)
            {
                return;
            }
            RetSetState();

            if (Animationstate)
            {
                MTweener.Rewind(true);
            }
            mLoadingTrans.gameObject.SetActive(false);
            VRStandardAssets.Utils.SelectionRadial selectionRadial = ScriptManager.GetInstance().CameraSelectionRadial;
            // The radial is shown only when neither the UI center point nor the active reticle is
            // active in the hierarchy.
            if (selectionRadial && !mCameraView.UiCenterPoint.activeInHierarchy && !mCameraView.UIActiveReticle.activeInHierarchy)
            {
                selectionRadial.Show();
            }
            ScriptManager.GetInstance().MainCameraVrEyeRaycaster.EnableInput = true;
            if (OnFadeComplete != null)
            {
                OnFadeComplete.Invoke(true);
            }
        }
        void Start()
        {
            mLoadingTrans.gameObject.SetActive(false);
            ScriptManager.GetInstance().MainCameraVrEyeRaycaster.EnableInput = true;
        }
        #region TweenLogic


        public Tweener MTweener
        {
            get
            {
                if (mTweener == null)
                {
                    // Created on first use: rotates -360 degrees about local z every 0.5 s,
                    // linear, looping forever. The field is set before the next line reads
                    // MTweener, so that read returns it without creating another.
                    mTweener = mLoadingTrans.DOLocalRotate(new Vector3(0, 0, -360), 0.5f, RotateMode.LocalAxisAdd).SetLoops(-1).SetEase(Ease.Linear);
                    DoTweenerUtil.AddEventualID(MTweener);
                }
                return mTweener;
            }
        }
        bool Animationstate
        {
            get
            {
                return MTweener.IsPlaying();
            }
        }
        #endregion
    }

}
