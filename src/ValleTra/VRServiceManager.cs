/*
 * Keeps one lazily created instance of each service in a static field and hands it out through one
 * getter per service. Each getter uses double-checked locking with its own lock object, so
 * creating one service never waits on another service's lock. Many getters call Initialize(null)
 * right after Create, while still holding the lock. GlobalInitialize creates GameObjectService,
 * SystemInfoService, LoginService and StatisticService up front. PlayerService instances are kept
 * per type in a two-slot array that shares a single lock.
 */
using UnityEngine;

namespace ValleTra
{
    /// <summary>
    /// 各服务的统一入口，服务在第一次获取时创建
    /// </summary>
    internal class VRServiceManager
    {
        #region public_interface
        /// <summary>
        /// GameObjectService is initialized here with the scene GameObject because its getter never
        /// initializes it; this is the only shown call of its Initialize. The three calls after it
        /// discard their results and exist only to force creation and Initialize(null) at startup.
        /// </summary>
        public static void GlobalInitialize(GameObject gameObject)
        {
            GetGameObjectService().Initialize(gameObject);
            GetSystemInfoService();
            GetLoginService();
            GetStatisticService();
        }

        /// <summary>
        /// TVApiService is cached exactly as Create returns it; no Initialize call is made here.
        /// </summary>
        public static TVApiService GetTVApiService()
        {
            // The outer null check skips the lock once the instance exists. The inner check,
            // inside the lock, makes a second thread that also saw null reuse the instance the
            // first thread created instead of building another.
            if (mTVApiService == null)
            {
                lock (mLockTVApiService)
                {
                    if (mTVApiService == null)
                    {
                        mTVApiService = TVApiService.Create();
                    }
                }
            }
            return mTVApiService;
        }

        /// <summary>
        /// Other services' constructors call this getter, WebClientService among them. Such nested
        /// calls take a different lock object from the caller's getter, so they don't wait on a
        /// lock their own thread already holds.
        /// </summary>
        public static GameObjectService GetGameObjectService()
        {
            if (mGameObjectService == null)
            {
                lock (mLockGameObjectService)
                {
                    if (mGameObjectService == null)
                    {
                        mGameObjectService = GameObjectService.Create();
                    }
                }
            }
            return mGameObjectService;
        }

        /// <summary>
        /// Created, then initialized with a null parameter; the parameter is passed the same way
        /// for each getter below that calls Initialize(null).
        /// </summary>
        public static TimerService GetTimerService()
        {
            if (mTimerService == null)
            {
                lock (mLockTimerService)
                {
                    if (mTimerService == null)
                    {
                        mTimerService = TimerService.Create();
                        // Initialize runs inside the lock, so only the thread that created the
                        // instance runs it, and it runs once.
                        mTimerService.Initialize(null);
                    }
                }
            }
            return mTimerService;
        }

        /// <summary>
        /// WebClientService and each of its ten clients register message receivers here during
        /// their construction, so this service always exists by the time GetWebClientService
        /// returns.
        /// </summary>
        public static MessageService GetMessageService()
        {
            if (mMessageService == null)
            {
                lock (mLockMessageService)
                {
                    if (mMessageService == null)
                    {
                        mMessageService = MessageService.Create();
                        mMessageService.Initialize(null);
                    }
                }
            }
            return mMessageService;
        }

        /// <summary>
        /// Same lazy pattern as the other getters; the field and lock hold the barrage
        /// decompression service.
        /// </summary>
        public static ValleTra.Barrage.DeCompressBarrageService GetDeCompressDanmuService()
        {
            if (mDeCompressBarrageService == null)
            {
                lock (mLockDeCompressBarrageService)
                {
                    if (mDeCompressBarrageService == null)
                    {
                        mDeCompressBarrageService = ValleTra.Barrage.DeCompressBarrageService.Create();
                        mDeCompressBarrageService.Initialize(null);
                    }
                }
            }
            return mDeCompressBarrageService;
        }

        public static InteractiveScriptService GetInteractiveScriptService()
        {
            if (mInteractiveScriptService == null)
            {
                lock (mLockmInteractiveScriptService)
                {
                    if (mInteractiveScriptService == null)
                    {
                        mInteractiveScriptService = InteractiveScriptService.Create();
                        mInteractiveScriptService.Initialize(null);
                    }
                }
            }
            return mInteractiveScriptService;
        }

        /// <summary>
        /// The enum value is cast to an index into a two-slot array, so only types whose integer
        /// value is 0 or 1 fit. Any other value makes the array access throw
        /// IndexOutOfRangeException. One lock guards both slots, Create receives the type, and no
        /// Initialize call is made.
        /// </summary>
        public static brariVio.PlayerService GetPlayerService(brariVio.PlayerService.PlayerServiceType playerServiceType)
        {
            int index = (int)playerServiceType;
            if (mPlayerService[index] == null)
            {
                lock (mLockPlayerService)
                {
                    if (mPlayerService[index] == null)
                    {
                        mPlayerService[index] = brariVio.PlayerService.Create(playerServiceType);
                    }
                }
            }
            return mPlayerService[index];
        }

        /// <summary>
        /// Also created eagerly by GlobalInitialize, so after startup this getter normally takes
        /// only the fast path.
        /// </summary>
        public static SystemInfoService GetSystemInfoService()
        {
            if (mSystemInfoService == null)
            {
                lock (mLockSystemInfoService)
                {
                    if (mSystemInfoService == null)
                    {
                        mSystemInfoService = SystemInfoService.Create();
                        mSystemInfoService.Initialize(null);
                    }
                }
            }
            return mSystemInfoService;
        }

        /// <summary>
        /// Same pattern; also forced into existence by GlobalInitialize.
        /// </summary>
        public static StatisticService GetStatisticService()
        {
            if (mStatisticService == null)
            {
                lock (mLockStatisticService)
                {
                    if (mStatisticService == null)
                    {
                        mStatisticService = StatisticService.Create();
                        mStatisticService.Initialize(null);
                    }
                }
            }
            return mStatisticService;
        }

        /// <summary>
        /// Same pattern; also forced into existence by GlobalInitialize.
        /// </summary>
        public static LoginService GetLoginService()
        {
            if (mLoginService == null)
            {
                lock (mLockLoginService)
                {
                    if (mLoginService == null)
                    {
                        mLoginService = LoginService.Create();
                        mLoginService.Initialize(null);
                    }
                }
            }
            return mLoginService;
        }

        /// <summary>
        /// Nothing is cached or locked here; the call returns whatever IOSIAPService.SharedInstance
        /// holds each time.
        /// </summary>
        public static IOSIAPService GetIOSIAPService()
        {
            return IOSIAPService.SharedInstance;
        }

        public static VideoDownloadService GetVideoDownloadService()
        {
            if (mVideoDownloadService == null)
            {
                lock (mLockVideoDownloadService)
                {
                    if (mVideoDownloadService == null)
                    {
                        mVideoDownloadService = VideoDownloadService.Create();
                        mVideoDownloadService.Initialize(null);
                    }
                }
            }
            return mVideoDownloadService;
        }

        /// <summary>
        /// WebClientService clients queue every download through this pool, so it is created on the
        /// first download if it doesn't exist yet.
        /// </summary>
        public static ThreadPoolManagerService GetThreadPoolManagerService()
        {
            if (mThreadPoolManagerService == null)
            {
                lock (mLockThreadPoolManagerService)
                {
                    if (mThreadPoolManagerService == null)
                    {
                        mThreadPoolManagerService = ThreadPoolManagerService.Create();
                        mThreadPoolManagerService.Initialize(null);
                    }
                }
            }
            return mThreadPoolManagerService;
        }

        /// <summary>
        /// Unlike the other getters, Initialize is called here with no argument.
        /// </summary>
        public static ASRService GetASRService()
        {
            if (mASRService == null)
            {
                lock (mLockASRService)
                {
                    if (mASRService == null)
                    {
                        mASRService = ASRService.Create();
                        mASRService.Initialize();
                    }
                }
            }
            return mASRService;
        }

        public static LiveChatService GetLiveChatService()
        {
            if (mLiveChatService == null)
            {
                lock (mLockLiveChatService)
                {
                    if (mLiveChatService == null)
                    {
                        mLiveChatService = LiveChatService.Create();
                        mLiveChatService.Initialize(null);
                    }
                }
            }
            return mLiveChatService;
        }

        /// <summary>
        /// The instance comes from PageRefreshService.GetInstance rather than Create, and this
        /// class only caches it; no Initialize call is made.
        /// </summary>
        public static PageRefreshService GetPageRefreshService()
        {
            if (mPageRefreshService == null)
            {
                lock (mLockPageRefreshService)
                {
                    if (mPageRefreshService == null)
                    {
                        mPageRefreshService = PageRefreshService.GetInstance();
                    }
                }
            }
            return mPageRefreshService;
        }

        /// <summary>
        /// Building WebClientService creates its ten clients and calls GetMessageService and
        /// GetGameObjectService while this lock is held; those getters take their own locks. No
        /// Initialize call is made.
        /// </summary>
        public static WebClientService GetWebClientService()
        {
            if (mWebClientService == null)
            {
                lock (mLockWebClientService)
                {
                    if (mWebClientService == null)
                    {
                        mWebClientService = WebClientService.Create();
                    }
                }
            }
            return mWebClientService;
        }

        /// <summary>
        /// Create may return null, as the check below allows. In that case nothing is initialized
        /// and null is returned. Because the field stays null, the next call tries Create again.
        /// </summary>
        public static DeviceAdaptService GetDeviceAdaptService()
        {
            if (mDeviceAdaptService == null)
            {
                lock (mLockDeviceAdaptService)
                {
                    if (mDeviceAdaptService == null)
                    {
                        mDeviceAdaptService = DeviceAdaptService.Create();
                        if (mDeviceAdaptService != null)
                        {
                            mDeviceAdaptService.Initialize(null);
                        }
                    }
                }
            }
            return mDeviceAdaptService;
        }
        #endregion

        #region private_member
        /// <summary>
        /// Each service field is paired with the lock object beneath it, and each stays null until
        /// its getter first runs.
        /// </summary>
        private static TVApiService mTVApiService = null;
        private static object mLockTVApiService = new object();
        private static GameObjectService mGameObjectService = null;
        private static object mLockGameObjectService = new object();
        private static TimerService mTimerService = null;
        private static object mLockTimerService = new object();
        private static MessageService mMessageService = null;
        private static object mLockMessageService = new object();
        private static ValleTra.Barrage.DeCompressBarrageService mDeCompressBarrageService = null;
        private static object mLockDeCompressBarrageService = new object();
        private static InteractiveScriptService mInteractiveScriptService = null;
        private static object mLockmInteractiveScriptService = new object();
        /// <summary>
        /// One slot for each PlayerServiceType value of 0 or 1, filled on demand by
        /// GetPlayerService.
        /// </summary>
        private static brariVio.PlayerService[] mPlayerService = new brariVio.PlayerService[2];
        private static object mLockPlayerService = new object();
        private static SystemInfoService mSystemInfoService = null;
        private static object mLockSystemInfoService = new object();
        private static StatisticService mStatisticService = null;
        private static object mLockStatisticService = new object();
        private static LoginService mLoginService = null;
        private static object mLockLoginService = new object();
        private static VideoDownloadService mVideoDownloadService = null;
        private static object mLockVideoDownloadService = new object();
        private static ThreadPoolManagerService mThreadPoolManagerService = null;
        private static object mLockThreadPoolManagerService = new object();
        private static ASRService mASRService = null;
        private static object mLockASRService = new object();
        private static LiveChatService mLiveChatService = null;
        private static object mLockLiveChatService = new object();
        private static PageRefreshService mPageRefreshService = null;
        private static object mLockPageRefreshService = new object();
        private static WebClientService mWebClientService = null;
        private static object mLockWebClientService = new object();
        private static DeviceAdaptService mDeviceAdaptService = null;
        private static object mLockDeviceAdaptService = new object();
        #endregion
    }
}
