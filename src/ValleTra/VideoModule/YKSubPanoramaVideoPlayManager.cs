/*
 * Panorama-specific play manager built on the theater play manager. It forces the bitstream to 80
 * or 60 for online 8K/6K streams. It also answers the panorama plane handler's background,
 * panorama-type and live queries by forwarding them to mVideoDataProvider. Clicks, controller
 * display and console visibility depend on the UFO flags in the video page data. UFO chat views
 * are shown when playback starts and toggled when the console changes, and a frame-0 render-skip
 * event starts the black-cat cut scene.
 */
using UnityEngine;
using brariVio;
using Eppy;
using ValleTra.YKUI;
using ValleTra.VideoModule;
using ValleTra.GALDELOR;


namespace ValleTra.VideoModule
{
    public class YKSubPanoramaVideoPlayManager : YKSubTheaterPlayManager, PanoramaVideoPlaneHandler.IPanoramaVideoDataProvider,
        PanoramaVideoPlaneHandler.IPanoramaPlaneDataProvider
    {
        private YKVideoPlayPageData mPageData;
        public YKSubPanoramaVideoPlayManager()
        {
        }

        protected override void OnChangeStreamPrepareInfo()
        {
            // An offline provider returns quietly. This test is null-safe, so a null provider
            // falls through to the error log below.
            if (mVideoDataProvider != null && mVideoDataProvider.IsOffLine)
                return;

            if (mVideoDataProvider == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoMoudle, "OnChangeStreamPrepareInfo Provider is Null",false);
                return;
            }

            if (!mVideoDataProvider.CurIs8KOr6KRender)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnChangeStreamPrepareInfo Not 8K/6K Video Just Skip");
                return;
            }

            if (m_prepareInfo != null)
            {
                PrepareInfo data = m_prepareInfo as PrepareInfo;
                // 8K is checked before 6K. If the render flag is set but neither Is8K nor Is6K is,
                // the prepared bitstream is left as is but still logged.
                if (mVideoDataProvider.Is8K)
                {
                    data.bitstream = 80;
                }
                else if (mVideoDataProvider.Is6K)
                {
                    data.bitstream = 60;
                }
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnChangeStreamPrepareInfo 8K/6K SetBitStream to:" + data.bitstream);
            }
        }

        public string GetStaticBgId()
        {
            // These forwarding getters dereference mVideoDataProvider without a null check, so a
            // provider must be set before they are called.
            return mVideoDataProvider.GetStaticBgId();
        }
        public string GetDynamicBgId()
        {
            return mVideoDataProvider.GetDynamicBgId();
        }
        public void UpdateRenderer()
        {
        }

        protected override void RegisterBaseManagerEvent()
        {
            base.RegisterBaseManagerEvent();
            // Paired with the removal in UnRegisterBaseManagerEvent; each extra register adds
            // another subscription.
            EventMgr.OnUnitySurfaceRenderSkipVideoFrameRender += OnUnitySurfaceRenderSkipVideoFrameRender;
        }

        protected override void UnRegisterBaseManagerEvent()
        {
            base.UnRegisterBaseManagerEvent();
            EventMgr.OnUnitySurfaceRenderSkipVideoFrameRender -= OnUnitySurfaceRenderSkipVideoFrameRender;
        }
    

        public bool IsDynamicEffectLoaded()
        {
            // Always reports that no dynamic effect is loaded.
            return false;
        }

        public DordatorPlayType GetDordatorPlayType()
        {
            return mVideoDataProvider.CurDordaTorPlayType;
        }

        public VideoRenderType GetVideoPanoramaType()
        {
            return mVideoDataProvider.GetVideoPanoramaType;
        }

        public float[] GetWideAngle()
        {
            return mVideoDataProvider.GetWideAngle;
        }

        public string GetLiveFOV()
        {
            return mVideoDataProvider.LiveFov;
        }

        public bool IsLive150()
        {
            return mVideoDataProvider.IsLive150;
        }

        public bool IsLiveDynamicScene()
        {
            return mVideoDataProvider.IsLiveDynamicScene;
        }

        public YKVideoPlayPageData PageData
        {
            get
            {
                // Fetched lazily and cached. If the stored page data is not a YKVideoPlayPageData,
                // the cast yields null and the lookup repeats on the next access.
                if (mPageData == null)
                {
                    mPageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                }
                return mPageData;
            }
        }

        protected override bool CheckGlobalClickedValid()
        {
            bool baseCheck = base.CheckGlobalClickedValid();
            bool ufoLogin = PageData.MoudleStatus.mUFOLogin;
            DordatorLog.LogDebug(YKDebugLogPrefix.s_videoMoudle, string.Format("SubPanorama CheckGlobalClicked baseCheck={0},ufoLogin={1}", baseCheck, ufoLogin));
            bool blackEffect = YKPanoramaCutScene.Ins.IsShowingCutSceneBlack();
            // A click counts only when the base check passes, no UFO login is in progress and no
            // black cut-scene is showing.
            return baseCheck && !ufoLogin && !blackEffect;
        }

        protected override bool CheckShowControllerStatus() {
            bool originCheck = base.CheckShowControllerStatus();
            // The controller stays visible whenever the base check allows it, or the UFO is
            // hovered, or a UFO login is in progress.
            return originCheck || PageData.MoudleStatus.mHoverUFO || PageData.MoudleStatus.mUFOLogin;
         }

        public override bool CanShowConsole()
        {
            // The console is withheld while the UFO panel is expanded.
            return !PageData.MoudleStatus.mExpandUFOPanel;
        }

        protected override void OnEnterVideoPlay()
        {
            base.OnEnterVideoPlay();
            if (mVideoDataProvider.IsLiveHasChatRoom)
            {
                // For live streams with a chat room, both UFO views are hidden first and then
                // shown again. The Now view gets this room's id and 360 flag, with mNeedToShow
                // false.
                YK_VideoMoudleTools.ShowVideoRelatedView(YKViewType.YKUFONow, false, null);
                YK_VideoMoudleTools.ShowVideoRelatedView(YKViewType.YKUFOBarrage, false, null);
                ViewData item = new ViewData();
                YKUFOViewData ufoViewData = new YKUFOViewData();
                // The provider's room id is cast to uint for the view data.
                ufoViewData.mRoomId = (uint)mVideoDataProvider.LiveRoomId;
                ufoViewData.mIs360Video = mVideoDataProvider.IsUFOPanorama360;
                ufoViewData.mNeedToShow = false;
                item.content = ufoViewData;
                YK_VideoMoudleTools.ShowVideoRelatedView(YKViewType.YKUFOBarrage, true, null);
                YK_VideoMoudleTools.ShowVideoRelatedView(YKViewType.YKUFONow, true, item);
            }
        }

        protected override void DoWhenConsoleStatusChange(bool status)
        {
            base.DoWhenConsoleStatusChange(status);
            if (mVideoDataProvider.IsLiveHasChatRoom)
            {
                // 如果是隐藏控制台，那么UFO继续在屏幕上存在,如果是页面发生异常，那么就需要隐藏UFO
                if (status == false && !mInExceptionError)
                {
                    // Unlike on entering playback, mNeedToShow is left at its default here.
                    ViewData item = new ViewData();
                    YKUFOViewData ufoViewData = new YKUFOViewData();
                    ufoViewData.mRoomId = (uint)mVideoDataProvider.LiveRoomId;
                    ufoViewData.mIs360Video = mVideoDataProvider.IsUFOPanorama360;
                    item.content = ufoViewData;
                    YK_VideoMoudleTools.ShowVideoRelatedView(YKViewType.YKUFOBarrage, true, null);
                    YK_VideoMoudleTools.ShowVideoRelatedView(YKViewType.YKUFONow, true, item);
                }
                else 
                {
                    // Only the Now view is hidden; the barrage view is left as it is.
                    YK_VideoMoudleTools.ShowVideoRelatedView(YKViewType.YKUFONow, false, null);
                }
            }
        }

        public PlayCategory GetPlayCategory()
        {
            return PlayCategory.Dordator;
        }

        public override void OnFirstStart(string msg)
        {
            base.OnFirstStart(msg);
            // Only a panorama plane handler gets its panorama type refreshed and brightness
            // reapplied after the base first-start work.
            PanoramaVideoPlaneHandler handler = m_curVideoPlaneHandler as PanoramaVideoPlaneHandler;
            if (handler != null)
            {
                handler.UpdatePanoramaType();
                OnUpdateBrightness(GetBrightness());
            }
        }

        public override bool InVideoPrepareRoad {
            get {
                // Without a chat room, waitUFO stays true, so this property is always false. With
                // one, it returns the base flag only while the UFO is not yet created or an
                // exception error is set. For example, prepare-road true, UFO created and no error
                // gives false.
                bool waitUFO = true;

                if (mVideoDataProvider.IsLiveHasChatRoom)
                {
                    waitUFO = PageData.MoudleStatus.mUFOCreated && !mInExceptionError;
                }

                return mInVideoPrepareRoad && !waitUFO;
            }
        }

        private void OnUnitySurfaceRenderSkipVideoFrameRender(int frame)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnUnitySurfaceRenderSkipVideoFrameRender() frame=" + frame);
            // Only black-cat videos react, and only frame 0 starts the cut scene; other frames are
            // just logged.
            if (mVideoDataProvider.IsBlackCat)
            {
                if (frame == 0)
                {
                    EventMgr.TriggerEvent(EventMgr.OnVideoPanoramaFadeAnimationStateChanged, (int)YKPanoramaCutScene.BlackCatPanoramaTriggerType.StartCutScene);
                }
            }
        }

        /// <summary>
        /// Empty override: no per-frame work is done for panorama playback.
        /// </summary>
        public override void OnFrameUpdate(object param)
        {
        }

        protected override void RefreshControllerGuide()
        {
            YKMiControlleGuideManager.GuideState state = YKMiControlleGuideManager.GuideState.None;
            // The live-type check comes first, so a normal live stream gets the plain quit guide
            // even if it is also an explore video.
            if (mCurLiveType == VideoLiveType.LiveNormal)
            {
                state = YKMiControlleGuideManager.GuideState.PlayFilmQuit;
            }
            else if (mVideoDataProvider != null && mVideoDataProvider.IsInExploreVideo)
            {
                state = YKMiControlleGuideManager.GuideState.PlayFilmInteractFilm;
            }
            else
            {
                state = YKMiControlleGuideManager.GuideState.PlayFilmQuit_ForwardBack;
            }
            ScriptManager.GetInstance().GuideManager.SetGuideState = state;
        }
    }
}
