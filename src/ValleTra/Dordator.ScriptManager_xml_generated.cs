/*
 * Serves as one lazily created, process-wide registry of scene controllers, managers and services.
 * Some references are pushed in by other code through setters. Others are resolved on first read:
 * as components on CameraController.CameraView.MainCamera, as scene objects found by name or
 * hierarchy path, or as objects created or fetched from other singletons. A resolved value is
 * cached in its field, and a null result is looked up again on the next read. The camera-based
 * getters return null until CameraController and its view are assigned. The class also maps the
 * current video page type to a page string.
 */
using VelteVio;
using ValleTra;
using VRStandardAssets.Utils;
using UnityEngine;

namespace ValleTra {
    public class ScriptManager {
        //单例
        private static ScriptManager mInstance = null;
        /// <summary>
        /// Used only to guard the creation of mInstance.
        /// </summary>
        private static System.Object mLockInstance = new System.Object();

        //--------------------------------------------下面一层的依赖
        YK_SceneLoaderManager sceneLoaderManager;//某些高级拓展功能【比如QiyiVR_Assembly.cs】入口也依赖这个类控制全局的逻辑

        //【主程序】自定义次序（主控次序优先级：最高）
        AbstractCameraController mCameraController;
        global::VRStandardAssets.Utils.VRInput mMainCameraVrInput;
        AbstractPlatformVRInput mAbstractPlatformVRInput;//抽象vr输入控制器
        AbstractPlatformGuidance mPlatformGuidance;
        global::VRStandardAssets.Utils.VREyeRaycaster mMainCameraVrEyeRaycaster;
        TipManager mTipMgr;//Tip管理器
        NativeMessageManager mNativeMessageManager;//Native消息管理器
        YKMiControlleGuideManager mGuideManager;//小白用户引导管理
        ClientAsset.DORDATORClientAssetBaseManager mResMagr; // Resource manager

        TimerService mTimerMgr;
        CommonResource mCommonResource;

        SelectionRadial mCameraSelectionRadial;//【视线交互】径向条
        ActiveRadial mCameraActiveRadial;//【视线交互】层级覆盖控制
        Reticle mCameraReticle;//【视线交互】准星

        Opening mOpening; // 开场动画
        GameObject mVideoPlay = null;       //播放UI
        GameObject barrageDisplay = null;       //弹幕
        GameObject mUFOCanvas = null;
        YKUI.YKVideoPlayPageData mVideoPlayPageData;

        ControllerLaser mControllerLaser;

        Entry mEntryController;//入口界面
        DialogBox mDialogBox;
        AbstractLockController mLockController;

        //解锁界面
        AbstractLockController mUnLockController;
        MovieHallManager mMovieHallMgr;
        PanoramaFilterManager mPanoramaFilterMgr;

        // 为3D场景优化的逻辑
        ThreeDimensionScene mThreeDScene;
        
        /// <summary>
        /// A public field assigned from outside; this class never initialises it.
        /// </summary>
        public YKGameobjPool _ykPool;

        public SandBoxManager sanBoxMgr;

        /// <summary>
        /// Created along with the object and exposed without a setter, so callers change its fields
        /// in place.
        /// </summary>
        private YK_VideoMoudleConfig.ClickVideoItemStatistic m_episodeItemBackUp = new YK_VideoMoudleConfig.ClickVideoItemStatistic();

        private BasePermission mBasePermission = null;

        public ScriptManager() {
        }

        public static ScriptManager GetInstance() {
            // The outer check skips the lock once the instance exists; the inner check stops two
            // threads that both saw null from each creating an instance.
            if (mInstance == null) {
                lock (mLockInstance) {
                    if (mInstance == null) {
                        mInstance = new ScriptManager();
                    }
                }
            }
            return mInstance;
        }

        public YK_SceneLoaderManager SceneLoaderManager {
            get {
                return (sceneLoaderManager);
            }
            set {
                sceneLoaderManager = value;
            }
        }

        public AbstractCameraController CameraController {
            get {
                return (mCameraController);
            }
            set {
                mCameraController = value;
            }
        }

        public global::VRStandardAssets.Utils.VRInput MainCameraVrInput {
            /**2.2.10 强抓 （游戏相关【视线交互】时才访问，其他常规情况都不稳妥，因为挂饰的时序依赖问题还不稳定）*/
            get {
                // The chain stops at the first missing link and leaves the field null, so a read
                // made before the camera is ready returns null and a later read tries again.
                if (mMainCameraVrInput == null) {
                    if (CameraController != null) {
                        if (CameraController.CameraView) {
                            if (CameraController.CameraView.MainCamera != null) {
                                mMainCameraVrInput = CameraController.CameraView.MainCamera.GetComponent<global::VRStandardAssets.Utils.VRInput>();
                            }
                        }
                    }
                }
                return (mMainCameraVrInput);
            }
            set {
                mMainCameraVrInput = value;
            }
        }


        public AbstractPlatformVRInput AbstractPlatformVRInput {
            get {
                // Read-only and resolved the same way, through the GetComponent lookup on the main
                // camera.
                if (mAbstractPlatformVRInput == null) {
                    if (CameraController != null) {
                        if (CameraController.CameraView) {
                            if (CameraController.CameraView.MainCamera != null) {
                                mAbstractPlatformVRInput = CameraController.CameraView.MainCamera.GetComponent<AbstractPlatformVRInput>();
                            }
                        }
                    }
                }
                return (mAbstractPlatformVRInput);
            }
        }

        public AbstractPlatformGuidance AbstractPlatformGuidance {
            get {
                // Same lazy camera lookup as above; there is no setter, so the main camera's
                // component is the only source.
                if (mPlatformGuidance == null) {
                    if (CameraController != null) {
                        if (CameraController.CameraView) {
                            if (CameraController.CameraView.MainCamera != null) {
                                mPlatformGuidance = CameraController.CameraView.MainCamera.GetComponent<AbstractPlatformGuidance>();
                            }
                        }
                    }
                }
                return (mPlatformGuidance);
            }
        }


        public global::VRStandardAssets.Utils.VREyeRaycaster MainCameraVrEyeRaycaster {
            /**2.2.10 强抓 */
            get {
                // Same lookup as MainCameraVrInput; the setter can replace the cached component.
                if (mMainCameraVrEyeRaycaster == null) {
                    if (CameraController != null) {
                        if (CameraController.CameraView != null) {
                            if (CameraController.CameraView.MainCamera != null) {
                                mMainCameraVrEyeRaycaster = CameraController.CameraView.MainCamera.GetComponent<global::VRStandardAssets.Utils.VREyeRaycaster>();
                            }
                        }
                    }
                }
                return (mMainCameraVrEyeRaycaster);
            }
            set {
                mMainCameraVrEyeRaycaster = value;
            }
        }

        public TipManager TipMgr {
            get {
                return (mTipMgr);
            }
            set {
                mTipMgr = value;
            }
        }

        public NativeMessageManager NativeMessageMgr {
            get {
                return (mNativeMessageManager);
            }
            set {
                mNativeMessageManager = value;
            }
        }

        /**小白用户引导管理*/
        public YKMiControlleGuideManager GuideManager {
            get {
                return mGuideManager;
            }
            set {
                mGuideManager = value;
            }
        }

        public ClientAsset.DORDATORClientAssetBaseManager ResMgr {
            get {
                return mResMagr;
            }
            set {
                mResMagr = value;
            }
        }

        public TimerService TimerMgr {
            get {
                // Fetched from VRServiceManager on first read; a null result is requested again
                // next time.
                if (mTimerMgr == null) {

                    mTimerMgr = VRServiceManager.GetTimerService();
                }
                return (mTimerMgr);
            }
        }

        public CommonResource CommonRsc {
            get {
                // Created on first read, so this getter never returns null.
                if (mCommonResource == null) {
                    mCommonResource = new CommonResource();
                }
                return (mCommonResource);
            }
        }

        public global::VRStandardAssets.Utils.SelectionRadial CameraSelectionRadial {
            get {
                // Read-only lazy lookup on the main camera, with no setter.
                if (mCameraSelectionRadial == null) {
                    if (CameraController != null) {
                        if (CameraController.CameraView != null) {
                            if (CameraController.CameraView.MainCamera != null) {
                                mCameraSelectionRadial = CameraController.CameraView.MainCamera.GetComponent<global::VRStandardAssets.Utils.SelectionRadial>();
                            }
                        }
                    }
                }
                return (mCameraSelectionRadial);
            }
        }

        public global::VRStandardAssets.Utils.ActiveRadial CameraActiveRadial {
            get {
                // Set only from outside; unlike the selection radial, no camera lookup is done
                // here.
                return (mCameraActiveRadial);
            }
            set {
                mCameraActiveRadial = value;
            }
        }

        public global::VRStandardAssets.Utils.Reticle CameraReticle {
            get {
                return (mCameraReticle);
            }
            set {
                mCameraReticle = value;
            }
        }
        public Opening OpeningController {
            get {
                return mOpening;
            }
            set {
                mOpening = value;
            }
        }

        public GameObject VideoPlay {
            get {
                // GameObject.Find finds only active objects by this full hierarchy path, so while
                // the object is inactive or absent this returns null and searches again on each
                // read.
                if (mVideoPlay == null && GameObject.Find("3DPart/worldspaceUI/UIWidgetLayer/VideoPlay") != null)
                    mVideoPlay = GameObject.Find("3DPart/worldspaceUI/UIWidgetLayer/VideoPlay");
                return mVideoPlay;
            }
        }

        public GameObject BarrageDisplay {
            get {
                // Same path-based lookup and caching as VideoPlay, under the same UI layer.
                if (barrageDisplay == null && GameObject.Find("3DPart/worldspaceUI/UIWidgetLayer/BarrageDisplay") != null)
                    barrageDisplay = GameObject.Find("3DPart/worldspaceUI/UIWidgetLayer/BarrageDisplay");
                return barrageDisplay;
            }
        }

        public DordatorStaticVideoType GetDordaTorVideoStaticType {
            get {
                // The page data is fetched once and cast with as; this getter then reads it
                // without a null check, so the video play page data must be registered before it
                // is read.
                if (mVideoPlayPageData == null) {
                    mVideoPlayPageData = YKUI.YkDataManager.GetInstance().GetPageData(YKUI.YKPageType.YKVideoPlayPage) as YKUI.YKVideoPlayPageData;
                }
                return mVideoPlayPageData.GetVideoStaticType;
            }

        }

        public void GetVideoPlayHuDongYingXiaoWeiParams(ref string cid, ref int videotype, ref int videomode, ref int isalbum, ref int istheme) {
            // The defaults are written first so callers get them when no page data exists;
            // otherwise the page data overwrites them through the same refs.
            cid = string.Empty;
            videotype = 1;
            videomode = 2;
            isalbum = 0;
            istheme = 0;
            if (mVideoPlayPageData == null) {
                mVideoPlayPageData = YKUI.YkDataManager.GetInstance().GetPageData(YKUI.YKPageType.YKVideoPlayPage) as YKUI.YKVideoPlayPageData;
            }
            if (mVideoPlayPageData != null) {
                mVideoPlayPageData.GetVideoPlayHuDongYingXiaoWeiParams(ref cid, ref videotype, ref videomode, ref isalbum, ref istheme);
            }



        }


        //获取2.8大静态页
        public string GetDordaTorVideoStaticPageString {
            get {
                string pageStatus = string.Empty;
                // Unlisted types fall to default and give an empty string; NormalInteract and
                // PanoramaInteract share one value. It depends on the page-data precondition of
                // GetDordaTorVideoStaticType.
                switch (GetDordaTorVideoStaticType) {
                    case DordatorStaticVideoType.Live2d3d:
                        pageStatus = "2D_3Dlive_play";
                        break;
                    case DordatorStaticVideoType.Normal2d3d:
                        pageStatus = "2D_3D_play";
                        break;
                    case DordatorStaticVideoType.NormalPanorama:
                        pageStatus = "panorama_play";
                        break;
                    case DordatorStaticVideoType.LivePanorama:
                        pageStatus = "panoramalive_play";
                        break;
                    case DordatorStaticVideoType.LanlaRio:
                        pageStatus = "qishowlive_play";
                        break;
                    case DordatorStaticVideoType.NormalSport:
                        pageStatus = "sport_play";
                        break;
                    case DordatorStaticVideoType.SportLive:
                        pageStatus = "sport_live_play";
                        break;
                    case DordatorStaticVideoType.NormalInteract:
                    case DordatorStaticVideoType.PanoramaInteract:
                        pageStatus = "hd_full_ply";
                        break;
                    case DordatorStaticVideoType.BlackCatInteract:
                        pageStatus = "hd_vr_multiView";
                        break;
                    default:
                        break;

                }
                return pageStatus;
            }
        }

        public ControllerLaser DordaTorControllerLaser {
            get {
                if (mControllerLaser == null) {
                    // Goes through the shared instance's camera chain with no null checks, so
                    // CameraController, its CameraView and MainCamera must all exist before the
                    // first read.
                    mControllerLaser = (ScriptManager.GetInstance().CameraController.CameraView.MainCamera).GetComponent<ControllerLaser>();
                }
                return mControllerLaser;
            }
        }
        /// <summary>
        /// 许多逻辑（比如滤镜值设置）可能都在依赖这个状态值。
        /// </summary>
        public YK_VideoMoudleConfig.ClickVideoItemStatistic EpisodeItemBackUp {
            get {
                return m_episodeItemBackUp;
            }
        }

        public Entry EntryController {
            get {
                return mEntryController;
            }
            set {
                mEntryController = value;
            }
        }

        public DialogBox DialogBoxController {
            get {
                // Finds the object named dialog and caches its DialogBox; if the object lacks that
                // component, the lookup repeats on the next read.
                if (mDialogBox == null && GameObject.Find("dialog") != null) {
                    mDialogBox = GameObject.Find("dialog").GetComponent<DialogBox>();
                }
                return (mDialogBox);
            }
        }

        public AbstractLockController LockController {
            get {
                // Looks for the concrete LockController on the playerLocking object and stores it
                // as the abstract type; the result is null while that object is missing.
                if (mLockController == null && GameObject.Find("playerLocking") != null)
                    mLockController = GameObject.Find("playerLocking").GetComponent<LockController>();
                return (mLockController);
            }
        }

        public AbstractLockController UnLockController {
            get {
                // Only set from outside; no scene lookup backs it, unlike LockController.
                return (mUnLockController);
            }
            set {
                mUnLockController = value;
            }
        }


        public MovieHallManager MovieHallMgr {
            get {
                if (mMovieHallMgr == null) {
                    // Created with new on first read and kept for the life of this registry.
                    mMovieHallMgr = new MovieHallManager();
                }
                return mMovieHallMgr;
            }
        }


        public PanoramaFilterManager PanoramaFilterlMgr {
            get {
                if (mPanoramaFilterMgr == null) {
                    // Same create-on-first-read pattern as MovieHallMgr.
                    mPanoramaFilterMgr = new PanoramaFilterManager();

                }
                return mPanoramaFilterMgr;
            }
        }


        public ThreeDimensionScene ThreeDScene {
            get {
                if (mThreeDScene == null) {
                    // Copies ThreeDimensionScene.Instance when first read; if that is still null,
                    // it is read again next time.
                    mThreeDScene = ThreeDimensionScene.Instance;
                }
                return (mThreeDScene);
            }
        }


        public BasePermission MyBasePermission {
            get {
                if (mBasePermission == null) {
                    // Create and Initialize(null) run together once, so each later read returns
                    // the already-initialised object.
                    mBasePermission = BasePermission.Create();
                    mBasePermission.Initialize(null);
                }
                return mBasePermission;
            }
        }
    }
}
