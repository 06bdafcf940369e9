/*
 * Drives the anchor panel of a show-details view. Init caches the view, the default avatar texture
 * and the two follow buttons. OnShow starts a timer that refetches the online audience, and when
 * the request names a new room it releases held textures and calls RefreshData. RefreshData starts
 * three async fetches (room info, audience and follow status), and their callbacks fill in the
 * nickname, follower count, avatar, audience icons and follow buttons. Three loading flags, set in
 * RefreshData and cleared by each callback, make a follow or unfollow click show a toast instead
 * while a refresh is pending. When the user is not logged in, the click starts a login flow and
 * LoginSuccessfulExit replays it.
 */
using static ValleTra.DordatorVideo;
using DORDATOR.LanlaRio;
using VRStandardAssets.Menu;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace ValleTra.YKUI
{
    /// <summary>
    /// Passed as the listener to each YKLoginManage created by the follow handlers, which then
    /// reports login outcomes through the public login methods below.
    /// </summary>
    public class LanlarioAnchor : YKLoginManage.IYKLogin
    {
        private ShowDetailsCtrl showDetailsCtrl;
        private ShowDetailsView showDetailsView;
        /// <summary>
        /// Captured from the avatar image in Init, used as the placeholder while an avatar or
        /// audience icon loads and as the fallback when loading fails; OnDestroy clears it.
        /// </summary>
        private Texture defaultHeadTex = null;
        /// <summary>
        /// Room whose data is on screen; it starts at 0, so the first OnShow loads only when the
        /// request's RoomId differs from 0.
        /// </summary>
        private long roomId;
        private long anchorId;
        /// <summary>
        /// Lives on the "Normal" object, which is shown while the anchor is not followed, so
        /// selecting it follows; mNoConcernBtn lives on the "Disabled" object, which is shown while
        /// the anchor is followed.
        /// </summary>
        private MenuButton mConcernBtn;
        private MenuButton mNoConcernBtn;

        public LanlarioAnchor(ShowDetailsCtrl showDetailsCtrl)
        {
            this.showDetailsCtrl = showDetailsCtrl;
        }
        public void Init()
        {
            // Cleared here so follow clicks are not refused before the first RefreshData has run.
            mLoadingRoomData      = false;
            mLoadingAudiencerData = false;
            mLoadingFollowData    = false;

            showDetailsView = showDetailsCtrl.MShowDetailsView;
            defaultHeadTex = showDetailsView.Image_showDetailsInformationPersonalIcon.texture;
            mConcernBtn = showDetailsView.Game_showDetailsInformationPersonalNormal.GetComponent<MenuButton>();
            mNoConcernBtn = showDetailsView.Game_showDetailsInformationPersonalDisabled.GetComponent<MenuButton>();

            // Crossed on purpose: the normal button runs the follow handler and the disabled
            // button runs the unfollow handler, matching which object ShowFollowedStatus
            // activates.
            mConcernBtn.SetOnSelected(null, OnNoConcernUI);
            mNoConcernBtn.SetOnSelected(null, OnConcernUI);
        }
        TimerInterval mTimerInterval;
        /// <summary>
        /// Caps both the audience page size requested and the icon slots used; ShowAudienceOnline
        /// indexes MAudienceHeadIconList up to index 4, so that list needs at least five entries.
        /// </summary>
        const int  MAX_ONLINE_NUM = 5;
        void RefreshOnlineAuidence()
        {
            // The timer path does not raise mLoadingAudiencerData, so periodic refreshes never
            // block follow clicks.
            VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareAudienceInfo(roomId, MAX_ONLINE_NUM, ShowAudienceOnline);
        }
        public void OnShow()
        {
            // Reset so the next room-info callback loads the avatar again instead of keeping the
            // current one.
            mLoadingAnchor = false;
            mTimerInterval = new TimerInterval(RefreshOnlineAuidence, 60 * 1000);//1分钟
            // OnHide and OnDestroy unregister this timer and drop the reference.
            VRServiceManager.GetTimerService().RegisterTimer(mTimerInterval);

            // Data is reloaded only when the room changes; reopening the same room keeps the shown
            // data and textures, and only the timer refreshes the audience.
            if (roomId != showDetailsCtrl.MLanlarioRequest.RoomId)
            {
                roomId   = showDetailsCtrl.MLanlarioRequest.RoomId;
                // Taken together with the room, it is the id used for the follow-status query and
                // for follow and unfollow.
                anchorId = showDetailsCtrl.MLanlarioRequest.UserId;
                //换房间之前，先释放图片资源
                ReleaseTextures();
             
                RefreshData();
            }
        }
        /// <summary>
        /// Drops the ImageMgrMono reference for each audience icon by texture name and nulls those
        /// slots, so the replace step in ShowAudienceOnline does not unref them again; the avatar
        /// is unref'd but left on the image until ShowAnchorStatus swaps in the default.
        /// </summary>
        void ReleaseTextures()
        {
            foreach (RawImage image in showDetailsView.MAudienceHeadIconList)
            {
                if(image.texture != null)
                {
                    ImageMgrMono.Inst.UnRef(image.texture.name);
                    image.texture = null;
                }
            }

            if(showDetailsView.Image_showDetailsInformationPersonalIcon.texture != null)
            { 
                ImageMgrMono.Inst.UnRef(showDetailsView.Image_showDetailsInformationPersonalIcon.texture.name);
            }
        }

        /// <summary>
        /// All three flags go up before any request is sent, so is_Click stays true until every
        /// callback has returned; the follow and unfollow handlers also call this after success to
        /// reload the follower count and the button state.
        /// </summary>
        void RefreshData()
        {
            mLoadingRoomData      = true;
            mLoadingAudiencerData = true;
            mLoadingFollowData    = true;
            VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareRoomInfo(roomId, ShowAnchorStatus);
            VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareAudienceInfo(roomId, MAX_ONLINE_NUM, ShowAudienceOnline);
            VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareFollowInfo(anchorId, ShowFollowedStatus);
        }

        /// <summary>
        /// 显示主播头像和头像框
        /// </summary>
        private void ShowAnchorStatus(int ret, object param)
        {
            mLoadingRoomData = false;
            // The view is set only in Init, so a callback that arrives before Init returns here,
            // after its flag has been cleared.
            if (showDetailsView == null)
            {
                return;
            }
            if (ret != 0 || param == null)
            {
                showDetailsView.MNickName.enabled = false;
                showDetailsView.MFollowNum.enabled = false;
                return;
            }
            RoomInfoData roomInfo = (RoomInfoData)param;
            showDetailsView.MNickName.text = roomInfo.anchor_info.nick_name;
            // Counts below 10000 are shown in full; larger ones are shown in units of 10000 with
            // one truncated decimal, for example 123456 gives 12 and 3456 / 1000 = 3, so
            // "12.3万关注", and 19999 gives "1.9".
            if(roomInfo.anchor_info.follow_num < 10000)
            {
                showDetailsView.MFollowNum.text = roomInfo.anchor_info.follow_num.ToString() + "关注";
            }
            else
            {
                int gewei = roomInfo.anchor_info.follow_num / 10000;
                int xiaoshu = (roomInfo.anchor_info.follow_num % 10000) / 1000;
                showDetailsView.MFollowNum.text = gewei.ToString() + "." + xiaoshu.ToString() + "万关注";
            }

            showDetailsView.MNickName.enabled = true;
            showDetailsView.MFollowNum.enabled = true;

            // mLoadingAnchor turns true once an avatar texture is applied, so later room-info
            // refreshes, such as the one after following, keep the current avatar until OnShow
            // resets the flag.
            if (mLoadingAnchor == false)
            {
                showDetailsView.Image_showDetailsInformationPersonalIcon.texture = defaultHeadTex;
                if (!string.IsNullOrEmpty(roomInfo.anchor_info.user_icon))
                {
                    string iconurl = roomInfo.anchor_info.user_icon;
                    string filter = ImageUtils.GetImageUrlName(iconurl);
                    ImageMgrMono.Inst.PrepareTexture(ImageMgrMono.Inst.GetToken(), filter, iconurl, (token, imageRef, flag, obj) =>
                    {
                        if (showDetailsView == null)
                        {
                            return;
                        }
                        // A still-loading, empty or missing image counts as a failure: the default
                        // avatar is restored, and the name and follower count are hidden as well.
                        if (flag == PosterImageFlag.LoadingTexutre || flag == PosterImageFlag.None || imageRef == null)
                        {
                            showDetailsView.Image_showDetailsInformationPersonalIcon.texture = defaultHeadTex;
                            showDetailsView.MNickName.enabled = false;
                            showDetailsView.MFollowNum.enabled = false;
                            return;
                        }

                        // The texture obtained here is later released by name through UnRef in
                        // ReleaseTextures.
                        var tex = imageRef.Ref();
                        if (tex != null)
                        {
                            mLoadingAnchor = true;
                            showDetailsView.Image_showDetailsInformationPersonalIcon.texture = tex;
                        }
                    }, null);
                }
            }
        }
        /// <summary>
        /// 关注显示
        /// </summary>
        private void ShowFollowedStatus(int ret, object param)
        {
            mLoadingFollowData = false;
            if (showDetailsView == null)
            {
                return;
            }
            // On a failed query the follow button is shown, the same as for "not followed".
            if (ret != 0 || param == null)
            {
                showDetailsView.Game_showDetailsInformationPersonalNormal.SetActive(true);
                showDetailsView.Game_showDetailsInformationPersonalDisabled.SetActive(false);
                return;
            }
            // The result arrives as a boxed int; any nonzero value counts as followed and shows
            // the unfollow button.
            int followStatus = (int)param;
            if (followStatus != 0)
            {
                showDetailsView.Game_showDetailsInformationPersonalNormal.SetActive(false);
                showDetailsView.Game_showDetailsInformationPersonalDisabled.SetActive(true);
            }
            else
            {
                showDetailsView.Game_showDetailsInformationPersonalNormal.SetActive(true);
                showDetailsView.Game_showDetailsInformationPersonalDisabled.SetActive(false);
            }
        }
        /// <summary>
        /// Raised together in RefreshData and each cleared at the start of its own callback;
        /// is_Click ORs them.
        /// </summary>
        private bool mLoadingRoomData;
        private bool mLoadingAudiencerData;
        private bool mLoadingFollowData;
        private bool mLoadingAnchor;
        /// <summary>
        /// 显示观众列表
        /// </summary>
        private void ShowAudienceOnline(int ret, object param)
        {
            mLoadingAudiencerData = false;
            if (showDetailsView == null)
            {
                return;
            }
            if (ret != 0 || param == null)
            {
                // On failure the whole icon strip and the total count are hidden, while the slots
                // keep their old textures.
                showDetailsView.ShowDetailsInformationUserTextures.gameObject.SetActive(false);
                showDetailsView.MTotalNum.enabled = false;
                showDetailsView.MTotalNumImage.enabled = false;
                return;
            }
            AudienceInfo audienceInfo = (AudienceInfo)param;
            // The total comes from page_info and can exceed the five icons shown.
            showDetailsView.MTotalNum.text = audienceInfo.page_info.total.ToString();
            showDetailsView.MTotalNum.enabled = true;
            showDetailsView.MTotalNumImage.enabled = true;
            showDetailsView.ShowDetailsInformationUserTextures.gameObject.SetActive(true);

            int i = 0;
            // i is declared outside the loop so that the second loop starts at the first unused
            // slot: with 3 items, slots 0 to 2 load and slots 3 and 4 are hidden.
            for (; i < audienceInfo.items.Count && i < MAX_ONLINE_NUM; ++i)
            {
                string iconurl = audienceInfo.items[i].user_icon;
                string filter = ImageUtils.GetImageUrlName(iconurl);
                // The slot index is passed as the state object because a lambda capturing i would
                // see its final value once the loops finish.
                ImageMgrMono.Inst.PrepareTexture(ImageMgrMono.Inst.GetToken(), filter, iconurl, (token, imageRef, flag, obj) =>
                {
                    int index = (int)obj;
                    if(showDetailsView == null)
                    {
                        return;
                    }
                    // On a failed icon the slot gets the default texture, and its active state is
                    // left as it was.
                    if (flag == PosterImageFlag.LoadingTexutre || flag == PosterImageFlag.None || imageRef == null)
                    {
                        showDetailsView.MAudienceHeadIconList[index].texture = defaultHeadTex;
                        return;
                    }

                    var tex = imageRef.Ref();
                    if (index >= 0 && index < showDetailsView.MAudienceHeadIconList.Count)
                    {
                        showDetailsView.MAudienceHeadIconList[index].gameObject.SetActive(true);
                        if (tex != null)
                        {
                            //先释放老的图片
                             RawImage tmpImage = showDetailsView.MAudienceHeadIconList[index];
                             // The previous icon is unref'd before it is replaced, so the
                             // one-minute refreshes keep the reference counts balanced.
                             if (tmpImage.texture != null)
                             {
                                  ImageMgrMono.Inst.UnRef((tmpImage.texture).name);
                              }
                            tmpImage.texture = tex;
                        }
                    }
               }, i);
            }
            //显示多余的关闭
            for (; i < MAX_ONLINE_NUM; ++i)
            {
                showDetailsView.MAudienceHeadIconList[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Records which action started a login: true for unfollow, false for follow, so
        /// LoginSuccessfulExit can replay it.
        /// </summary>
        private bool   mIsConcernLogin;
        /// <summary>
        /// Only the timer is stopped; data and textures stay in place, so reshowing the same room
        /// needs no reload.
        /// </summary>
        public void OnHide()
        {
            if(mTimerInterval != null)
            {
                VRServiceManager.GetTimerService().UnregisterTimer(mTimerInterval);
                mTimerInterval = null;
            }
            DordatorLog.LogDebug("UNITY", "showdetail:OnHide");
        }
        public void OnDestroy()
        {
            if (mTimerInterval != null)
            {
                VRServiceManager.GetTimerService().UnregisterTimer(mTimerInterval);
                mTimerInterval = null;
            }
            //释放所有图片资源
            defaultHeadTex = null;
            ReleaseTextures();
        }

        /// <summary>
        /// True while any RefreshData request is still pending; the follow handlers use it to
        /// refuse clicks in that window.
        /// </summary>
        bool is_Click
        {
            get
            {
                return mLoadingRoomData || mLoadingAudiencerData || mLoadingFollowData;
            }
        }

        /// <summary>
        /// 未关注点击关注
        /// </summary>
        private void OnNoConcernUI(object obj)
        {
            // Set before the login check so that a login started from here replays a follow
            // afterwards.
            mIsConcernLogin = false;
            if (VRServiceManager.GetLoginService().IsLogin())
            {
                if(is_Click)
                {
                    new Toast(YKPageType.YKVideoPlayPage).Show("点击太快，休息一下", false, ToastStyleEnum.Normal);
                    return;
                }
                // On success RefreshData re-queries all three sources, which updates the follower
                // count and swaps the buttons.
                VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareFollowOnInfo(anchorId, (int ret, object param)=>
                {
                    if (showDetailsView == null)
                    {
                        return;
                    }
                    if (ret == 0)
                    {
                        RefreshData();
                        new Toast(YKPageType.YKVideoPlayPage).Show("关注成功", false, ToastStyleEnum.Normal);
                    }
                    else
                    {
                        new Toast(YKPageType.YKVideoPlayPage).Show("关注失败请重试", false, ToastStyleEnum.Normal);
                    }
                });
            }
            else
            {

                // Not logged in: a login flow is started with this object as its listener, and the
                // action is replayed from LoginSuccessfulExit.
                YKLoginManage ykLoginManage = new YKLoginManage(showDetailsCtrl, this);
                ykLoginManage.StarAction(true, false);
            }
        }
        /// <summary>
        /// 关注了点击取消
        /// </summary>
        private void OnConcernUI(object obj)
        {
            mIsConcernLogin = true;
            if (VRServiceManager.GetLoginService().IsLogin())
            {
                if (is_Click)
                {
                    new Toast(YKPageType.YKVideoPlayPage).Show("点击太快，休息一下", false, ToastStyleEnum.Normal);
                    return;
                }
                VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareFollowOffInfo(anchorId, (int ret, object param)=>
                {
                    if (showDetailsView == null)
                    {
                        return;
                    }
                    if (ret == 0)
                    {
                        DordatorLog.LogDebug("UNITY", "取消关注成功 ", param.ToString());
                        RefreshData();
                        new Toast(YKPageType.YKVideoPlayPage).Show("取消关注成功", false, ToastStyleEnum.Normal);
                    }
                    else
                    {
                        new Toast(YKPageType.YKVideoPlayPage).Show("取消关注失败请重试", false, ToastStyleEnum.Normal);
                    }
                });
            }
            else
            {
                YKLoginManage ykLoginManage = new YKLoginManage(showDetailsCtrl, this);
                ykLoginManage.StarAction(true, false);
            }
        }

        /// <summary>
        /// Enters star-active mode and switches the console and handle messages to false;
        /// LoginSuccessfulExit and LoginFailed send the reverse three messages.
        /// </summary>
        public void NotLogin()
        {
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnEnterStarActiveMode, null);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioConsole, false);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioIsHandle, false);
        }
        public void HasLogin()
        {

        }
        public void LoginSuccessful(object param)
        {

        }
        public void LoginSuccessfulExit(object param)
        {
            // If the panel was closed while the user was signing in, the pending action is dropped
            // but the console messages below are still sent.
            if (showDetailsCtrl.viewGameobject.activeSelf)
            {
                // The handler sets mIsConcernLogin to the same value again and proceeds, provided
                // IsLogin now reports true.
                if (mIsConcernLogin)
                {
                    OnConcernUI(null);
                }
                else
                {
                    OnNoConcernUI(null);
                }
            }
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioConsole, true);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioIsHandle, true);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnExitStarActiveMode, null);
        }
        public void LoginFailed(object param)
        {
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioConsole, true);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioIsHandle, true);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnExitStarActiveMode, null);
            // LoginFailed also sets the guide state, which a successful login leaves unchanged.
            ScriptManager.GetInstance().GuideManager.SetGuideState = YKMiControlleGuideManager.GuideState.YKLanlaRioCommon;
        }
    }
}
