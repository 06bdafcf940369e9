/*
 * Opens the gift-giving view for the current live room, but only for a logged-in user. A click
 * passes this controller to YKLoginManage as its IYKLogin callback. HasLogin and
 * LoginSuccessfulExit lead to GoGift. NotLogin sends the star-active-mode message with false on
 * the console and handling keys. LoginFailed sends true on those keys, exits that mode and resets
 * the guide state.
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
    /// 奇秀送礼物功能控制器
    /// </summary>
    public class LanlaRioGiftController : IFunctionController, YKLoginManage.IYKLogin
    {
        YK_BtnConsoleWidget mGiftClick;
        ILanlaRioGiftSource mSource;

        public void BindSource(IFunctionSource source)
        {
            mSource = source as ILanlaRioGiftSource;
        }

        public void BindUI(YK_BaseConsoleWidget uiWidget)
        {
            mGiftClick = uiWidget as YK_BtnConsoleWidget;
            mGiftClick.onBtnClick = OnGiftClick;
        }

        /// <summary>
        /// No receivers are registered and nothing is cached, so Refresh and ShutDown have nothing
        /// to do.
        /// </summary>
        public void Refresh()
        {
        }

        public void ShutDown()
        {
        }

        public void OnGiftClick(YK_BtnConsoleWidget widget, object param)
        {
            YKLoginManage yKLoginManage = new YKLoginManage(null, this);
            yKLoginManage.StarAction(true, false);
        }

        /// <summary>
        /// The view opens only when the source allows it. The request carries the room ID, user ID
        /// and 3D flag stored in the video play page data.
        /// </summary>
        private void GoGift()
        {
            if (mSource.CanOpen())
            {
                var pagedata = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;

                LanlarioRequest request = new LanlarioRequest(pagedata.LanlaRioRoomID, pagedata.LanlaRioUserId, pagedata.IsLanlaRio3D);
                YKPageManager.GetInstance().GetCurrentBasePage().OpenView(YKViewType.GiftGiving, new ViewData(request));
            }
        }

        public void NotLogin()
        {
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnEnterStarActiveMode, null);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioConsole, false);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioIsHandle, false);
        }

        public void HasLogin()
        {
            GoGift();
        }

        /// <summary>
        /// Only LoginSuccessfulExit opens the gift view after a login.
        /// </summary>
        public void LoginSuccessful(object param)
        {

        }

        public void LoginSuccessfulExit(object param)
        {
            GoGift();
        }

        public void LoginFailed(object param)
        {
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioConsole, true);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioIsHandle, true);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnExitStarActiveMode, null);
            ScriptManager.GetInstance().GuideManager.SetGuideState = YKMiControlleGuideManager.GuideState.YKLanlaRioCommon;
        }
    }
}
