/*
 * Hosts video playback by choosing one of three play managers from the shown data's manager type.
 * A repeat show of the same type reuses the current manager. A different type makes OnShow hand
 * the old manager back to YKVideoPlayManagerFactory, fetch and cache the matching one, and parent
 * it under the view. It then binds a console plus the shared loading, tips and dialog UIs before
 * entering playback. Messages, authorization and login calls are forwarded to whichever manager is
 * current. OnKill returns all cached managers, moves the shared UIs back to the widget layer and
 * makes the sandbox visible again.
 */
namespace ValleTra.YKUI
{
    using ValleTra.VideoModule;
    using VelteVio;
    using System;
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using static ValleTra.YKUI.YKLoginManage;

    public class YKVideoPlayView : YKBaseView
    {
        /// <summary>
        /// Compared against each new data's type in OnShow to decide between reuse and replacement;
        /// reset to Invalid in OnKill.
        /// </summary>
        private brariVio.SubVideoManagerType m_currentVideoManagerType;
        /// <summary>
        /// Null before the first valid OnShow and after OnKill; otherwise it points at one of the
        /// three cached manager fields.
        /// </summary>
        private YKSubVideoPlayBaseManager m_currentVideoPlayManager;

        #region Play Manager

        // Normal Theater
        private YKSubTheaterPlayManager mNormalVideoPlayManager;

        // Lanlario
        private YKSubLanlaRioVideoPlayManager mLanlarioVideoPlayManager;
        // Panorama
        private YKSubPanoramaVideoPlayManager mPanoramaVidePlayManager;
        #endregion

        public YKVideoPlayView()
        { }

        public override string AbName
        {
            get { return YKVideoPlayViewConfig.AbName; }
        }

        public override string AssetName
        {
            get { return YKVideoPlayViewConfig.AssetName; }
        }

        public override void OnCreate()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "YKVideoPlayView OnCreate()");
        }

        public YKSubVideoPlayBaseManager CurVideoPlayManager
        {
            get { return m_currentVideoPlayManager; }
        }

        public YKSubTheaterPlayManager CurVideoPlayManagerAsNormal
        {
            get { return m_currentVideoPlayManager as YKSubTheaterPlayManager; }
        }

        /// <summary>
        /// Requires the page data registered for YKVideoPlayPage to be a YKVideoPlayPageData; each
        /// OnShow path for valid data calls this before the manager enters playback.
        /// </summary>
        void InitVideoDataProvider(VideoPlayBaseData videoData)
        {
            var data = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage);
            var VideoPlayData = data as YKVideoPlayPageData;
            VideoPlayData.InitVideoDataProvider(videoData);
        }

        public override void OnShow(ViewData data)
        {
            // Content that is not a VideoPlayBaseData goes to the error log at the end and changes
            // nothing.
            VideoPlayBaseData videoData = data.content as VideoPlayBaseData;
            if (videoData != null)
            {
                var dordatorPlayType = videoData.GetDordatorPlayType;
                var newVideoManagerType = videoData.VideoManagerType;
                // Returning here leaves the previous manager and recorded type untouched.
                if (newVideoManagerType == brariVio.SubVideoManagerType.Invalid)
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_videoMoudle, "Fatal Error VideoData.VideoManagerType = SubVideoManagerType.Invalid");
                    return;
                }

                bool needNew = true;
                if (m_currentVideoPlayManager != null)
                {
                    // Reuse path: the manager keeps the console and UIs bound on its first show,
                    // so only the provider and EnterVideoPlay are redone.
                    if (m_currentVideoManagerType == newVideoManagerType)
                    {
                        InitVideoDataProvider(videoData);
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, $"Same Videomanagertype={newVideoManagerType.ToString()}");
                        m_currentVideoPlayManager.EnterVideoPlay(videoData);
                        needNew = false; // same type, no need to create a new one
                    }
                    else
                    {
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, $"Need to shut down current video manager from={m_currentVideoManagerType.ToString()},to={newVideoManagerType.ToString()}");
                        // The returned manager is dropped from the cache and from
                        // m_currentVideoPlayManager, so a branch below fetches a fresh one.
                        YKVideoPlayManagerFactory.Ins.BackTp(m_currentVideoPlayManager);
                        // Clearing the matching field also keeps OnKill from handing the same
                        // manager back a second time.
                        if (m_currentVideoPlayManager == mNormalVideoPlayManager) { mNormalVideoPlayManager = null; }
                        if (m_currentVideoPlayManager == mLanlarioVideoPlayManager) { mLanlarioVideoPlayManager = null; }
                        if (m_currentVideoPlayManager == mPanoramaVidePlayManager) { mPanoramaVidePlayManager = null; }
                        m_currentVideoPlayManager = null;
                        InitVideoDataProvider(videoData);
                    }
                }
                else
                {
                    InitVideoDataProvider(videoData);
                }

                // Recorded even on the reuse path, and even for a type none of the branches below
                // handles.
                m_currentVideoManagerType = newVideoManagerType;
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "YKVideoPlayView CurrentVideoManagerType=" + m_currentVideoManagerType);
                if (needNew == false)
                {
                    return;
                }


                // Play Manager & VideoConsole create
                if (newVideoManagerType == brariVio.SubVideoManagerType.Normal)
                {
                    // Each manager is fetched from the factory and cached until it is returned,
                    // on a change of manager type or in OnKill.
                    if (mNormalVideoPlayManager == null)
                    {
                        // SetToParent keeps the manager's world position while moving it under the
                        // view, and the object is then activated.
                        mNormalVideoPlayManager = YKVideoPlayManagerFactory.Ins.GetTheaterPlay();
                        var go = mNormalVideoPlayManager.gameObject;                        
                        SetToParent(go.transform, viewTransform, true);
                        YKViewHelper.SetActiveUseChangeLayer(go, true);
                    }
                    // Sent on every Normal entry that gets this far, whether or not the manager
                    // came from the cache.
                    VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.ShowTheater, null);
                    
                    m_currentVideoPlayManager = mNormalVideoPlayManager;
                    var normalConsole = YKVideoPageUIFactory.Ins.GetVideoUI(YKVideoPageUIFactory.VideoUIType.NormalConsole) as IVideoConsoleMain;
                    m_currentVideoPlayManager.BindConsole(normalConsole);
                }
                else if (newVideoManagerType == brariVio.SubVideoManagerType.Lanlario)
                {
                    if (mLanlarioVideoPlayManager == null)
                    {
                        mLanlarioVideoPlayManager = YKVideoPlayManagerFactory.Ins.GetLanlaRioPlay();
                        var go = mLanlarioVideoPlayManager.gameObject;
                        SetToParent(go.transform, viewTransform, true);
                        YKViewHelper.SetActiveUseChangeLayer(go, true);
                    }

                    m_currentVideoPlayManager = mLanlarioVideoPlayManager;
                    var lanlarioConsole = YKVideoPageUIFactory.Ins.GetVideoUI(YKVideoPageUIFactory.VideoUIType.LanlarioConsole) as IVideoConsoleMain;
                    m_currentVideoPlayManager.BindConsole(lanlarioConsole);
                    // Lanlario also hides the home box, which the other two types leave alone.
                    HideSandBox();
                    HideHomeBox();
                }
                else if (newVideoManagerType == brariVio.SubVideoManagerType.Panorama)
                {
                    if (mPanoramaVidePlayManager == null)
                    {
                        mPanoramaVidePlayManager = YKVideoPlayManagerFactory.Ins.GetPanoramaPlay();
                        var go = mPanoramaVidePlayManager.gameObject;
                        SetToParent(go.transform, viewTransform, true);
                        YKViewHelper.SetActiveUseChangeLayer(go, true);
                    }

                    // Hides the sandbox directly instead of through HideSandBox, so no log line is
                    // written.
                    ScriptManager.GetInstance().sanBoxMgr.sandBoxVisible = false;
                    m_currentVideoPlayManager = mPanoramaVidePlayManager;
                    
                    var panoramaConsole = YKVideoPageUIFactory.Ins.GetVideoUI(YKVideoPageUIFactory.VideoUIType.PanoramaConsole) as IVideoConsoleMain;
                    m_currentVideoPlayManager.BindConsole(panoramaConsole);

                }

                // Stays null when the type matches none of the three branches, because every path
                // reaching here has cleared it; nothing is then bound or entered.
                if (m_currentVideoPlayManager != null)
                {
                    // The loading, tips and dialog UIs are shared objects moved under this view;
                    // OnKill moves them back to the widget layer.
                    var loadingUI = YKVideoPageUIFactory.Ins.GetVideoUI(YKVideoPageUIFactory.VideoUIType.Loading) as IVideoLoadingUI;
                    m_currentVideoPlayManager.BindLoadingUI(loadingUI);
                    loadingUI.OnSetToParentUI(viewTransform, true);

                    var tipsUI = YKVideoPageUIFactory.Ins.GetVideoUI(YKVideoPageUIFactory.VideoUIType.Tips) as IVideoScreenTips;
                    m_currentVideoPlayManager.BindScreenTipsUI(tipsUI);
                    tipsUI.OnSetToParentUI(viewTransform, true);

                    var dialogUI = YKVideoPageUIFactory.Ins.GetVideoUI(YKVideoPageUIFactory.VideoUIType.Dialog) as IVideoScreenDialog;
                    m_currentVideoPlayManager.BindScreenDialog(dialogUI);
                    dialogUI.OnSetToParentUI(viewTransform, true);
                    
                    // Called after every UI is bound so the manager has its loading, tips and
                    // dialog targets when playback begins.
                    m_currentVideoPlayManager.EnterVideoPlay(videoData);

                    if (m_currentVideoManagerType == brariVio.SubVideoManagerType.Normal)
                    {
                        // Only the Normal type loads the cinema scene, and this call also hides
                        // the sandbox.
                        LoadSceneBeforeEnterPlayVideo(true, false);
                    }
                }

            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoMoudle, "Enter PlayVideoPage Error ViewData is Null.");
            }
        }
        
        /// <summary>
        /// An offline stream hands the current manager a null stream list; online only logs.
        /// </summary>
        private void SetOfflineStream(bool isOffline)
        {
            DordatorLog.LogInfo(brariVio.DebugPrefix.s_videoStream, new object[] { "SetOfflineStream", isOffline });
            if (isOffline)
            {
                CurVideoPlayManager.OnVideoStreamListUpdated(null);
            }
        }

        /// <summary>
        /// With isSport true the sandbox is still hidden but no scene is loaded; with needLoadScene
        /// false nothing happens.
        /// </summary>
        private void LoadSceneBeforeEnterPlayVideo(bool needLoadScene, bool isSport)
        {
            if (needLoadScene)
            {
                HideSandBox();
                if (!isSport)
                {
                    ScriptManager.GetInstance().SceneLoaderManager.LoadAndActiveScene(YK_SceneLoaderManager.DORDATORSceneName.CinemaTheater, true);
                }
            }
        }

        void SetToParent(Transform target, Transform parent, bool setTrs)
        {
            if (target == null || parent == null) { return; }
            // Passing true keeps the target's world position, rotation and scale while changing
            // its parent.
            target.SetParent(parent, true);
        }

        void HideSandBox()
        {
            // Checks ThreeDScene as well as the instance before writing sanBoxMgr's visibility.
            if ((ScriptManager.GetInstance() != null) && (ScriptManager.GetInstance().ThreeDScene != null))
            {
                ScriptManager.GetInstance().sanBoxMgr.sandBoxVisible = false;
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, " Hide Sand Box");
            }
        }

        void HideHomeBox()
        {
            // Sends false with the OnShowHomeBox key so listeners hide the home box.
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnShowHomeBox, false);
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, " Hide Home Box");
        }

        public override void OnBack()
        {
        }

        public override void OnHide()
        {
        }

        /// <summary>
        /// Messages arriving while no manager is current are dropped.
        /// </summary>
        public override void OnMessage(UIMessageData msg)
        {
            if (m_currentVideoPlayManager != null)
            {
                m_currentVideoPlayManager.OnYKMessage(msg);
            }
        }

        public void DoVideoModuleAuthByType(Action<ECashierStep> callBack, AuthenButtonsType authType)
        {
            if (m_currentVideoPlayManager != null)
            {
                m_currentVideoPlayManager.DoVideoModuleAuthByType(callBack, authType);
            }
        }

        public void DoLogin(IYKLogin loginCallBack)
        {
            if (m_currentVideoPlayManager != null)
            {
                m_currentVideoPlayManager.DoLogin(loginCallBack);
            }
        }

        /// <summary>
        /// With no manager the page can always go back; otherwise returning is blocked while the
        /// manager is in its prepare phase or reports it cannot return.
        /// </summary>
        public override bool CanSwitchToPreviousPage(bool usedJoystick)
        {
            if (m_currentVideoPlayManager == null) { return true; }

            if (m_currentVideoPlayManager.InVideoPrepareRoad) { return false; }
            if (m_currentVideoPlayManager.IsCanReturn == false) { return false; }

            return true;
        }

        public override void OnKill()
        {
            // Sent first, while m_currentVideoPlayManager is still set, so the current manager
            // receives the quit message.
            OnMessage(new UIMessageData(MessageKey.OnQuitVideoPlayPage, null));

            // Back Normal & Panorama & Lanlario Play Manager
            YKVideoPlayManagerFactory.Ins.BackTp(mNormalVideoPlayManager);
            // Every cached manager is handed back, not only the current one.
            YKVideoPlayManagerFactory.Ins.BackTp(mPanoramaVidePlayManager);
            YKVideoPlayManagerFactory.Ins.BackTp(mLanlarioVideoPlayManager);


            if (m_currentVideoPlayManager != null)
            {
                // Runs after the managers have been handed back to the factory, on the reference
                // still held here.
                m_currentVideoPlayManager.OnKillVideoPage();                
            }

            mNormalVideoPlayManager = null;
            mPanoramaVidePlayManager = null;
            mLanlarioVideoPlayManager = null;
            m_currentVideoPlayManager = null;
            // With all references cleared, the next OnShow takes the no-manager path and fetches
            // fresh managers.
            m_currentVideoManagerType = brariVio.SubVideoManagerType.Invalid;
            // Restores the visibility that the Normal, Lanlario and Panorama paths turn off.
            ScriptManager.GetInstance().sanBoxMgr.sandBoxVisible = true;

            var loadingUI = YKVideoPageUIFactory.Ins.GetVideoUI(YKVideoPageUIFactory.VideoUIType.Loading) as IVideoLoadingUI;
            // Moves each shared UI back to the widget layer, undoing the parenting done in OnShow.
            loadingUI.OnSetToParentUI(YKRootReference.Ins.mUIWidgetLayer, true);
            var tipsUI = YKVideoPageUIFactory.Ins.GetVideoUI(YKVideoPageUIFactory.VideoUIType.Tips) as IVideoScreenTips;
            tipsUI.OnSetToParentUI(YKRootReference.Ins.mUIWidgetLayer, true);
            var dialogUI = YKVideoPageUIFactory.Ins.GetVideoUI(YKVideoPageUIFactory.VideoUIType.Dialog) as IVideoScreenDialog;
            dialogUI.OnSetToParentUI(YKRootReference.Ins.mUIWidgetLayer, true);

            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "YKVideoPlayView OnKill()");
            base.OnKill();

            // Runs after base.OnKill, so the view's own teardown finishes before unused assets are
            // unloaded.
            DordatorGCNotifyExecuter.NotifyUnloadUnUsedAssets("YKVideoPlayView OnKill() Exit Play");
        }
    }
}
