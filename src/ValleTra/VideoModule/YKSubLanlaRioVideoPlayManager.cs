using System;
using brariVio;
using DORDATOR.LanlaRio;
using ValleTra.YKUI;
using static ValleTra.DordatorVideo;

namespace ValleTra.VideoModule
{
    /// <summary>
    /// Play manager of the live-show rooms; the live-show console binds it as the source of its
    /// room functions, and the live-show video plane reads its screen size from it.
    /// </summary>
    public class YKSubLanlaRioVideoPlayManager : YKSubVideoPlayBaseManager, ILanlaRioTaskeSource, ILanlaRioVoiceSource,
        ILanlaRioChangeSource, ILanlaRioDisplaytSource, ILanlaRioGiftSource, ILanlaRioStarSource,
        LanlarioVideoPlaneHandler.ILanlarioVideoPlaneDataProvider
    {
        private LanlarioStarInfo mStarInfo;
        private LanlarioVideoPlaneSize mPlaneSize = LanlarioVideoPlaneSize.SizeL;

        /// <summary>
        /// Entering a room joins its chat, opens its detail panel (host, audience, follow) on the
        /// room and host of the play data and hands the console the rooms to change to.
        /// </summary>
        protected override void OnEnterVideoPlay()
        {
            base.OnEnterVideoPlay();
            VRServiceManager.GetLiveChatService().ConnectRoom(DordatorPlayType.LiveChat, mVideoDataProvider.LanlaRioRoomId);
            LanlarioRequest request = new LanlarioRequest(mVideoDataProvider.LanlaRioRoomId, (long)mVideoDataProvider.LanlaRioUserID, mVideoDataProvider.IsLanlaRio3D);
            YK_VideoMoudleTools.ShowVideoRelatedView(YKViewType.LanlarioDetail, true, new ViewData(request));
            // The console's change-room button picks among the recommended rooms, fetched anew for each room.
            new ChangeOneCtrl(rooms => VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioChange, rooms), request);
        }

        public override void ShutDownManager()
        {
            base.ShutDownManager();
            VRServiceManager.GetLiveChatService().DisconnectRoom(null);
            YK_VideoMoudleTools.ShowVideoRelatedView(YKViewType.LanlarioDetail, false);
        }

        /// <summary>
        /// Landscape streams take the large screen, square ones the middle and portrait ones the
        /// small screen.
        /// </summary>
        public override void OnVideoSizeChanged(int width, int height)
        {
            if (width > 0 && height > 0)
            {
                mPlaneSize = width > height ? LanlarioVideoPlaneSize.SizeL : width == height ? LanlarioVideoPlaneSize.SizeM : LanlarioVideoPlaneSize.SizeS;
            }
        }

        public LanlarioVideoPlaneSize GetLanlarioVideoPlaneSize()
        {
            return mPlaneSize;
        }

        public string GetBgTextureId()
        {
            return null;
        }

        public void OnLanlarioExtPanelFocused(bool isFocused)
        {
        }

        public bool GetCurrentPageIsOn()
        {
            return YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.YKVideoPlayPage;
        }

        /// <summary>
        /// Gifts open only while a live-show room is playing.
        /// </summary>
        public bool CanOpen()
        {
            return mVideoDataProvider != null && mVideoDataProvider.IsLiveChat && mVideoDataProvider.LanlaRioRoomId != 0;
        }

        public int GetStarCount()
        {
            return mStarInfo != null ? mStarInfo.star_num : 0;
        }

        public int GetMaxStarCount()
        {
            return mStarInfo != null ? mStarInfo.star_limit_num : 0;
        }

        /// <summary>
        /// Asks for the user's stars and hands them to the action (null when the request fails).
        /// </summary>
        public void PassingAction(Action<object> tempAction)
        {
            VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareGetStar(new CommonCallback((ret, param) =>
            {
                mStarInfo = ret == 0 ? param as LanlarioStarInfo : mStarInfo;
                if (tempAction != null)
                {
                    tempAction(ret == 0 ? param : null);
                }
            }));
        }
    }
}
