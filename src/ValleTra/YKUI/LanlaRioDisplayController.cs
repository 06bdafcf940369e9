/*
 * Switches the live-room console between a shown and a hidden GameObject. A click does not change
 * state directly. OnDisplayClick broadcasts the new visibility and a LEFT or RIGHT swipe, and
 * GlobalSwip, which also receives real swipes, sets is_Show (LEFT shows, RIGHT hides) and calls
 * Refresh. BindDisplayUI must run before any swipe arrives, because Refresh uses both objects
 * without null checks.
 */
using static ValleTra.DordatorVideo;
using ValleTra;
using ValleTra.VideoModule;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

namespace ValleTra.YKUI
{
    /// <summary>
    /// 奇秀显隐控制器
    /// </summary>
    public class LanlaRioDisplayController : IFunctionController
    {
		ILanlaRioDisplaytSource mSource;
		YK_BtnConsoleWidget mDisplayClick;

        GameObject mShowGameObject;
        GameObject mHideGameObject;

        YKButton mButton;

        /// <summary>
        /// Starts as shown, so the first click computes false and sends RIGHT.
        /// </summary>
        bool is_Show = true;

        public void BindSource(IFunctionSource source)
		{
			mSource = source as ILanlaRioDisplaytSource;
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.MessageKey_LanlaRioSwip, GlobalSwip);
		}

        private void GlobalSwip(object msg)
        {
            if (msg is VRStandardAssets.Utils.VRInput.SwipeDirection)
            {
                var direction = (VRStandardAssets.Utils.VRInput.SwipeDirection)msg;
                if (direction == VRStandardAssets.Utils.VRInput.SwipeDirection.LEFT)
                {
                    // Any other direction, such as UP, leaves is_Show as it is but still runs
                    // Refresh below.
                    is_Show = true;
                }
                else if (direction == VRStandardAssets.Utils.VRInput.SwipeDirection.RIGHT)
                {
                    is_Show = false;
                }

                Refresh();
            }
        }

		public void BindUI(YK_BaseConsoleWidget uiWidget) 
		{
			mDisplayClick = uiWidget as YK_BtnConsoleWidget;
			mDisplayClick.onBtnClick = OnDisplayClick;
		}

        /// <summary>
        /// The button is optional; when it is null, clicks skip InitButton.
        /// </summary>
        public void BindDisplayUI(GameObject showGameObject, GameObject hideGameObject, YKButton button = null)
        {
            mShowGameObject = showGameObject;
            mHideGameObject = hideGameObject;
            mButton = button;
        }

        /// <summary>
        /// Does not flip is_Show itself. It broadcasts a swipe, which this controller's GlobalSwip
        /// receives to change the state and refresh. LanlaRioChangeController also gets this swipe but
        /// acts only on UP.
        /// </summary>
        private void OnDisplayClick(YK_BtnConsoleWidget widget, object param)
        {
            var isShow = !is_Show;

            VRStandardAssets.Utils.VRInput.SwipeDirection direction = VRStandardAssets.Utils.VRInput.SwipeDirection.NONE;
            if (isShow)
            {
                direction = VRStandardAssets.Utils.VRInput.SwipeDirection.LEFT;
            }
            else
            {
                direction = VRStandardAssets.Utils.VRInput.SwipeDirection.RIGHT;
            }

            if (mButton != null)
            {
                mButton.InitButton();
            }

            // Listeners get the visibility flag on the console key first, then the swipe that
            // makes GlobalSwip change state.
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioConsole, isShow);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioSwip, direction);
        }

		public void Refresh()
		{
			// Exactly one of the two objects is active after each call.
			if (is_Show)
            {
                mShowGameObject.SetActive(true);
                mHideGameObject.SetActive(false);
            }
            else
            {
                mShowGameObject.SetActive(false);
                mHideGameObject.SetActive(true);
            }
		}

        public void ShutDown()
        {
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.MessageKey_LanlaRioSwip, GlobalSwip);
        }
    }
}
