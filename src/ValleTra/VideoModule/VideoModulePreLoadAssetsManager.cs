/*
 * Creates the video module's render planes and UI panels once the common-resources-ready message
 * arrives, and passes each instance to the registry that serves it. OnEnable subscribes to that
 * message and OnDisable unsubscribes, so loading starts only while this component is enabled.
 * StartLoad makes one ResMgr.LoadPrefab call per asset, each pairing a bundle name with an asset
 * name from the public fields below. Every callback instantiates the prefab, hides it through
 * SetActiveTarget and registers its component with VideoPlaneRenderManager (render planes) or
 * YKVideoPageUIFactory (panels and consoles). A null result only logs an error, so one failed
 * asset leaves the others unaffected.
 */
using System;
using brariVio;
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

/****
 * 视频端逻辑侧统一负责管理视频相关资源。包括视频渲染面板，控制栏，提示面板
 */
namespace ValleTra.VideoModule
{
    /// <summary>
    /// Holds one reference per instantiated asset; each m_ field is written only inside its own
    /// load callback.
    /// </summary>
    public class VideoModulePreLoadAssetsManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake to the most recently awakened component; a second instance overwrites it.
        /// </summary>
        private static VideoModulePreLoadAssetsManager instance;
        private GameObject m_normal2dPlane;
        private GameObject m_8KPanoramaPlane;
        private GameObject m_panoramaPlane;
        private GameObject m_lanlarioPlane;
        private GameObject m_loadingPanel;
        private GameObject m_tipsPanel;
        private GameObject m_2d3dConsole;
        private GameObject m_lanlarioConsole;
        private GameObject m_panoramaConsole;
        private GameObject m_screenDialog; //全屏的弹窗
        /****
         * 资源名称列表
         */
        public string normalRenderPanelAbName = "yk-videorenderplane";
        /// <summary>
        /// Each asset is loaded by a pair: the AbName field names the bundle and the AAName field
        /// names the asset inside it. Both are public, so values serialized in the Inspector
        /// replace these defaults before loading starts.
        /// </summary>
        public string normalRenderPanelAAName = "videoplane";
        public string panoramaRenderPlaneAbName = "yk-videopanoramaplane";
        public string panoramaRenderPlaneAAName = "videopanoramaplane";
        public string _8KPanoramaRenderPlaneAbName = "yk-video8kplane";
        public string _8KPanoramaRenderPlaneAAName = "video8kplane";
        public string lanlarioPlaneAbName = "qixiupage";
        public string lanlarioPlaneAAName = "beautyLiveVideoPlane";

        /// <summary>
        /// The loading, dialog and tips panels share one bundle name and differ only in asset name.
        /// </summary>
        public string loadingPanelAbName = "yk_videoloadingandtips";
        public string loadingPanelAAName = "videoLoadingPanel";
        //窗口内的弹窗 .主界面、会员购买
        public string screenDialogAbName = "yk_videoloadingandtips";
        public string screenDialogAAName = "video-buy-dialogpanel";
        public string tipsPanelAbName = "yk_videoloadingandtips";
        public string tipsPanelAAName = "screenTips";

        /****
         * 视频控制栏资源列表
         */
        public string console2dAbName = "yk_console";
        /// <summary>
        /// All three consoles come from console2dAbName; the panorama and show consoles reuse that
        /// bundle with their own asset names.
        /// </summary>
        public string console2dAAName = "console2d3dPlayer";
        public string consolePanoramaAAName = "console360Player";
        public string consoleqixiuAAName = "consoleShowPlayer";

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Only a component that is enabled when the message is sent will load. If the message
        /// arrives again while it is enabled, StartLoad runs again and creates a second set of
        /// instances.
        /// </summary>
        private void OnEnable()
        {
            VRServiceManager.GetMessageService()
                .RegisterMessageReceiver(MessageServiceKeys.OnCommonResourcesReady, OnCommonResReady);
        }

        /// <summary>
        /// Unregisters the same method reference, so the receiver is removed whenever the component
        /// is disabled or destroyed.
        /// </summary>
        private void OnDisable()
        {
            VRServiceManager.GetMessageService()
                .UnregisterMessageReceiver(MessageServiceKeys.OnCommonResourcesReady, OnCommonResReady);
        }

        /// <summary>
        /// The payload is ignored; the message only triggers loading. The info log is written after
        /// StartLoad has issued every load request.
        /// </summary>
        private void OnCommonResReady(object obj)
        {
            StartLoad();
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoPreLoad, "VideoModulePreLoadAssetsManager Start To PreLoad video module assets");
        }

        /// <summary>
        /// Read again each time it is used, so YKRootReference.Ins and its mUIWidgetLayer must
        /// exist when a panel callback runs, not when loading starts.
        /// </summary>
        private GameObject UIRoot => YKRootReference.Ins.mUIWidgetLayer.gameObject;

        private void StartLoad()
        {
            // Download sprites are requested before any prefab; nothing below waits on them.
            YKVideoDownloadTools.PreLoadDownloadSprites();
            // The 2D/3D plane is the only plane whose handler gets InitVideoPlaneHandler; the
            // panorama, 8K and show planes are registered without it.
            ScriptManager.GetInstance().ResMgr.LoadPrefab(normalRenderPanelAbName, normalRenderPanelAAName,
                (objs) =>
                {
                    if (objs !=  null)
                    {
                        // Render planes are instantiated without a parent, so they sit at the
                        // scene root rather than under UIRoot.
                        m_normal2dPlane = Instantiate(objs as GameObject);
                        NormalVideoPlaneHandler videoPlaneHandler = m_normal2dPlane.GetComponent<NormalVideoPlaneHandler>();
                        // The plane is hidden before its handler is looked up; GetComponent still
                        // finds components on a hidden object.
                        SetActiveTarget(m_normal2dPlane, false);
                        // If the prefab lacks the expected handler, one is added and reset to its
                        // empty state before registration.
                        if (videoPlaneHandler == null)
                        {
                            videoPlaneHandler =  m_normal2dPlane.AddComponent<NormalVideoPlaneHandler>();
                            videoPlaneHandler.Reset(null);
                        }
                        videoPlaneHandler.InitVideoPlaneHandler();
                        // VideoPlaneRenderManager keeps only the first handler per plane type, so
                        // a plane created by a repeated load is not registered.
                        VideoPlaneRenderManager.Ins.AddNewPlaneType(VideoPlaneRenderManager.RenderPlaneType.Normal2dPlane,
                            videoPlaneHandler);
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoPreLoad, $"Load 2d3d Video Plane success");
                    }
                    else
                    {
                        DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoPreLoad, "Load 2d3d Video Plane Error");
                    }
                });



            ScriptManager.GetInstance().ResMgr.LoadPrefab(panoramaRenderPlaneAbName, panoramaRenderPlaneAAName,
                (objs) =>
                {
                    if (objs !=  null)
                    {
                        // Same sequence as the 2D plane: instantiate at the scene root, hide, find
                        // or add the handler, then register it.
                        m_panoramaPlane = Instantiate(objs as GameObject);
                        SetActiveTarget(m_panoramaPlane, false);
                        PanoramaVideoPlaneHandler panoramaVideoPlaneHandler = m_panoramaPlane.GetComponent<PanoramaVideoPlaneHandler>();
                        if (panoramaVideoPlaneHandler == null)
                        {
                            panoramaVideoPlaneHandler =  m_panoramaPlane.AddComponent<PanoramaVideoPlaneHandler>();
                            panoramaVideoPlaneHandler.Reset(null);
                        }
                        VideoPlaneRenderManager.Ins.AddNewPlaneType(VideoPlaneRenderManager.RenderPlaneType.PanoramaPlane,
                            panoramaVideoPlaneHandler);
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoPreLoad,"Load Panorama Video Plane success");
                    }
                    else
                    {
                        DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoPreLoad, "Load Panorama Video Plane Error");
                    }
                });


            // This debug line uses the default log channel, not the preload prefix that the
            // callbacks use.
            ValleTra.DordatorLog.LogDebug("Load 8k render plane");
            ScriptManager.GetInstance().ResMgr.LoadPrefab(_8KPanoramaRenderPlaneAbName, _8KPanoramaRenderPlaneAAName,
                (obj) =>
                {
                    if (obj !=  null)
                    {
                        m_8KPanoramaPlane = Instantiate(obj as GameObject);
                        SetActiveTarget(m_8KPanoramaPlane, false);
                        // Registration under _8KPanoramaPlane succeeds only for a
                        // TileBaseVideoPlaneHandler, which is the type looked up here.
                        TileBaseVideoPlaneHandler planeHandler = m_8KPanoramaPlane.GetComponent<TileBaseVideoPlaneHandler>();
                        if (planeHandler == null)
                        {
                            planeHandler = m_8KPanoramaPlane.AddComponent<TileBaseVideoPlaneHandler>();
                            planeHandler.Reset(null);
                        }

                        VideoPlaneRenderManager.Ins.AddNewPlaneType(
                            VideoPlaneRenderManager.RenderPlaneType._8KPanoramaPlane, planeHandler);
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoPreLoad, "Load 8K Video Plane success");
                    }
                    else
                    {
                        DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoPreLoad, "Load 8K Video Plane Error");
                    }
                });

            ScriptManager.GetInstance().ResMgr.LoadPrefab(lanlarioPlaneAbName, lanlarioPlaneAAName,
                (objs) =>
                {
                    if (objs != null)
                    {
                        // The live-show plane reaches this same type check as the 2D plane, so its
                        // handler must be LanlarioVideoPlaneHandler, which also counts as a
                        // NormalVideoPlaneHandler.
                        m_lanlarioPlane = Instantiate(objs as GameObject);
                        SetActiveTarget(m_lanlarioPlane, false);
                        // The subclass must be looked up directly. A plain NormalVideoPlaneHandler
                        // on this prefab would not be found here, and a second handler would be
                        // added next to it.
                        LanlarioVideoPlaneHandler lanlarioVideoPlaneHandler =
                            m_lanlarioPlane.GetComponent<LanlarioVideoPlaneHandler>();
                        if (lanlarioVideoPlaneHandler == null)
                        {
                            lanlarioVideoPlaneHandler = m_lanlarioPlane.AddComponent<LanlarioVideoPlaneHandler>();
                            lanlarioVideoPlaneHandler.Reset(null);
                        }
                        VideoPlaneRenderManager.Ins.AddNewPlaneType(
                            VideoPlaneRenderManager.RenderPlaneType.LanlarioPlane,
                            lanlarioVideoPlaneHandler);
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoPreLoad, "Load Lanlario Video Plane success");
                    }
                    else
                    {
                        DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoPreLoad, "Load Lanlario Video Plane Error");
                    }
                });

            // The UI callbacks below parent their instance under UIRoot with worldPositionStays
            // false, so the prefab's local layout is kept relative to the widget layer.
            ScriptManager.GetInstance().ResMgr.LoadPrefab(loadingPanelAbName, loadingPanelAAName,
                (objs) =>
                {
                    if (objs != null)
                    {
                        m_loadingPanel = Instantiate(objs as GameObject, UIRoot.transform, false);
                        // Unlike the planes, panels are registered with the factory first and
                        // hidden afterwards. The prefab must carry YKVideoLoadingPanel, because
                        // the component is passed on exactly as found.
                        YKVideoLoadingPanel loadingPanel = m_loadingPanel.GetComponent<YKVideoLoadingPanel>();
                        YKVideoPageUIFactory.Ins.AddVideoUI(YKVideoPageUIFactory.VideoUIType.Loading,
                            loadingPanel);
                        SetActiveTarget(m_loadingPanel, false);
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoPreLoad, "Load Video Loading UI Success");
                    }
                    else
                    {
                        DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoPreLoad, "Load Loading UI Error");
                    }
                });

            ScriptManager.GetInstance().ResMgr.LoadPrefab(tipsPanelAbName, tipsPanelAAName,
                (objs) =>
                {
                    if (objs != null)
                    {
                        m_tipsPanel = Instantiate(objs as GameObject, UIRoot.transform, false);
                        // The tips prefab must carry YKVideoScreenTipsPanel; it is registered
                        // under the Tips type before being hidden.
                        YKVideoScreenTipsPanel tipsPanel = m_tipsPanel.GetComponent<YKVideoScreenTipsPanel>();
                        YKVideoPageUIFactory.Ins.AddVideoUI(YKVideoPageUIFactory.VideoUIType.Tips,
                            tipsPanel);
                        SetActiveTarget(m_tipsPanel, false);
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoPreLoad, "Load tips UI Success");
                    }
                    else
                    {
                        DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoPreLoad, "Load tips UI Error");
                    }
                });

            ScriptManager.GetInstance().ResMgr.LoadPrefab(console2dAbName, console2dAAName,
                (objs) =>
                {
                    if (objs != null)
                    {
                        m_2d3dConsole = Instantiate(objs as GameObject, UIRoot.transform, false);
                        YK2d3dVideoConsole consoleHandler = m_2d3dConsole.GetComponent<YK2d3dVideoConsole>();
                        // CreateConsole runs before registration and hiding, so the prefab must
                        // carry YK2d3dVideoConsole. The panorama console gets the same call; the
                        // show console does not.
                        consoleHandler.CreateConsole();
                        YKVideoPageUIFactory.Ins.AddVideoUI(YKVideoPageUIFactory.VideoUIType.NormalConsole,
                            consoleHandler);
                        SetActiveTarget(m_2d3dConsole, false);
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoPreLoad, "Load 2d3d Console UI Success");
                    }
                    else
                    {
                        DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoPreLoad, "Load 2d3d Console UI Error");
                    }
                });

            ScriptManager.GetInstance().ResMgr.LoadPrefab(console2dAbName, consoleqixiuAAName,
                (objs) =>
                {
                    if (objs != null)
                    {
                        m_lanlarioConsole = Instantiate(objs as GameObject, UIRoot.transform, false);
                        // The show console's YKLanlaRioConsole is registered as found, without a
                        // CreateConsole step.
                        YKLanlaRioConsole consoleHandler = m_lanlarioConsole.GetComponent<YKLanlaRioConsole>();
                        YKVideoPageUIFactory.Ins.AddVideoUI(YKVideoPageUIFactory.VideoUIType.LanlarioConsole,
                            consoleHandler);
                        SetActiveTarget(m_lanlarioConsole, false);
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoPreLoad, "Load lanlario Console UI Success");
                    }
                    else
                    {
                        DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoPreLoad,"Load lanlario Console panel Error");
                    }
                });

            ScriptManager.GetInstance().ResMgr.LoadPrefab(console2dAbName, consolePanoramaAAName,
                (objs) =>
                {
                    if (objs != null)
                    {
                        m_panoramaConsole = Instantiate(objs as GameObject, UIRoot.transform, false);
                        YKPanoramaConsole consoleHandler = m_panoramaConsole.GetComponent<YKPanoramaConsole>();
                        // As with the 2D/3D console, the console is built before the factory
                        // receives it.
                        consoleHandler.CreateConsole();
                        YKVideoPageUIFactory.Ins.AddVideoUI(YKVideoPageUIFactory.VideoUIType.PanoramaConsole,
                            consoleHandler);
                        SetActiveTarget(m_panoramaConsole, false);
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoPreLoad, "Load Panorama Console UI Success");
                    }
                    else
                    {
                        DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoPreLoad,
                            "Load Panorama Console UI Error");
                    }
                });

            ScriptManager.GetInstance().ResMgr.LoadPrefab(screenDialogAbName,screenDialogAAName,
                (objs) =>
                {
                    if (objs != null)
                    {
                        m_screenDialog = Instantiate(objs as GameObject, UIRoot.transform, false);
                        YKVideoScreenDialogPanel dialog = m_screenDialog.GetComponent<YKVideoScreenDialogPanel>();
                        // InitScreenDialog receives null here, before the dialog is registered and
                        // hidden.
                        dialog.InitScreenDialog(null);
                        YKVideoPageUIFactory.Ins.AddVideoUI(YKVideoPageUIFactory.VideoUIType.Dialog, dialog);
                        SetActiveTarget(m_screenDialog, false);
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoPreLoad, "Load screen UI Success");
                    }
                    else
                    {
                        DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoPreLoad, "Load screen UI Error");
                    }
                });
        }

        /// <summary>
        /// Lets a missing object pass without reaching YKViewHelper; every caller in this class
        /// passes false.
        /// </summary>
        private void SetActiveTarget(GameObject obj, bool show)
        {
            if (obj == null)
            {
                return;
            }
            YKViewHelper.SetActiveUseChangeLayer(obj, show);
        }
    }
}
