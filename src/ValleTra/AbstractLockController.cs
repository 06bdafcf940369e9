/*
 * Base for the lock and unlock controls of the video view. Awake caches the GameObject and the
 * ScriptManager singleton. The empty virtual hooks for click, gaze over and out, visibility and
 * layout are filled in by subclasses. A subclass that overrides Awake must call base.Awake, or
 * mScriptManager stays null.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra
{
    public abstract class AbstractLockController : MonoBehaviour
    {
        public interface AbstractLockCallback
        {
            void OperatorPanelResetPosition();
            void VideoPlaneSetEnable(bool isEnable);
        }

        private GameObject _cachedGo;
        private MeshCollider mMeshColidder = null;
        private Image mImage = null;
        private MeshRenderer mMeshRenderer = null;
        private BoxCollider mBoxCollider = null;
        private VRStandardAssets.Utils.VRInteractiveItem mVRInteractiveItem = null;
        private VRStandardAssets.Menu.MenuButton mMenuButton = null;
        private bool mEnabled;

        /// <summary>
        /// Set in Awake. Each subclass OnClick reaches the camera, input, video and scene objects
        /// through it.
        /// </summary>
        protected ScriptManager mScriptManager;

        public virtual void Awake()
        {
            _cachedGo = this.gameObject;
            mScriptManager = ScriptManager.GetInstance();
        }
        protected virtual void AdjustUI()
        {

        }
        public virtual void SetVisibility(bool enabled)
        {

        }
        protected virtual void OnClick(object param)
        {

        }
        protected virtual void OnOver(object param)
        {

        }

        protected virtual void OnOut(object param)
        {

        }
    }
}
