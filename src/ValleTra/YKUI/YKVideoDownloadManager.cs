/*
 * Acts as a lazily created singleton that holds four things for offline caching of the video
 * currently on the play page: the downloadable video and audio stream lists, the stream the user
 * picked, and the download items in progress. TryDownloadVideoFormVideoPlayPage builds a
 * TryDownloadItemInputData, either straight from the current album meta or after fetching the
 * episode meta asynchronously. It then hands the data to TryDownload, which starts a
 * YKDownLoadCoreItem only when no tracked item already has equal data. The selected stream from
 * SetCurSelectedStreamItemData is copied into each request at the moment it is built.
 * CheckStorageAndNetWork checks free space and then network reachability before it reports to its
 * callback. The loading animation is started at the beginning of these flows and stopped on their
 * early-exit, failure and duplicate paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using brariVio;
using VideoStream = brariVio.VideoStream;
using LibDordatorPlayerTypes;

/// <summary>
/// 缓存管理
/// </summary>

namespace ValleTra.YKUI
{
    public class YKVideoDownloadManager
    {
        private static YKVideoDownloadManager mInstance = null;
        private VideoStreamData mSelectVideoStreamItem = null;
        /// <summary>
        /// PlayerPrefs key for the first-offline-cache flag; only the values 0 (unset) and 1 are
        /// used.
        /// </summary>
        private string mSaveFirstDownloadKey = "Downloadfirstsuc";
        
        //当前Downloadable视频流版本和音频流版本
        private List<VideoStreamData> mCurVideoStreamList = new List<VideoStreamData>();
        private List<AudioStreamData> mCurAudioStreamList = new List<AudioStreamData>();
        //当前的下载流程，为了保证不重复下载
        private List<YKDownLoadCoreItem> mCurDownloadItems = new List<YKDownLoadCoreItem>();
        /// <summary>
        /// An instance made with this constructor is not subscribed to the shutdown messages; only
        /// the Ins getter registers them.
        /// </summary>
        public YKVideoDownloadManager() { }
        //是否已经进行过首次离线缓存
        public bool IsFirstDownloadSuc
        {
            // Returns true while the key has never been written, because the default 0 counts as
            // "not yet done". After the setter has run once, it returns false.
            get
            {
                int value = PlayerPrefs.GetInt(mSaveFirstDownloadKey, 0);
                return value == 0;
            }
            set
            {
                // Writes 1 whatever value is assigned, so assigning either true or false marks the
                // first cache as done.
                PlayerPrefs.SetInt(mSaveFirstDownloadKey, 1);
            }
        }

        public static YKVideoDownloadManager Ins
        {
            get
            {
                // Created on first access, and the message registration runs only here, so it
                // happens exactly once for the singleton.
                if (mInstance == null)
                {
                    mInstance = new YKVideoDownloadManager();
                    mInstance.OnRegisterShutDownItems();
                }
                return mInstance;
            }
        }

        private void OnRegisterShutDownItems()
        {
            // Both entering playback and shutting a video down route to ShutDownAllItem, which
            // force-stops and forgets every download item in progress.
            VRServiceManager.GetMessageService().RegisterMessageReceiver("OnVideoBeforeEnterPlay", OnNeedToShutDownItems);
            VRServiceManager.GetMessageService().RegisterMessageReceiver("OnVideoShutDown", OnNeedToShutDownItems);
        }

        private void OnNeedToShutDownItems(object obj)
        {
            ShutDownAllItem();
        }

        public void UpdateVideoStreamAndAudioList(IBitStreamDownLoad bitstream)
        {
            // The shared lists are cleared and refilled in place, so references already handed out
            // through CurVideoStreamListData and CurAudioStreamListData see the new contents.
            YKVideoDownloadTools.UpdateDownloadStreamList(bitstream, mCurVideoStreamList, mCurAudioStreamList);
        }

        /// <summary>
        /// Returns the live list, not a copy; callers that modify it change the manager's state.
        /// </summary>
        public List<VideoStreamData> CurVideoStreamListData
        {
            get { return mCurVideoStreamList; }
        }

        public List<AudioStreamData> CurAudioStreamListData
        {
            get { return mCurAudioStreamList; }
        }

        /// <summary>
        /// Returns the first stream with the same mLanguageId and the wanted type: Dolby when
        /// needDolby is true, Common otherwise. A null argument or no match returns null.
        /// </summary>
        public AudioStreamData FindAudioStreamWithDolby(AudioStreamData audioData, bool needDolby = true)
        {
            if (audioData == null)
            {
                return null;
            }
            VideoStream.AudioType filterType = needDolby ? VideoStream.AudioType.Dolby : VideoStream.AudioType.Common;
            foreach(var item in mCurAudioStreamList)
            {
                if(item.mLanguageId.Equals(audioData.mLanguageId) && item.mAudioType == filterType)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Ignores language and returns the first Common stream in list order, or null when every
        /// stream is Dolby or the list is empty.
        /// </summary>
        public AudioStreamData FindFirstNoDolbyAudioStream()
        {
            foreach(AudioStreamData audioData in mCurAudioStreamList)
            {
                if(audioData.mAudioType == VideoStream.AudioType.Common)
                {
                    return audioData;
                }
            }
            return null;
        }

        public IBitStreamDownLoad GetPreDefinedAlbumDownloadBitstreamList(bool isPanorama, bool is3d, bool isSport=false)
        {
            IBitStreamDownLoad downloadBst = VideoStreamFactory.CreateDownloadVideoStreamData(isPanorama, is3d, isSport);
            
            return downloadBst;
        }

        /// <summary>
        /// streamData must be non-null, because its mDefinition is read for the log line.
        /// </summary>
        public void SetCurSelectedStreamItemData(VideoStreamData streamData)
        {
            mSelectVideoStreamItem = streamData;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "Set SelectedStreamUIItem  mPlayerDefinition=" + mSelectVideoStreamItem.mDefinition);
        }

        public void TryDownloadVideoFormVideoPlayPage(long episodeQpId, string albumSubName, string albumShortName, 
            string videoSubName, string videoShortName, string videoNumInfo, float viewAngleX,float viewAngleY,
            bool needBreak=false, Action<bool> breakCallBack=null)
        {
            ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);
            // The page data must be a YKVideoPlayPageData, because the as-cast yields null
            // otherwise and the next line dereferences it.
            YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            TryDownloadItemInputData inputData = new TryDownloadItemInputData();
            inputData.mAlbumMeta = pageData.CurVideoDataProvider.GetAlbumVrMeta;
            // Episode meta defaults to the album meta; each branch below either keeps it or
            // replaces it.
            inputData.mEpisodeMeta = inputData.mAlbumMeta;
            VideoStreamData.CopyFromSrc(mSelectVideoStreamItem, inputData.mUserRealDownloadStreamData);
            
            if (mSelectVideoStreamItem != null)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, string.Format("TryDownloadVideoFormVideoPlayPage() selectUIItem={0}",
                                                                                    mSelectVideoStreamItem.ToString()));
            }
            // When the album's QipuId equals the current video's id, the album itself is the
            // video. The names and view angles then come from its meta, the caller's arguments are
            // ignored, and mDownloadEpisode stays false.
            if (inputData.mAlbumMeta.QipuId() == pageData.CurVideoDataProvider.GetCurrentVideoQpId)
            {
                inputData.mEpisodeMeta = pageData.CurVideoDataProvider.GetAlbumVrMeta;
                inputData.mDownloadEpisode = false;
                PsIvrMeta epsMeta = inputData.mEpisodeMeta;
                inputData.albumSubName = epsMeta.SubordinateTitle();
                inputData.albumShortName = epsMeta.Name();
                inputData.videoSubName = epsMeta.SubordinateTitle();
                inputData.videoShortName = epsMeta.Name();
                inputData.videoNumInfo = string.Empty;
                inputData.viewAngleX = epsMeta.GetData().viewAngleX;
                inputData.viewAngleY = epsMeta.GetData().viewAngleY;
              
                TryDownload(inputData, needBreak, breakCallBack);
            }
            else
            {
                // Otherwise an episode of the album is being cached, so the caller's names and
                // view angles are used and the episode meta is fetched before downloading.
                inputData.mDownloadEpisode = true;
                inputData.albumSubName = albumSubName;
                inputData.albumShortName = albumShortName;
                inputData.videoSubName = videoSubName;
                inputData.videoShortName = videoShortName;
                inputData.videoNumInfo = videoNumInfo;
                inputData.viewAngleX = viewAngleX;
                inputData.viewAngleY = viewAngleY;
                //完整专辑
                ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);
                // A fresh token is sent with the request and compared in the callback, so only the
                // response to this request acts; a response carrying another token is ignored.
                uint _token = ImageMgrMono.Inst.GetToken(); 
                ProxyServer.Inst.PrepareIvrMeta(_token, (uint token, int status) =>
                {
                    if (_token == token)
                    {
                        ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
                        // Status 0 means the meta was prepared; the episode meta is then looked up
                        // by episodeQpId and the download is attempted.
                        bool isSuc = (status == 0);
                        if (isSuc)
                        {
                            var ntgMd = ProxyServer.Inst.GetIvrMeta(episodeQpId);
                            inputData.mEpisodeMeta = ntgMd;
                            TryDownload(inputData, needBreak, breakCallBack);
                            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "TryDownloadVideoFormVideoPlayPage Get EpiosdeMeta Suc QpId=" + episodeQpId);
                        }
                        else
                        {
                            DordatorLog.LogError(YKDebugLogPrefix.s_videoDownloadCore, "TryDownloadVideoFormVideoPlayPage Fail Get EpisodeMeta QpId={0}", episodeQpId);
                            // On failure a retry or cancel alert is shown. Retry reruns this whole
                            // method with the same arguments, which starts the loading animation
                            // again and uses a new token. Cancel does nothing further.
                            YKViewHelper.ShowCommonAlert((obj) =>
                            {
                                bool selectResult = (bool)obj;
                                if (selectResult)
                                {
                                    TryDownloadVideoFormVideoPlayPage(episodeQpId, albumSubName, albumShortName, videoSubName, videoShortName, videoNumInfo,
                                    viewAngleX, viewAngleY, needBreak, breakCallBack);
                                }
                                else
                                {
                                }
                            }, "网络未连接，请检查", "重试", "取消");
                            
                        }
                    }

                }, episodeQpId, true);

            }
        }

        /// <summary>
        /// Starts a new download item for inputData unless a tracked item already reports
        /// EqualsDownLoadData for it; a null inputData is ignored.
        /// </summary>
        private void TryDownload(TryDownloadItemInputData inputData, bool needBreak, Action<bool> breakCallBack)
        {
            if(inputData != null)
            {
                bool findDownLoading = false;

                // The loop does not break on a match, and items whose ItemData is null are skipped
                // instead of counting as duplicates.
                for (int i = 0; i < mCurDownloadItems.Count; i++)
                {
                    if(mCurDownloadItems[i].ItemData != null)
                    {
                        if (mCurDownloadItems[i].ItemData.EqualsDownLoadData(inputData))
                        {
                            findDownLoading = true;
                        }
                    }
               
                }
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, string.Format("TryDownload={0},findDownloading={1}", inputData.GetDownloadItemInputDataDebug, findDownLoading));
                if (!findDownLoading)
                {
                    // The item is registered before it is triggered, so a repeat request made
                    // while it prepares is already seen as a duplicate.
                    YKDownLoadCoreItem createItem = new YKDownLoadCoreItem(inputData, needBreak, breakCallBack);
                    AddToDownLoadCoreList(createItem);
                    createItem.TryPrepareToTriggerDownload();
                }  
                else
                {
                    // For a duplicate request only the loading animation is stopped; breakCallBack
                    // is not invoked.
                    ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
                }
            }
        }

        /// <summary>
        /// Guards against adding the same item twice, keeping the list free of repeats.
        /// </summary>
        public void AddToDownLoadCoreList(YKDownLoadCoreItem item)
        {
            if (!mCurDownloadItems.Contains(item))
            {
                mCurDownloadItems.Add(item);
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "Add New DownLoadCore Item curCount=" + mCurDownloadItems.Count);
            }
        }

        public void ShutDownAllItem()
        {
            // Each item is force-shut before the list is cleared, so nothing tracked is left
            // running.
            for (int i = 0; i < mCurDownloadItems.Count; i++)
            {
                YKDownLoadCoreItem item = mCurDownloadItems[i];
                item.ShutDown(YKDownLoadCoreItem.DownloadStepStatus.ForceShutDown);
            }
            mCurDownloadItems.Clear();
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "ShutDownAllItem() Clear Current DownLoadItem");
        }

        public void ShutDownItem(YKDownLoadCoreItem item)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "ShutDown DownLoadCore Item Before CurDownLoadItemCount=" + mCurDownloadItems.Count);
            // A null item, or one not in the list, skips the removal but still reaches the
            // clean-up below.
            if (item != null && mCurDownloadItems.Contains(item))
            {
                mCurDownloadItems.Remove(item);
            }
            // Any items still tracked after the removal are force-shut and dropped. For example,
            // with A, B and C tracked, ShutDownItem(B) removes B and force-shuts A and C, leaving
            // the list empty; B itself is not shut down here.
            if (mCurDownloadItems.Count > 0)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoDownloadCore, "ShutDown DownLoadCore Item Need To ForceShutDown Other Item", false);
                for(int i = 0; i < mCurDownloadItems.Count; i++)
                {
                    mCurDownloadItems[i].ShutDown(YKDownLoadCoreItem.DownloadStepStatus.ForceShutDown);
                }
                mCurDownloadItems.Clear();

            }

        }
        
        public void CheckStorageAndNetWork(Action<bool> onAction)
        {
            ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "Detail Download Button Step CheckStorage And NetWorkError()");
            // The limit is 100 * 1024 * 1024 = 104,857,600, matching the 100M in the alert text; a
            // value exactly at the limit also counts as too little space.
            if (UnityEngine.Util.GetPhoneSpaceLeft() <= (100 * 1024 * 1024))
            {
                ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
                YKViewHelper.ShowCommonAlert((obj) =>
                {
                    bool selectResult = (bool)obj;
                    // onAction(false) fires only when the alert reports true. Any other result
                    // leaves onAction uncalled.
                    if (selectResult)
                    {
                        onAction(false);
                    }
                    
                }, "空间不足100M，无法下载", "知道了");
             
            }
            else
            {
                CheckNetWork(onAction);
            }
        }

        /// <summary>
        /// Waits one frame before checking again. It runs on YKRootReference.Ins because this class
        /// is not a MonoBehaviour and cannot start coroutines itself.
        /// </summary>
        IEnumerator CheckNetWorkAsyn(Action<bool> onAction)
        {
            yield return null;
            CheckNetWork(onAction);
        }

        private void CheckNetWork(Action<bool> onAction)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, "Step CheckNetWork()");
            // When unreachable, the loading animation is stopped and a retry or cancel alert is
            // shown. Retry re-checks on the next frame and cancel reports false. When reachable,
            // it reports true without stopping the animation.
            if (!PlatformManager.NetworkReachable())
            {
                
                ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
                YKViewHelper.ShowCommonAlert((obj) =>
                {
                    bool selectResult = (bool)obj;
                    if (selectResult)
                    {
                        YKRootReference.Ins.StartCoroutine(CheckNetWorkAsyn(onAction));
                    }
                    else
                    {
                        onAction(false);
                    }
                }, "网络未连接，请检查", "重试", "取消");
            }
            else
            {
                onAction(true);
            }
        }

    }


}
