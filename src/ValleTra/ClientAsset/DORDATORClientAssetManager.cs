/*
 * Loads Unity assets out of asset bundles behind one callback-based API. A load request first
 * resolves its bundle to a DORDATORAssetBundleInfo, which is reused from
 * mCurrentDORDATORAssetBundleList or created with a packaged path, a patch-file path or a pending
 * server download. If the asset is already cached, the request waits in a queue that a permanent
 * coroutine empties one item per frame. Otherwise the request joins the bundle's queue in
 * mAssetRequestInfos, and PrepareMakeAssetRequest moves the bundle through download,
 * LoadFromFileAsync and per-asset loading. Loads of "_patch" bundles made while the server
 * resource list is still requested are held back and replayed when that list arrives. Request
 * objects and wait holders are pooled and reused.
 */
namespace ValleTra.ClientAsset
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    // Summary:
    //     责任： 提供统一的资源加载接口，按照一定加载规则执行加载
    public class DORDATORClientAssetManager : DORDATORClientAssetBaseManager
    {
        /// <summary>
        /// Holds the arguments of a LoadAsset call that is put off while the server resource list
        /// request is running. Instances are recycled through mWaitFreeList.
        /// </summary>
        public class WaitForGetClientResListLoadAsset
        {
            public string abName;
            public System.Type assetType;
            public string assetName;
            public System.Action<UnityEngine.Object> onSuc;

            public WaitForGetClientResListLoadAsset()
            {

            }

            /// <summary>
            /// assetType is not cleared here. LoadAsset overwrites every field when it reuses the
            /// holder.
            /// </summary>
            public void Reset()
            {
                abName = assetName = string.Empty;
                onSuc = null;
            }
        }
        private DORDATORClientAssetPathManager mPathManager;
        private DORDATORClientAssetPatchCenterManager mPatchCenterManager;
        /// <summary>
        /// Set by LoadCoreBootAsset from the "res" bundle. It is null until then, or if that load
        /// returns no manifest.
        /// </summary>
        private UnityEngine.AssetBundleManifest mManiFest;
        /// <summary>
        /// Filled by the patch center during init. IsInPackageAssetBundle treats a bundle as not
        /// shipped in the package when any entry here contains its name.
        /// </summary>
        private List<string> mAssetBundleExcludeInPackage;

        /// <summary>
        /// Every bundle entry created by either load path. An entry leaves this list only through
        /// UnloadAssetBundle after a successful load.
        /// </summary>
        private List<DORDATORAssetBundleInfo> mCurrentDORDATORAssetBundleList;

        private DORDATORAssetCache mAssetCache;

        /// <summary>
        /// Pending asset requests for each bundle, keyed by the info object itself and kept in
        /// arrival order. AsyncLoadAssetList serves each list from its front.
        /// </summary>
        private Dictionary<DORDATORAssetBundleInfo, List<DORDATORAssetRequestInfo>> mAssetRequestInfos;
        /// <summary>
        /// Requests already satisfied from the asset cache. CallBackCachedAssetRequest delivers
        /// them one per frame.
        /// </summary>
        private List<DORDATORAssetRequestInfo> mCachedAssetRequestInfo;

        // check all bascic boot asset if load done
        [Flags]
        private enum BootAssetType
        {
            None = 0x00,
            YK_Common = 0x01,
            YK_ThreeDCommonShader = 0x02
        }
        /// <summary>
        /// Gets one bit as each boot bundle finishes. SetBootAssetDone fires the ready signal when
        /// both bits are set.
        /// </summary>
        private BootAssetType mBootAssetLoadFlag = BootAssetType.None;

        /// <summary>
        /// Loads put off until the server resource list answer arrives. mWaitFreeList holds emptied
        /// holders for reuse.
        /// </summary>
        private List<WaitForGetClientResListLoadAsset> mWaitAssetList;
        private List<WaitForGetClientResListLoadAsset> mWaitFreeList;
        // Set while a failed list answer is handled: its loads carry on with local data.
        private bool mResListFailed;

        //Sport
        private DORDATORSportLogoLoader mSportLoader;
        private DORDATORSportHallLoader mHallLoader;

        /// <summary>
        /// Pool of reset request objects. GenerateAssetRequestInfor refills them instead of
        /// allocating new ones.
        /// </summary>
        private List<DORDATORAssetRequestInfo> mUnUsedRequestInfor = new List<DORDATORAssetRequestInfo>();

        /// <summary>
        /// Exact, case-sensitive match on AssetBundleName that returns the first hit or null. Both
        /// load methods lowercase the name before calling it.
        /// </summary>
        public DORDATORAssetBundleInfo GetAbInfor(string abName)
        {
            DORDATORAssetBundleInfo result = null;
            for (int i = 0; i < mCurrentDORDATORAssetBundleList.Count; ++i)
            {
                DORDATORAssetBundleInfo info = mCurrentDORDATORAssetBundleList[i];
                if (abName.Equals(info.AssetBundleName))
                {
                    result = info;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// The list for a bundle is created on its first request. Appending keeps arrival order,
        /// which AsyncLoadAssetList follows.
        /// </summary>
        private void InsertAssetRequest(DORDATORAssetBundleInfo ab, DORDATORAssetRequestInfo request)
        {
            if (!mAssetRequestInfos.ContainsKey(ab))
            {
                mAssetRequestInfos.Add(ab, new List<DORDATORAssetRequestInfo>());
            }

            List<DORDATORAssetRequestInfo> assetLists = mAssetRequestInfos[ab];
            assetLists.Add(request);
        }

        private void InsertCachedAssetRequest(DORDATORAssetRequestInfo request)
        {
            if (request != null)
            {
                mCachedAssetRequestInfo.Add(request);
            }
        }

        /// <summary>
        /// The request is reset before it is pooled. GenerateAssetRequestInfor later gives it new
        /// data through SetData.
        /// </summary>
        private void PushToUnUsedRequestInfor(DORDATORAssetRequestInfo cyRequest)
        {
            if (cyRequest != null)
            {
                cyRequest.Reset();
                mUnUsedRequestInfor.Add(cyRequest);
            }
        }

        /// <summary>
        /// Takes the oldest pooled request when one exists, otherwise builds a new one. Either way
        /// the result carries the given name, type and callback.
        /// </summary>
        private DORDATORAssetRequestInfo GenerateAssetRequestInfor(string assetName, System.Type assetType, Action<UnityEngine.Object> callBack)
        {
            DORDATORAssetRequestInfo rlt = null;

            if (mUnUsedRequestInfor.Count > 0)
            {
                rlt = mUnUsedRequestInfor[0];
                mUnUsedRequestInfor.RemoveAt(0);
                rlt.SetData(assetName, assetType, callBack);
            }
            else
            {
                rlt = new DORDATORAssetRequestInfo(assetName, assetType, callBack);
            }

            return rlt;
        }
        /// <summary>
        /// The path manager is created first because the patch center is initialised with it. The
        /// request collections exist before the coroutine starts, because that coroutine reads
        /// mCachedAssetRequestInfo every frame.
        /// </summary>
        protected override void OnInitClientAssetManager()
        {
            mPathManager = new DORDATORClientAssetPathManager();
            mPathManager.InitPath(true);

            mPatchCenterManager = new DORDATORClientAssetPatchCenterManager();
            mPatchCenterManager.InitPatchCenter(this.mPathManager, this);

            mCurrentDORDATORAssetBundleList = new List<DORDATORAssetBundleInfo>();
            mAssetRequestInfos = new Dictionary<DORDATORAssetBundleInfo, List<DORDATORAssetRequestInfo>>();
            mCachedAssetRequestInfo = new List<DORDATORAssetRequestInfo>();

            mAssetCache = new DORDATORAssetCache();

            // This loop never ends, so cached callbacks keep being delivered for the manager's
            // lifetime.
            StartTargetCoroutine(CallBackCachedAssetRequest());

            mWaitAssetList = new List<WaitForGetClientResListLoadAsset>();
            mWaitFreeList = new List<WaitForGetClientResListLoadAsset>();

            // A list-done message replays the held-back loads, and a TV API init message starts
            // the server resource list request.
            VRServiceManager.GetMessageService().RegisterMessageReceiver("OnGetServerClinetResListDone", OnGetServerClientResListDone);
            VRServiceManager.GetMessageService().RegisterMessageReceiver("OnInitTVApiDone", OnInitTVApiDone);

            mAssetBundleExcludeInPackage = new List<string>();
            mPatchCenterManager.GetExecludeABList(mAssetBundleExcludeInPackage);
            mSportLoader = new DORDATORSportLogoLoader();
            mSportLoader.InitDORDATORSportLogoLoader(this);
            mHallLoader = new DORDATORSportHallLoader();
            mHallLoader.InitDORDATORSportLogoLoader(this);
        }

        /// <summary>
        /// ORs in the finished bit and checks whether both boot bits are set. For example,
        /// YK_Common finishing first gives 0x01 and nothing happens. The shader finishing next
        /// gives 0x03, which sends OnCommonResourcesReady and invokes doneCallBack.
        /// </summary>
        private void SetBootAssetDone(BootAssetType type, Action doneCallBack)
        {
            mBootAssetLoadFlag |= type;
            bool isLoadDone = CheckBootAssetDone(BootAssetType.YK_Common) && CheckBootAssetDone(BootAssetType.YK_ThreeDCommonShader);
            if (isLoadDone)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ClientAssetManager, "LoadCommonResources() Done");
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnCommonResourcesReady, null);
                if (doneCallBack != null)
                {
                    doneCallBack.Invoke();
                }
            }
        }

        /// <summary>
        /// True only when every bit of type is set in the flags. Passing None would always return
        /// true.
        /// </summary>
        private bool CheckBootAssetDone(BootAssetType type)
        {
            return (mBootAssetLoadFlag & type) == type;
        }

        /// <summary>
        /// Only a bundle in SucLoaded is unloaded. It is taken out of the list, unloaded with
        /// Unload(true), which also unloads objects loaded from it, and reset. Any other status, or
        /// an unknown name, is only logged.
        /// </summary>
        public override void UnloadAssetBundle(string abName)
        {
            DORDATORAssetBundleInfo info = this.GetAbInfor(abName);
            if (info != null)
            {
                if (info.Status == DORDATORAssetBundleInfo.ABStatus.SucLoaded)
                {
                    mCurrentDORDATORAssetBundleList.Remove(info);
                    if (info.TargetAssetBundle != null)
                    {
                        info.TargetAssetBundle.Unload(true);
                        DordatorLog.LogError(this.LogTag(), string.Format("UnloadAssetBundle() Unload(true) abName={0}", abName));
                    }
                    else
                    {
                        DordatorLog.LogError(this.LogTag(), string.Format("UnloadAssetBundle() AssetBundle is Null name={0}", abName));
                    }
                    info.Reset();
                }
                else
                {
                    DordatorLog.LogInfo(this.LogTag(), string.Format("UnloadAssetBundle() assetbundle isn't loaded status={0}", info.Status));
                }
            }
            else
            {
                DordatorLog.LogInfo(this.LogTag(), "UnloadAssetBundle() Can't Find AssetBundle with name=" + abName);
            }
        }
        /// <summary>
        /// The manifest comes from the "res" bundle first. Only inside its callback do the two boot
        /// bundles start, and they run concurrently. Each of their callbacks sets its flag whether
        /// or not an asset came back, so doneCallBack follows completion rather than success.
        /// </summary>
        public override void LoadCoreBootAsset(System.Action doneCallBack)
        {
            this.LoadAsset<UnityEngine.AssetBundleManifest>("res", "AssetBundleManifest", (UnityEngine.Object target) =>
            {
                mManiFest = target as UnityEngine.AssetBundleManifest;
                if (mManiFest == null)
                {
                    DordatorLog.LogError(LogTag(), "Load AssetBundleManifest Fatal Fail");
                }
                else
                {
                    DordatorLog.LogInfo(LogTag(), "Load AssetBundleManifest Success");
                }

                DordatorLog.LogInfo(YKDebugLogPrefix.s_Boot,
                string.Format("[{0:F3}][{1}]",
                    Time.realtimeSinceStartup,
                    "YKCommonAssetBundleName Start"));

                this.LoadAsset<Texture>("yk_common",
                    "launcherIconSignInEmpty", (UnityEngine.Object objs) =>
                    {
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_Boot,
                        string.Format("[{0:F3}][{1}]",
                            Time.realtimeSinceStartup,
                            "YKCommonAssetBundleName Done"));

                        DordatorLog.LogInfo(LogTag(), string.Format("Load Common {0} Done", BootAssetType.YK_Common));
                        this.SetBootAssetDone(BootAssetType.YK_Common, doneCallBack);
                    });

                // Load Commmon Shader For 3D Other Studio
                DordatorLog.LogInfo(YKDebugLogPrefix.s_Boot,
                    string.Format("[{0:F3}][{1}]",
                        Time.realtimeSinceStartup,
                        "CommonAssetBundleName Start"));
                this.LoadAsset<Shader>("threedpartcommon",
                    "GUITextByOpaque", (UnityEngine.Object obj) =>
                    {
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_Boot,
                        string.Format("[{0:F3}][{1}]",
                            Time.realtimeSinceStartup,
                            "CommonAssetBundleName End"));
                        DordatorLog.LogInfo(LogTag(), string.Format("Load Common {0} Done", BootAssetType.YK_ThreeDCommonShader));
                        if (obj != null)
                        {
                            DordatorLog.LogInfo(LogTag(), "================== SUC Common Shader Done ");
                        }
                        this.SetBootAssetDone(BootAssetType.YK_ThreeDCommonShader, doneCallBack);
                    });
            });
        }

        /// <summary>
        /// Converts T to a Type and forwards to the non-generic overload.
        /// </summary>
        public override void LoadAsset<T>(string abName, string assetName, Action<UnityEngine.Object> onSuc)
        {
            System.Type assetType = typeof(T);

            this.LoadAsset(abName, assetType, assetName, onSuc);
        }

        private void LoadAsset(string abName, System.Type assetType, string assetName, Action<UnityEngine.Object> onSuc)
        {
            // On invalid input the callback, if one exists, gets null right away and nothing is
            // queued.
            if (string.IsNullOrEmpty(abName)
                || string.IsNullOrEmpty(assetName)
                || onSuc == null)
            {
                DordatorLog.LogError(LogTag(), string.Format("LoadAsset->OnError abName={0},assetName={1},onCallBack={2}",
                    abName, assetName, onSuc == null));
                if (onSuc != null)
                {
                    onSuc.Invoke(null);
                }
                return;
            }

            bool hasGotAssetDirectly = false;
            // Lowercasing makes bundle lookups and file paths use a single case.
            abName = abName.ToLower();

            bool WaitForGetClientResList = false;

            // Names ending in "_patch" mark patchable bundles. These can come from a patch file,
            // from a server download or from the package.
            bool needPatch = abName.EndsWith("_patch");

            if (needPatch)
            {
                // While the list request is running, the call is stored and replayed by
                // OnGetServerClientResListDone. If the request has failed, it is restarted, and
                // this load goes on at once with local data.
                if (mPatchCenterManager.Status == ReqClientAssetListStatus.Requesting && !mResListFailed)
                {
                    WaitForGetClientResList = true;
                    WaitForGetClientResListLoadAsset clientAssetData = this.GetWaitForGetClientData();
                    clientAssetData.abName = abName;
                    clientAssetData.assetName = assetName;
                    clientAssetData.assetType = assetType;
                    clientAssetData.onSuc = onSuc;
                    this.mWaitAssetList.Add(clientAssetData);
                }
                else if (mPatchCenterManager.Status == ReqClientAssetListStatus.Fail)
                {
                    mPatchCenterManager.DoGetServerClientResList();
                }
            }

            if (WaitForGetClientResList)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ClientAssetManager, "LoadAsset-> Wait For GetCientResListDone");
                return;
            }

            // The first request for a bundle creates its entry, and later requests reuse that
            // entry.
            DORDATORAssetBundleInfo info = this.GetAbInfor(abName);
            if (info == null)
            {
                bool needChangeLoadType = false;
                abName = abName.ToLower();
                string assetPath = string.Empty;

                bool needDownLoad = false;
                bool needdbroundloa = false;
                // The patch center reports whether the bundle must be downloaded before use
                // (needDownLoad) or can be refreshed in the background while the current file is
                // loaded (needdbroundloa).
                mPatchCenterManager.CheckWaitForDownloadAssetBundle(abName, out needdbroundloa, out needDownLoad);
                if (needDownLoad)
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_ClientAssetManager, "LoadAsset:: NeedWaitForDownLoadFromServer Done");
                    needChangeLoadType = true;
                }
                else if (!needPatch)
                {
                    assetPath = GetFilePath(abName);
                }
                else
                {
                    // Prefers a patch file. Failing that, it uses the packaged copy unless the
                    // bundle is on the exclude list. With neither available, the bundle is
                    // switched to download.
                    assetPath = mPatchCenterManager.CheckPatchAbFileExist(abName);

                    bool inPackage = IsInPackageAssetBundle(abName);
                    if (inPackage && string.IsNullOrEmpty(assetPath))
                    {
                        assetPath = GetFilePath(abName);
                        DordatorLog.LogInfo(LogTag(), string.Format("LoadAsset:: Hasn't AbName={0},StreamPath={1}", abName, assetPath));
                    }

                    if (string.IsNullOrEmpty(assetPath))
                    {
                        DordatorLog.LogInfo(LogTag(), string.Format("LoadAsset:: Streaming And Local Not Exist AbName={0} Need to Download From Server", abName));
                        needChangeLoadType = true;
                    }
                }

                // When a download is needed, assetPath is still empty. OnDownloadAssetBundleOver
                // sets the real path later.
                info = new DORDATORAssetBundleInfo(abName, assetPath);
                info.PatchAble = needPatch;


                // ForceDownload with WaitForDownLoad makes PrepareMakeAssetRequest ask for a
                // download instead of reading a file.
                if (needChangeLoadType)
                {
                    info.LoadType = DORDATORAssetBundleInfo.ABLoadType.ForceDownload;
                    info.Status = DORDATORAssetBundleInfo.ABStatus.WaitForDownLoad;
                }
                else if(needdbroundloa)
                {
                    DordatorLog.LogInfo(LogTag(), string.Format("LoadAsset::TryDownloadAssetBundleFromServer Background to Download From Server ab={0}", info.AssetBundleName));
                    mPatchCenterManager.TryDownloadAssetBundleFromServer(info.AssetBundleName, false, string.Empty, string.Empty);
                }
                else
                {
                    DordatorLog.LogInfo(LogTag(), string.Format("LoadAsset::TryDownloadAssetBundleFromServer No Need Download From Server ab={0}", info.AssetBundleName));
                }

                DordatorLog.LogInfo(LogTag(), string.Format("LoadAsset::Create DORDATORAssetBundleInfo={0}", info.ToString()));

                mCurrentDORDATORAssetBundleList.Add(info);
            }
            else
            {
                // For a known bundle, a cache hit is not returned at once. It goes to the cached
                // queue, so the callback runs on a later frame.
                DORDATORAssetCacheItem item = mAssetCache.GetCacheItem(info, assetName, assetType);
                if (item != null)
                {
                    DORDATORAssetRequestInfo cacheRequest = this.GenerateAssetRequestInfor(assetName, assetType, onSuc);
                    cacheRequest.CacheTarget = item.Target;
                    hasGotAssetDirectly = true;
                    this.InsertCachedAssetRequest(cacheRequest);
                }
            }

            // A cache miss queues the request on the bundle and moves the bundle's state forward.
            if (!hasGotAssetDirectly)
            {
                DORDATORAssetRequestInfo request = this.GenerateAssetRequestInfor(assetName, assetType, onSuc);

                this.InsertAssetRequest(info, request);
                this.PrepareMakeAssetRequest(info);
            }
        }

        /// <summary>
        /// Works like LoadAsset but skips the "_patch" wait. An existing patch file is used only if
        /// its MD5 matches md5. Otherwise the bundle is downloaded from bundleURL.
        /// </summary>
        private void LoadAssetForOtherModule(string abName, System.Type assetType, string assetName, string bundleURL, string md5, Action<UnityEngine.Object> onDone)
        {
            if (string.IsNullOrEmpty(abName)
               || string.IsNullOrEmpty(assetName)
               || onDone == null)
            {
                DordatorLog.LogError(LogTag(), string.Format("LoadAsset->OnError abName={0},assetName={1},onSuc={2}",
                    abName, assetName, onDone == null));
                if (onDone != null)
                {
                    onDone.Invoke(null);
                }
                return;
            }

            bool hasGotAssetDirectly = false;

            abName = abName.ToLower();

            DORDATORAssetBundleInfo info = this.GetAbInfor(abName);
            if (info == null)
            {
                // here we need to check again if we need to update
                string assetPath = mPatchCenterManager.CheckPatchAbFileExist(abName);
                bool needForceDownload = true;
                // The hash covers the whole file and is written as lowercase hex with the dashes
                // removed. For example, bytes AB 01 become "AB-01" and then "ab01". It is compared
                // case-sensitively with md5, so a mismatch, an unreadable file or a missing file
                // forces a download.
                if (!string.IsNullOrEmpty(assetPath) && System.IO.File.Exists(assetPath))
                {
                    using (System.Security.Cryptography.MD5 algorithm = System.Security.Cryptography.MD5.Create())
                    {
                        byte[] data = System.IO.File.ReadAllBytes(assetPath);
                        if (data != null)
                        {
                            byte[] hash = algorithm.ComputeHash(data);
                            string md5Local = BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
                            if (md5Local.Equals(md5))
                            {
                                needForceDownload = false;
                            }
                            else
                            {
                                needForceDownload = true;
                            }

                            DordatorLog.LogInfo(LogTag(), string.Format("LoadAssetForOtherModule() scriptmd5={0},localmd5={1},needforcedownload={2}", md5, md5Local, needForceDownload));
                        }
                        else
                        {
                            needForceDownload = true;
                        }
                    }
                }

                if (needForceDownload)
                {
                    DordatorLog.LogInfo(LogTag(), "LoadAssetForOtherModule() Start downloading...");
                    
                    // The entry starts with bundleURL as its path. The download call passes the
                    // URL and md5 with the flag set to true.
                    info = new DORDATORAssetBundleInfo(abName, bundleURL);
                    info.LoadType = DORDATORAssetBundleInfo.ABLoadType.ForceDownload;
                    info.Status = DORDATORAssetBundleInfo.ABStatus.WaitForDownLoad;
                    mCurrentDORDATORAssetBundleList.Add(info);
                    mPatchCenterManager.TryDownloadAssetBundleFromServer(info.AssetBundleName, true, bundleURL, md5);
                }
                else
                {
                    info = new DORDATORAssetBundleInfo(abName, assetPath);
                    mCurrentDORDATORAssetBundleList.Add(info);
                    DordatorLog.LogInfo(LogTag(), "LoadAssetForOtherModule() No need to download...");
                }
            }
            else
            {
                DORDATORAssetCacheItem item = mAssetCache.GetCacheItem(info, assetName, assetType);
                if (item != null)
                {
                    DORDATORAssetRequestInfo cacheRequest = this.GenerateAssetRequestInfor(assetName, assetType, onDone);
                    cacheRequest.CacheTarget = item.Target;
                    hasGotAssetDirectly = true;
                    this.InsertCachedAssetRequest(cacheRequest);
                }
            }

            if (!hasGotAssetDirectly)
            {
                DORDATORAssetRequestInfo request = this.GenerateAssetRequestInfor(assetName, assetType, onDone);

                this.InsertAssetRequest(info, request);
                this.PrepareMakeAssetRequest(info);
            }
        }

        /// <summary>
        /// Returns false when any excluded entry contains abName as a substring. For example,
        /// abName "ui" with the excluded entry "buildui" gives false. An empty name also gives
        /// false.
        /// </summary>
        private bool IsInPackageAssetBundle(string abName)
        {
            if (string.IsNullOrEmpty(abName))
            {
                DordatorLog.LogError(LogTag(), "IsInPackageAssetBundle() abName=null");
                return false;
            }

            bool rlt = true;
            for (int i = 0; i < this.mAssetBundleExcludeInPackage.Count; ++i)
            {
                string ab = this.mAssetBundleExcludeInPackage[i];
                if (ab.IndexOf(abName) != -1)
                {
                    rlt = false;
                    break;
                }
            }
            return rlt;
        }

        /// <summary>
        /// Reuses the oldest free holder when there is one.
        /// </summary>
        private WaitForGetClientResListLoadAsset GetWaitForGetClientData()
        {
            if (mWaitFreeList.Count > 0)
            {
                WaitForGetClientResListLoadAsset data = mWaitFreeList[0];
                mWaitFreeList.RemoveAt(0);
                return data;
            }

            return new WaitForGetClientResListLoadAsset();
        }

        /// <summary>
        /// Once the TV API is ready, the server resource list is requested. Its answer comes back
        /// as the OnGetServerClinetResListDone message.
        /// </summary>
        private void OnInitTVApiDone(object obj)
        {
			mPatchCenterManager.DoGetServerClientResList();
        }

        /// <summary>
        /// Replays every held-back load in order. The flag matters because a replayed load can
        /// restart a failed request and set the status back to Requesting. Without the flag that
        /// load would be queued again onto the list this loop is draining.
        /// </summary>
        private void OnGetServerClientResListDone(object param)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ClientAssetManager, "DoGetServerClientResList->OnGetServerClientResListDone() Need Pop WaitLoadAsset List");
            // After a failed answer the first load restarts the request, and none waits for it.
            mResListFailed = mPatchCenterManager.Status == ReqClientAssetListStatus.Fail;
            //GetSportLogoConfig
            mSportLoader.GetSportLogoConfig();
            mHallLoader.GetHallConfig();

            // Each holder is reset and returned to the free pool after its load has been replayed.
            while (mWaitAssetList.Count > 0)
            {
                WaitForGetClientResListLoadAsset info = mWaitAssetList[0];
                if (info != null)
                {
                    this.LoadAsset(info.abName, info.assetType, info.assetName, info.onSuc);
                }
                info.Reset();
                mWaitFreeList.Add(info);
                mWaitAssetList.RemoveAt(0);
            }
            // Cleared so later "_patch" loads wait for a running request again.
            mResListFailed = false;
        }

        /// <summary>
        /// Called when a bundle download finishes. On success, only a bundle still in
        /// WaitForDownLoad gets the new path and starts a file load. On failure, setting the load
        /// type to Local and the status to None sends PrepareMakeAssetRequest down its file-load
        /// branch. If no local copy exists, every queued callback gets null.
        /// </summary>
        public void OnDownloadAssetBundleOver(string abName, string targetPath, bool suc)
        {
            // Notify async coroutine download asset bundle resource
            DORDATORAssetBundleInfo info = this.GetAbInfor(abName);
            if (info == null)
            {
                DordatorLog.LogError(this.LogTag(), string.Format("OnDownloadAssetBundleOver() Can't Find AbInfo Name={0}", abName));
                return;
            }
            if (suc)
            {
                DordatorLog.LogInfo(this.LogTag(), string.Format("OnDownloadAssetBundleOver() Suc abInfo={0}", info.ToString()));
                if (info.Status == DORDATORAssetBundleInfo.ABStatus.WaitForDownLoad)
                {
                    DordatorLog.LogInfo(this.LogTag(), string.Format("OnDownloadAssetBundleOver() Start To Load AssetBundle From Local Path={0}", targetPath));
                    info.Status = DORDATORAssetBundleInfo.ABStatus.Loading;
                    info.SetFilePath(targetPath);
                    this.StartLoadDORDATORAssetBundle(info);
                }
                else
                {
                    DordatorLog.LogError(this.LogTag(), string.Format("OnDownloadAssetBundleOver() Suc abInfo={0} Invalid", info.ToString()));
                }
            }
            else
            {
                bool needTryLocal = this.TryUseLocalAssetBundle(info);
                DordatorLog.LogInfo(this.LogTag(), string.Format("OnDownloadAssetBundleOver() Fail abInfo={0},needTryLocal={1}", info.ToString(), needTryLocal));
                if (needTryLocal)
                {
                    DordatorLog.LogInfo(this.LogTag(), string.Format("OnDownloadAssetBundleOver() Re-Try Load Local AssetBundle"));
                    info.LoadType = DORDATORAssetBundleInfo.ABLoadType.Local;
                    info.Status = DORDATORAssetBundleInfo.ABStatus.None;
                    this.PrepareMakeAssetRequest(info);
                }
                else
                {
                    DordatorLog.LogInfo(this.LogTag(), string.Format("OnDownloadAssetBundleOver() Fail LoadAssetBundle Fail AbInfo={0}", info.ToString()));
                    NotifyAssetBundleLoadDone(info, false);
                }
            }
        }

        /// <summary>
        /// Only patchable bundles that were forced to download can fall back. True when a patch
        /// file exists or the bundle ships in the package. The packaged path computed here is
        /// stored on info.
        /// </summary>
        private bool TryUseLocalAssetBundle(DORDATORAssetBundleInfo info)
        {
            bool rlt = false;
            if (info.PatchAble && info.LoadType == DORDATORAssetBundleInfo.ABLoadType.ForceDownload)
            {
                string url = mPatchCenterManager.CheckPatchAbFileExist(info.AssetBundleName);
                if (string.IsNullOrEmpty(url))
                {
                    bool inPackage = IsInPackageAssetBundle(info.AssetBundleName);
                    if (inPackage)
                    {
                        url = GetFilePath(info.AssetBundleName);
                        info.SetFilePath(url);
                        rlt = true;
                    }
                }
                else
                {
                    //在Persistent目录下有Patch文件，这里的不用处理，之前过程已经处理过了
                    rlt = true;
                }
            }

            return rlt;
        }

        /// <summary>
        /// The "res" manifest bundle sits directly under the packaged asset path. Any other bundle
        /// sits in a folder of its own name. For example, "yk_common" becomes InPackageAssetPath +
        /// "yk_common/yk_common.unity3d".
        /// </summary>
        private string GetFilePath(string abName)
        {
            if (abName.Equals("res"))
            {
                return string.Format("{0}{1}", mPathManager.InPackageAssetPath, abName);
            }

            return string.Format("{0}{1}/{1}{2}",mPathManager.InPackageAssetPath, abName, ".unity3d");
        }

        public override void LoadAssets<T>(string abName, string[] assetName, Action<UnityEngine.Object[]> onSuc)
        {
        }

        /// <summary>
        /// Converts T to a Type and forwards to the private overload.
        /// </summary>
        public override void LoadAssetForOtherModule<T>(string abName, string assetName, string bundleurl, string bundlemd5, Action<UnityEngine.Object> onCallBack)
        {
            System.Type assetType = typeof(T);

            this.LoadAssetForOtherModule(abName, assetType, assetName, bundleurl, bundlemd5, onCallBack);
        }

        /// <summary>
        /// Acts on the bundle status. A loaded bundle serves its queue now, and a bundle waiting
        /// for download asks the patch center for it. A bundle in Loading is left alone because the
        /// running load will notify when done. Any other status, such as None or FailInvalid,
        /// starts a file load.
        /// </summary>
        private void PrepareMakeAssetRequest(DORDATORAssetBundleInfo abInfo)
        {
            DordatorLog.LogInfo(LogTag(), string.Format("PrepareMakeAssetRequest() Status={0},info={1}", abInfo.Status, abInfo.ToString()));

            if (abInfo.Status == DORDATORAssetBundleInfo.ABStatus.SucLoaded)
            {
                DordatorLog.LogInfo(LogTag(), string.Format("PrepareMakeAssetRequest() SucLoaded info={0}", abInfo.ToString()));
                NotifyAssetBundleLoadDone(abInfo, true);
            }
            else if (abInfo.Status == DORDATORAssetBundleInfo.ABStatus.WaitForDownLoad)
            {
                DordatorLog.LogInfo(LogTag(), string.Format("PrepareMakeAssetRequest() WaitForDownLoad info={0}", abInfo.ToString()));
                mPatchCenterManager.TryDownloadAssetBundleFromServer(abInfo.AssetBundleName, false, string.Empty, string.Empty);
            }
            else if (abInfo.Status != DORDATORAssetBundleInfo.ABStatus.Loading)
            {
                DordatorLog.LogInfo(LogTag(), string.Format("PrepareMakeAssetRequest() Loading info={0}", abInfo.ToString()));
                abInfo.Status = DORDATORAssetBundleInfo.ABStatus.Loading;
                this.StartLoadDORDATORAssetBundle(abInfo);
            }
        }

        /// <summary>
        /// Runs AsynLoadAssetBundle as a coroutine through StartTargetCoroutine.
        /// </summary>
        private void StartLoadDORDATORAssetBundle(DORDATORAssetBundleInfo info)
        {
            this.StartTargetCoroutine(this.AsynLoadAssetBundle(info));
        }

        /// <summary>
        /// 用来控制QIYIAssetBundle加载之后，调用回调要延后一帧，避免一些额外的逻辑
        /// </summary>
        /// <returns></returns>
        private IEnumerator CallBackCachedAssetRequest()
        {
            // Each pass waits a frame first, so a cached result is delivered no sooner than the
            // next frame, and at most one per frame.
            while (true)
            {
                yield return null;
                if (mCachedAssetRequestInfo.Count > 0)
                {
                    mCachedAssetRequestInfo[0].TrigerCallBack(mCachedAssetRequestInfo[0].CacheTarget);
					PushToUnUsedRequestInfor(mCachedAssetRequestInfo[0]);
                    mCachedAssetRequestInfo.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Loads from info.FileUrl. A null bundle marks the entry FailInvalid and fails its
        /// requests. A later request for that bundle then tries a file load again through
        /// PrepareMakeAssetRequest.
        /// </summary>
        private IEnumerator AsynLoadAssetBundle(DORDATORAssetBundleInfo info)
        {
            DordatorLog.LogInfo(LogTag(), string.Format("AsynLoadAssetBundle() Start Real LoadFromFileAsync Name={0}", info.AssetBundleName));
            AssetBundleCreateRequest req = AssetBundle.LoadFromFileAsync(info.FileUrl);

            yield return req;
            DordatorLog.LogInfo(LogTag(), string.Format("AsynLoadAssetBundle() End Real LoadFromFileAsync Name={0}", info.AssetBundleName));
            if (req.assetBundle == null)
            {
                DordatorLog.LogError(LogTag(), string.Format("AsynLoadAssetBundle() Fatal Error OnAssetBundleLoadFail Fail Infor={0}", info.ToString()));
                info.Status = DORDATORAssetBundleInfo.ABStatus.FailInvalid;
                this.NotifyAssetBundleLoadDone(info, false);
            }
            else
            {
                DordatorLog.LogInfo(LogTag(), string.Format("AsynLoadAssetBundle() OnAssetBundleLoadSuc Suc Infor={0}", info.ToString()));
                info.Status = DORDATORAssetBundleInfo.ABStatus.SucLoaded;
                info.SetAssetBundle(req.assetBundle);
                this.NotifyAssetBundleLoadDone(info, true);
            }
        }

        /// <summary>
        /// On success, IsLoadingAsset makes sure only one AsyncLoadAssetList runs per bundle.
        /// Requests added while it runs go onto the same list and are served by that coroutine.
        /// </summary>
        private void NotifyAssetBundleLoadDone(DORDATORAssetBundleInfo info, bool suc)
        {
            DordatorLog.LogInfo(LogTag(), string.Format("NotifyAssetBundleLoadDone() Name={0},Suc={1}", info.ToString(), suc));
            if (!mAssetRequestInfos.ContainsKey(info)
                || mAssetRequestInfos[info].Count == 0)
            {
                DordatorLog.LogInfo(LogTag(), "NotifyAssetBundleLoadDone() Has No AssetRequest In this Bundle");
            }
            else if (suc)
            {
                if (!info.IsLoadingAsset)
                {
                    DordatorLog.LogInfo(LogTag(), string.Format("NotifyAssetBundleLoadDone() Try Load To AssetRequest In this Bundle={0}", info.AssetBundleName));
                    info.IsLoadingAsset = true;
                    this.StartTargetCoroutine(this.AsyncLoadAssetList(info));
                    
                }
                else
                {
                    DordatorLog.LogInfo(LogTag(), string.Format("NotifyAssetBundleLoadDone() AssetRequest IsWorking In this Bundle={0}", info.AssetBundleName));
                }
            }
            else
            {
                DordatorLog.LogInfo(LogTag(), string.Format("NotifyAssetBundleLoadDone() Trigger AssetRequest CallBack(null)"));
                // On failure each callback gets null, and the requests are removed from the list.
                List<DORDATORAssetRequestInfo> list = mAssetRequestInfos[info];
                // Copying and clearing before the callbacks run means a callback that calls
                // LoadAsset again adds to an empty list rather than to this loop.
                DORDATORAssetRequestInfo[] failedList = list.ToArray();
                list.Clear();
                for (int i = 0; i < failedList.Length; ++i)
                {
                    failedList[i].TrigerCallBack(null);
                    PushToUnUsedRequestInfor(failedList[i]);
                }
            }
        }

        /// <summary>
        /// Loads the front request, hands over the asset, removes the request, caches the asset and
        /// recycles the request. It stops and clears IsLoadingAsset once the list is empty. A null
        /// asset is still passed to the callback and cached.
        /// </summary>
        private IEnumerator AsyncLoadAssetList(DORDATORAssetBundleInfo ab)
        {
            yield return null;//延迟一帧，为了解决2次loadFromfile可能会串logo的问题
            List<DORDATORAssetRequestInfo> reqList = mAssetRequestInfos[ab];
            if (ab.TargetAssetBundle == null)
            {
                DordatorLog.LogError(LogTag(), string.Format("AsyncLoadAssetList() Fatal Error AssetBunldeInfo={0},Unity's AssetBundle is Null", ab.AssetBundleName));
                yield break;
            }
            UnityEngine.AssetBundle assetBundle = ab.TargetAssetBundle;
            while(true)
            {
                DORDATORAssetRequestInfo req = reqList[0];
                string assetName = req.AssetName;
                DordatorLog.LogDebug(LogTag(), "AsyncLoadAssetList() Try Load Asset=" + assetName + " count=" + reqList.Count + "," + ab.AssetBundleName + " " + mAssetRequestInfos[ab].Count);
                AssetBundleRequest unityRequest = assetBundle.LoadAssetWithSubAssetsAsync(assetName, req.AssetType);
                yield return unityRequest;
                DordatorLog.LogDebug(LogTag(), "AsyncLoadAssetList() Done Try Load Asset=" + assetName  + " count=" + reqList.Count + "," + ab.AssetBundleName + " " + mAssetRequestInfos[ab].Count);
                if (unityRequest.asset == null)
                {
                    DordatorLog.LogError(LogTag(), string.Format("AsyncLoadAssetList() Asset is Null assetName={0},AB={1}", req.AssetName, ab.AssetBundleName));
                }
                UnityEngine.Object loadedAsset = unityRequest.asset;
                req.TrigerCallBack(loadedAsset);
				// The request is removed after its callback, and the count is read afterwards.
				// Requests a callback adds are therefore served in this same loop.
				reqList.Remove(req);
				// The cache key is bundle, name and type. A later LoadAsset with the same three
				// values is served from the cache.
				mAssetCache.AddCacheItem(ab, req.AssetName, req.AssetType, loadedAsset);
				// Pooled only after its name and type have been read for the cache entry.
				PushToUnUsedRequestInfor(req); 
                int assetCount = reqList.Count;
                if (assetCount == 0)
                {
                    DordatorLog.LogInfo(LogTag(), "AsyncLoadAssetList() Try Load To AssetRequest In this Finish Bundle=" + ab.AssetBundleName);
                    ab.IsLoadingAsset = false;
                    yield break;
                }
            }
        }

        /// <summary>
        /// teamId must parse as an int. Otherwise the call is logged and func is never called.
        /// </summary>
        public override void LoadSmallSportLogo(string teamId, Action<UnityEngine.Object> func)
        {
            int nTeamId = 0;
            if (int.TryParse(teamId, out nTeamId))
            {
                this.mSportLoader.LoadSmallSportLogo(nTeamId, func);
            }
            else
            {
                DordatorLog.LogError(this.LogTag(), "LoadSmallSportLogo() Input TeamId is Invalid:" + teamId);
            }
        }
        /// <summary>
        /// Passes the request straight to the hall loader.
        /// </summary>
        public override void LoadHallModel(Action<List<UnityEngine.Object>> func)
        {
            this.mHallLoader.LoadHallModule(func);
        }
        /// <summary>
        /// Passes the module id and callback straight to the hall loader.
        /// </summary>
        public override void LoadHallModelLogo(string moduleId, Action<UnityEngine.Object> func)
        {
            this.mHallLoader.LoadHallLogo(moduleId, func);
        }
    }
}
