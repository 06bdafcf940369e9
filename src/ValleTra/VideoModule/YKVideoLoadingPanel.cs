/*
 * Shows or hides a video loading overlay by toggling its root canvas object. A status flag skips
 * repeated requests, and the animator is enabled only while the overlay is shown. Reset must run
 * first, because it caches the root GameObject and Transform that ShowVideoLoading and
 * OnSetToParentUI use.
 */
using UnityEngine;

namespace ValleTra.VideoModule
{
    public class YKVideoLoadingPanel : MonoBehaviour, IVideoLoadingUI, IVideoUIPanelBase
    {
        public Canvas mRoot;
        /// <summary>
        /// Cached from mRoot in Reset; it stays null until Reset has run.
        /// </summary>
        private GameObject mGameObject;
        public Animator mAnimator;

        [SerializeField] private Canvas _canvas;
        private bool mStatus;
        private Transform mParent;
        private Transform mTransform;

        public void ShowVideoUIRoot(bool show)
        {
        }

        private void Awake()
        {
            // Overriding sorting lets this canvas order itself independently of the parent canvas
            // it is attached to.
            _canvas.overrideSorting = true;
        }

        /// <summary>
        /// 详情参见引用的IVideoLoadingUI.ShowVideoLoading接口
        /// </summary>
        /// <param name="show"></param>
        public void ShowVideoLoading(bool show)
        {
            // A request matching the current state returns early, so the layer change and animator
            // toggle run only on a real change.
            if (mStatus == show)
            {
                return;
            }
            YKViewHelper.SetActiveUseChangeLayer(mGameObject, show);
            mStatus = show;
            // little fix: when we not set beforehand, the animator will start on manually setting active
            if (mAnimator != null)
            {
                mAnimator.enabled = show;
            }
        }

        public void OnSetToParentUI(Transform trs, bool isOriginRoot)
        {
            // The panel is reparented only when the target differs; passing true keeps its world
            // position, rotation and scale across the move.
            if (mParent == null || mParent != trs)
            {
                mParent = trs;
                mTransform.SetParent(mParent, true);
            }
        }

        public bool GetVideoLoadingUIStatus()
        {
            return mStatus;
        }

        public void Reset()
        {
            // The references are cached only on the first call. Later calls just hide the overlay
            // and clear the status.
            if (mGameObject == null)
            {
                mGameObject = mRoot.gameObject;
                mTransform = mGameObject.transform;
            }
            YKViewHelper.SetActiveUseChangeLayer(mGameObject, false);
            mStatus = false;
        }

        public void ShutDown()
        {
            Reset();
        }
    }
}
