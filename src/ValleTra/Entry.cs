/*
 * Boots the app from a persistent root object. Awake records the main thread, starts logging and a
 * stopwatch, adds an EventSystem, marks itself DontDestroyOnLoad and publishes itself as Instance.
 * If a StartUpLOGO is assigned, it sets up the VR camera and then starts the logo's progress,
 * passing RealEnterDORDATORApp as the callback. That callback runs Init, which cleans the cache,
 * adds managers to this object, initializes services and starts the TV API on a thread pool. The
 * core asset load started in AddManagers finishes by creating EnterScene and marking the
 * LoadCommonRes sub-progress done.
 */
using UnityEngine;
using System.Collections;
using galriLia;
using ValleTra.GALDELOR.Voice;

namespace ValleTra
{
    public class Entry : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake. Until then it is -1, which matches no managed thread id, so IsMainThread
        /// returns false.
        /// </summary>
        private static int _mainThreadId = -1;
        public static bool IsMainThread()
        {
            return System.Threading.Thread.CurrentThread.ManagedThreadId == _mainThreadId;
        }

        private static Entry _inst;
        public static Entry Instance
        {
            get { return _inst; }
        }

        public StartUpLOGO m_startUpLOGO;
        private bool m_inStartUpProgress;

        private int m_unvisibleLayerIndex = -1;

        public int UnvisibleLayerIndex
        {
            get
            {
                // NameToLayer gives -1 when the layer isn't defined, and in that case the lookup
                // repeats on every access.
                if (m_unvisibleLayerIndex == -1)
                {
                    m_unvisibleLayerIndex = LayerMask.NameToLayer("UnVisibleLayer");
                }
                return m_unvisibleLayerIndex;
            }
        }

        public bool InStartUpProgress
        {
            get
            {
                return m_inStartUpProgress;
            }
        }

        /// <summary>
        /// Both forwarders do nothing when no StartUpLOGO is assigned.
        /// </summary>
        public void DoneBootUpSubProgress(StartUpLOGO.StartUpProgress progress)
        {
            if (null != m_startUpLOGO)
            {
                m_startUpLOGO.DoneBootUpSubProgress(progress);
            }
        }

        public void StartBootUpSubProgressLog(StartUpLOGO.StartUpProgress progress)
        {
            if (null != m_startUpLOGO)
            {
                m_startUpLOGO.StartBootUpSubProgressLog(progress);
            }
        }
        private GameObject _cachedGO;
        private Transform _cachedTF;
        public GameObject CachedBootGameObject
        {
            get
            {
                return _cachedGO;
            }
        }

        void Awake()
        {
            // Recorded first so that IsMainThread is correct for everything Awake starts.
            _mainThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
            YKDebugerConfig.GetInstance().Init();
            DordatorLog.Initialize(this);
            LOG("Entry GameObject Awake");

            //临时添加event system
            var eventSystemGO = new GameObject("EditorEventSystem");
            eventSystemGO.AddComponent<UnityEngine.EventSystems.EventSystem>();

            //reset & start time watch
            YKDebugerConfig.stopwatch.Reset();
            YKDebugerConfig.stopwatch.Start();

            _cachedGO = gameObject;
            _cachedTF = transform;
            // Keeps this object, and every manager later added to it, alive across scene loads.
            DontDestroyOnLoad(_cachedGO);
            _inst = this;

            //StartUpProgress
            if (null != m_startUpLOGO)
            {
                StartCoroutine(LoadCamera());
            }
        }

        IEnumerator LoadCamera()
        {
            LOG("LoadCamera() SetUpCamera Start");
            // Waits for camera setup to finish before the logo's progress starts.
            yield return VRBase<UniformVR>.Inst.SetupCamera();
            LOG("LoadCamera() SetUpCamera Done");

            PrepareStartUpProgress();
        }

        private IEnumerator LoadCameraPrefab(string prefabPath, string instanceName)
        {
            // A null or empty path ends the coroutine without loading anything.
            if (prefabPath == null || prefabPath.Equals(string.Empty))
            {
                yield break;
            }
            ResourceRequest request = Resources.LoadAsync<GameObject>(prefabPath);
            yield return request;
            GameObject prefab = request.asset as GameObject;
            GameObject instance = Instantiate(prefab);
            instance.name = instanceName;
        }

        void PrepareStartUpProgress()
        {
            m_inStartUpProgress = true;
            // InStartUpProgress is true from here. Init runs only when the logo's progress invokes
            // the RealEnterDORDATORApp callback.
            m_startUpLOGO.StartProgress(RealEnterDORDATORApp);
        }

        void RealEnterDORDATORApp()
        {
            LOG("RealEnterDORDATORApp");

            Init();
            VRServiceManager.GetSystemInfoService().OnApplicationStart();
        }

        private void Init()
        {
            // 热更缓存目录
            mCachePath = Application.persistentDataPath;
            Input.multiTouchEnabled = false;
            ScriptManager.GetInstance().EntryController = this;
            DordatorConfig.Init();
            DomainUtils.ReSetUrl();
            // Runs after config init and before AddManagers, so a version change clears Unity's
            // cache before any asset loading starts.
            CleanCache();

            AddManagers();

            //初始化版本信息
            AppVersionService.Instance.Init();

            //Service初始化
            VRServiceManager.GlobalInitialize(_cachedGO);

            InitTVApi();
            VerifyEncAndDec.Initialize();

            //---debug panel
            if (!DORDATORReleaseMode.Ins.IsRelease)
            {
                GameObject debuggerOgj = Resources.Load<GameObject>("prefab/DebugPanel/YKDebugPanel");
                if (debuggerOgj != null)
                {
                    GameObject widgetLayer = YKRootReference.Ins.mUIWidgetLayer.gameObject;
                    GameObject tipsUIObj = GameObject.Instantiate(debuggerOgj, widgetLayer.transform);
                }
            }
            //---debug panel end
            string qa = UtilityTools.GetQAFlag();
            LOG("QA Flag=" + qa);
        }

        /// <summary>
        /// Clears Unity's cache when the stored version differs from the running one. The new
        /// version is stored only if clearing succeeded, so a failed clear is retried on the next
        /// launch.
        /// </summary>
        private void CleanCache()
        {
            string pref_last_version = PlayerPrefs.GetString("pref_last_version");
            string cur_version = VRServiceManager.GetSystemInfoService().LiteAppVersionName;
            if (pref_last_version != cur_version)
            {
                bool cleanDone = Caching.ClearCache();
                if (cleanDone)
                {
                    PlayerPrefs.SetString("pref_last_version", cur_version);
                }
            }
        }

        private void InitTVApi()
        {
            LOG("InitTVApi() Start");
            float starttime = Time.realtimeSinceStartup;
            TVApiService tvApiServices = VRServiceManager.GetTVApiService();
            // Initialize runs as a thread-pool task. The completion callback logs, checks the
            // system time and registers an Update action on GameObjectService, so OnInitTVApiDone
            // is sent from that update dispatch rather than directly from the callback.
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, param =>
            {
                tvApiServices.Initialize(3);
                return 0;
            },
            (handel, status, obj) =>
            {
                LOG("InitTVApi() Done");

                // check current time
                CurrentTimeProvider.get().CheckSystemTime();

                VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, param =>
                {
                    VRServiceManager.GetMessageService().SendMessage("OnInitTVApiDone", null);
                });
            },
            "Entry::Init");
        }

        //Add Manager （依赖生命周期的基础管理器启动在此类）
        private void AddManagers()
        {
            LOG("AddManagers() Start");

            SingletonMono<LanguageUtil>.Ins.Init();

            ScriptManager scriptMgr = ScriptManager.GetInstance();

            ValleTra.ClientAsset.DORDATORClientAssetBaseManager Instance = new ValleTra.ClientAsset.DORDATORClientAssetManager();
            Instance.InitClientAssetManager();
            scriptMgr.ResMgr = Instance;

            //load 沙盒房间模型
            Instance.LoadHallModel((System.Collections.Generic.List<Object> obj) =>
            {
                //沙盒场景 房间模型
                SandBoxManager.GetInstance.SetModelGameobj(obj);
            });

            // 启动过程计时
            StartBootUpSubProgressLog(StartUpLOGO.StartUpProgress.LoadCommonRes);
            // StartBootUpSubProgressLog here and DoneBootUpSubProgress in OnLoadCommonFinish
            // bracket the whole core asset load for the logo's timing.
            Instance.LoadCoreBootAsset(OnLoadCommonFinish);

            //scene manager
            scriptMgr.SceneLoaderManager = _cachedGO.AddComponent<VelteVio.YK_SceneLoaderManager>();

            //guide manager
            scriptMgr.GuideManager = _cachedGO.AddComponent<YKMiControlleGuideManager>();

            //native message manager
            scriptMgr.NativeMessageMgr = _cachedGO.AddComponent<NativeMessageManager>();

            //Image Manager
            ImageMgrMono imageMgr = _cachedGO.AddComponent<ImageMgrMono>();

            //CS Proxy Manager
            ProxyServer proxyServer = _cachedGO.AddComponent<ProxyServer>();

            //Video-----------------------------------
            //video pre load assets manager
            _cachedGO.AddComponent<ValleTra.VideoModule.VideoModulePreLoadAssetsManager>();

            //Video Manager
            _cachedGO.AddComponent<ValleTra.VideoModule.YKVideoPlayManagerFactory>();

            _cachedGO.AddComponent<LoopScrollViewCoroutineManager>();

            //解冻功能
            UnLockController unLockController = _cachedGO.AddComponent<UnLockController>();
            scriptMgr.UnLockController = unLockController;
            //Video-----------------------------------

            UnityVideoPlayerMachine.Ins.InitUnityVideoPlayerMachine();

            LOG("AddManagers() Done");
        }

        private void InitScene()
        {
            new EnterScene(_cachedGO);
        }

        //加载整个程序需要的准备资源的完成回调
        private void OnLoadCommonFinish()
        {
            // The entry scene is created before the LoadCommonRes step is reported done.
            InitScene();
            DoneBootUpSubProgress(StartUpLOGO.StartUpProgress.LoadCommonRes);
        }
        private string mCachePath = string.Empty;
        public string CachePath
        {
            get
            {
                return mCachePath;
            }
        }
        void LOG(string log)
        {
            // Prefixes each message with seconds since startup to three decimals, e.g.
            // "[12.345][InitTVApi() Done]".
            DordatorLog.LogInfo(YKDebugLogPrefix.s_Boot, string.Format("[{0:F3}][{1}]", Time.realtimeSinceStartup, log));
        }
    }
}
