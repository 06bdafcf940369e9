/*
 * Holds the parsed script files of one interactive video and a local cache of cutscene mp4 files.
 * InitScriptModule must run first, because it stores the adapter center and creates the cutscene
 * folder. SetInteractFilePathDictionary resets the per-script state, stores the script URL and
 * finds the index, answer-sheet and base JSON paths in the unzipped file map.
 * CheckAndFromJsonIndexFile then reads those files through the interactive script service,
 * deserializes them and adapts them into protocol data. Interact-block files are read on demand,
 * found by block id prefix. Cutscene downloads are tracked by URL in mCutScenePath, which lives
 * across scripts.
 */
using System;
using System.Collections.Generic;
using IVG.Protocol;
using IVG.Protocol.Origin;
using Newtonsoft.Json;
using ValleTra;
using static ValleTra.WebClientService;
using static ValleTra.DordatorVideo;
namespace IVG
{
	public class QYIVGScriptModule: IVGModuleInterface
    {
        #region Broadcast name define
        /// <summary>
        /// Callback type handed to the script service when a script is downloaded and unzipped.
        /// </summary>
        public delegate void OnDownloadScritUnZipDelegate(int ret, string url, object data, EunZipError errorCode);

        #endregion
        /// <summary>
        /// Maps a cutscene URL to its file name under mCutSceneRootPath. An empty value means the
        /// download is in progress; a missing key means it was never started, failed, or its file
        /// vanished. ResetScriptModule does not clear it.
        /// </summary>
        private Dictionary<string, string> mCutScenePath = new Dictionary<string, string>();
		/// <summary>
		/// Set by InitScriptModule and ends with a directory separator, so a bare file name can be
		/// appended to it.
		/// </summary>
		private string mCutSceneRootPath = string.Empty;
        /// <summary>
        /// Maps each unzipped file name to its directory. It is set by
        /// SetInteractFilePathDictionary and is null before that or after a reset.
        /// </summary>
        private Dictionary<string, string> mInteractFilePathDic;

        /// <summary>
        /// These relative paths have the form "directory/name.json", as built by GetFilePath, and
        /// stay empty when no matching file exists.
        /// </summary>
        private string mIndexFileRelativePath = string.Empty;
        private string mAnswerSheetFileRelativePath = string.Empty;
        private string mBaseFileRelativePath = string.Empty;
        
        private IXVAFENProtocolAdapterCenter mAdapterCenter;
        private IXVAFENProtocolIndexFileData mIndexFileData;
        private IXVAFENProtocolAnswerSheetFileData mAnswerFileData;
        private IXVAFENProtocolCatBaseFileData mCatBaseFileData;

        /// <summary>
        /// Script URL: the key for the zip path, and the value that decides NeedEncrypt.
        /// </summary>
        private string mURL = string.Empty;
        /// <summary>
        /// The script's zip path joined with the index file's directory; GetFilePath sets it when
        /// it finds the index file.
        /// </summary>
        private string mLocalPath = string.Empty;

        public QYIVGScriptModule()
        {

        }

        public void ShutDown()
        {

        }

        /// <summary>
        /// Clears only per-script data; the adapter center, cutscene root and cutscene cache
        /// survive.
        /// </summary>
        private void ResetScriptModule()
        {
            mURL = string.Empty;
            this.mLocalPath = string.Empty;
            mIndexFileData = null;
            mAnswerFileData = null;
            mCatBaseFileData = null;
            mIndexFileRelativePath=string.Empty;
            mAnswerSheetFileRelativePath = string.Empty;
            mBaseFileRelativePath = string.Empty;
            mInteractFilePathDic = null;
        }

		public void InitScriptModule(IXVAFENProtocolAdapterCenter center)
        {
            mAdapterCenter = center;
			// The result is the platform data storage path followed by "cutscenemp4" and a
			// trailing separator; the folder is created if it is missing.
			mCutSceneRootPath = VRServiceManager.GetSystemInfoService().GetLocalStoragePathByModuleType(SystemInfoService.LocalStorageType.Data) + System.IO.Path.DirectorySeparatorChar + "cutscenemp4" + System.IO.Path.DirectorySeparatorChar;
			DordatorLog.LogInfo (YKDebugLogPrefix.s_ivgScriptModule, "SceneRootPath=" + mCutSceneRootPath);
			if (!System.IO.Directory.Exists (mCutSceneRootPath)) 
            {
				System.IO.Directory.CreateDirectory (mCutSceneRootPath);
			}
		}

        /// <summary>
        /// Returns a path only after the download has finished and the file still exists. A URL
        /// seen for the first time starts a download and returns empty, so callers must ask again
        /// later.
        /// </summary>
        public string GetCutSceneMp4LocalFile()
        {
            if (mIndexFileData == null)
            {
                return string.Empty;
            }
            string url = mIndexFileData.GetCutSceneMp4FileURL;
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }
			if (mCutScenePath.ContainsKey (url)) 
            {
				// An empty entry means the download is still running.
				if (string.IsNullOrEmpty (mCutScenePath [url])) 
                {
					return string.Empty;
				}
				string filename = string.Format ("{0}/{1}", mCutSceneRootPath, mCutScenePath [url]);
				if (System.IO.File.Exists (filename)) {
					return filename;
				}
				DordatorLog.LogError (YKDebugLogPrefix.s_ivgScriptModule, "GetCutSceneMp4LocalFile() not exist file:"+filename);
				// Dropping the entry for a vanished file lets the next call start a new download.
				mCutScenePath.Remove (url);
				return string.Empty;
			} 
            else 
            {
				DownloadCutSceneMp4File ();
				return string.Empty;
			}
        }
        /// <summary>
        /// Starts at most one download per URL: any URL already in mCutScenePath, whether
        /// downloading or done, returns early.
        /// </summary>
        public void DownloadCutSceneMp4File()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgScriptModule, "DownloadCutSceneMp4File() start to download");
            if (mIndexFileData == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgScriptModule, "DownloadCutSceneMp4File() index file is null");
                return;
            }
            string downloadurl = mIndexFileData.GetCutSceneMp4FileURL;
            if (string.IsNullOrEmpty(downloadurl))
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgScriptModule, "DownloadCutSceneMp4File() mp4 file download url is null");
                return;
            }
            if (mCutScenePath.ContainsKey(downloadurl)) 
            {
                if (!string.IsNullOrEmpty(mCutScenePath[downloadurl])) 
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgScriptModule, "DownloadCutSceneMp4File() mp4 file has download url=" + downloadurl);
                    return;
                }
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgScriptModule, "DownloadCutSceneMp4File() mp4 file downloading url=" + downloadurl);
                return;
            }
            // The local name is the last path segment of the URL, for example ".../a/clip.mp4"
            // gives "clip.mp4"; new Uri throws on a malformed URL.
            Uri uri = new Uri(downloadurl);
            string[] segments = uri.Segments;
            string filename = segments[segments.Length - 1];
            // Only names ending in "mp4" are downloaded; any other name is logged and skipped.
            if (filename.EndsWith("mp4"))
            {
                string localFileName = string.Format("{0}{1}", this.mCutSceneRootPath, filename);
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgScriptModule, "DownloadCutSceneMp4File() localFileName=" + localFileName);
                // A file left over under the same name is deleted first, so the download starts
                // from an empty path.
                if (System.IO.File.Exists(localFileName))
                {
                    System.IO.File.Delete(localFileName);
                }
                DownloadTask task = new DownloadTask(downloadurl, localFileName, DownloadPriority.Resource, delegate(object ret) 
                {
                    DownLoadResultData data = (DownLoadResultData)ret;
                    bool bSucceed = data.ret == DownloadResult.DownloadSucceed;
                    if (bSucceed)
                    {
                        // On success the entry records the file name; on failure it is removed so
                        // a later call can retry.
                        mCutScenePath[downloadurl] = filename;
                    }
                    else 
                    {
                        mCutScenePath.Remove(downloadurl);
                    }
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgScriptModule, string.Format("DownloadCutSceneMp4File() download mp4 url={0},ret={1}",downloadurl,data.ret));
                });
                // The URL is marked in progress before the task is queued, so calls made while it
                // runs do not queue a second download.
                mCutScenePath[downloadurl] = string.Empty;
                VRServiceManager.GetWebClientService().OnDownloadTask(task);
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgScriptModule, string.Format("DownloadCutSceneMp4File() url is not mp4 file={0},fileName={1}", downloadurl,filename));
            }
        }

        public bool SetInteractFilePathDictionary(object data, string url)
        {
            this.ResetScriptModule();
            mURL = url;
            mIndexFileRelativePath = string.Empty;
            mAnswerSheetFileRelativePath = string.Empty;
            mBaseFileRelativePath = string.Empty;
            // data must be a Dictionary<string, string>; anything else, or null, makes the call
            // return false.
            mInteractFilePathDic = data as Dictionary<string, string>;
            if (mInteractFilePathDic == null) 
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgScriptModule,"SetPathDictionary() Fatal Error");
                return false;
            }
            // Files are matched by name prefix. Only the index file is required; when the
            // answer-sheet or base path stays empty, CheckAndFromJsonIndexFile skips that file.
            mIndexFileRelativePath = GetFilePath("index");
            mAnswerSheetFileRelativePath = GetFilePath("ivranswersheet");
            mBaseFileRelativePath = GetFilePath("ivrbase");
            if (string.IsNullOrEmpty(mIndexFileRelativePath)) 
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgScriptModule, "SetPathDictionary() indexFilePath is Null");
                return false;
            }
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgScriptModule, string.Format("SetPathDictionary() index={0}", mIndexFileRelativePath));
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgScriptModule, string.Format("SetPathDictionary() ivranswersheet={0}", mAnswerSheetFileRelativePath));
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgScriptModule, string.Format("SetPathDictionary() ivrbase={0}", mBaseFileRelativePath));
            return true;
        }

        /// <summary>
        /// Works in two modes. With a fileName it takes the first key that starts with it and ends
        /// in ".json". With an empty fileName and a blockId it takes the first key that starts with
        /// the blockId, whatever the extension. "First" means dictionary enumeration order. For
        /// example, key "index_1.json" with value "scripts" gives "scripts/index_1.json", and no
        /// match gives an empty string.
        /// </summary>
        private string GetFilePath(string fileName,string blockId="")
        {
            string retStr = string.Empty;
            foreach (KeyValuePair<string, string> kv in mInteractFilePathDic)
            {
                if (!string.IsNullOrEmpty(fileName))
                {
                    if (kv.Key.StartsWith(fileName) && kv.Key.EndsWith(".json")) 
                    {
                        retStr = string.Format("{0}/{1}", kv.Value, kv.Key);
                        if (string.Equals(fileName, "index")) 
                        {
                            // Only the index lookup sets mLocalPath, so the local path follows the
                            // index file's directory.
                            mLocalPath = string.Format("{0}/{1}",VRServiceManager.GetInteractiveScriptService().GetZipPath(this.mURL), kv.Value);
                            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgScriptModule, "GetFilePath localpath=" + this.mLocalPath);
                        }
                        break;
                    }
                }
                else if (!string.IsNullOrEmpty(blockId))
                {
                    if (kv.Key.StartsWith(blockId))
                    {
                        retStr = string.Format("{0}/{1}", kv.Value, kv.Key);
                        break;
                    }
                }
            }
            return retStr;
        }

        public void DownloadScriptAndUnZipFiles(string url, OnDownloadScritUnZipDelegate callBack)
        {
            VRServiceManager.GetInteractiveScriptService().PrepareInteractiveScript(url, callBack);   
        }

        public IXVAFENProtocolIndexFileData GetIndexFileData
        {
            get
            {
                return mIndexFileData;
            }
        }

        public IXVAFENProtocolIndexFileData SetIndexFileData
        {
            set
            {
                mIndexFileData = value;
            }
        }

        public IXVAFENProtocolAnswerSheetFileData GetAnswerFileData
        {
            get
            {
                return mAnswerFileData;
            }
        }

        public IXVAFENProtocolAnswerSheetFileData SetAnswerFileData
        {
            set
            {
                mAnswerFileData = value;
            }
        }
        public IXVAFENProtocolCatBaseFileData GetCatBaseFileData
        {
            get
            {
                return mCatBaseFileData;
            }
        }

        public IXVAFENProtocolCatBaseFileData SetCatBaseFileData
        {
            set
            {
                mCatBaseFileData = value;
            }
        }

        private bool NeedEncrypt 
        {
            get
            {
                return (!mURL.StartsWith("file://"));
            }
        }
        public string GetLocalPath
        {
            get
            {
                return mLocalPath;
            }
        }

        /// <summary>
        /// Passing an empty file name forces block-id matching. When no key matches, an empty file
        /// name is passed to the read.
        /// </summary>
        public IVGProtocolInteractFileData GetInteractFileData(string interactBlockId)
        {
            string filename = GetFilePath(string.Empty, interactBlockId);
            return VRServiceManager.GetInteractiveScriptService().PrepareReadScriptFile<IVGProtocolInteractFileData>(mURL, this.NeedEncrypt, filename);
        }

        /// <summary>
        /// Starts up to three reads: the answer sheet and base file when their paths exist, then
        /// the index file. Only the index read can report true. A failed answer-sheet or base read
        /// calls callBack(false) by itself, so callBack may be called more than once, and the calls
        /// can come in any order. Needs InitScriptModule and a successful
        /// SetInteractFilePathDictionary first.
        /// </summary>
        public void CheckAndFromJsonIndexFile(string url,Action<bool> callBack)
        {
            if (string.IsNullOrEmpty(mIndexFileRelativePath)) 
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgScriptModule, "CheckAndFromJsonIndexFile() indexFilePath is Null");
                callBack(false);
                return;
            }
            if (!string.IsNullOrEmpty(mAnswerSheetFileRelativePath)) 
            {
                VRServiceManager.GetInteractiveScriptService().PrepareReadfScript(url, mAnswerSheetFileRelativePath, this.NeedEncrypt,(int ret, string value)=>
                     {
                         bool succeed = false;
                         if (ret == 0) 
                         {
                             // The field is replaced before adapting, so it holds the new object
                             // even when deserializing or adapting then fails.
                             mAnswerFileData = new IXVAFENProtocolAnswerSheetFileData();
                             IXVAFENProtocolAnswerSheetFileData ifoData = mAnswerFileData;
                             IVRAnswerFileData rawData = JsonConvert.DeserializeObject<IVRAnswerFileData>(value, new JsonSerializerSettings
                             {
                                 Error = delegate(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
                                 {
                                     // Marking each error as handled makes the deserializer skip
                                     // the bad member instead of throwing, so rawData may come
                                     // back partly filled or null.
                                     args.ErrorContext.Handled = true;
                                     DordatorLog.LogError("CheckAndFromJsonIndexFile(AnswerSheetFile) DeserializeObject Error Message=" + args.ErrorContext.Error);
                                 }
                             });
                         
                             if (rawData != null) 
                             {
                                 succeed = mAdapterCenter.AdaptAnswerFile(ifoData, rawData);
                             }
                         }
                         // A successful answer-sheet read reports nothing; only failure calls
                         // back.
                         if (!succeed) 
                         {
                             callBack(false);
                         }
                     });
            }
            if (!string.IsNullOrEmpty(mBaseFileRelativePath)) 
            {
                VRServiceManager.GetInteractiveScriptService().PrepareReadfScript(url, mBaseFileRelativePath, this.NeedEncrypt,(int ret, string value)=>
                     {
                         bool succeed = false;
                         if (ret == 0) 
                         {
                             mCatBaseFileData = new IXVAFENProtocolCatBaseFileData();
                             IXVAFENProtocolCatBaseFileData ifoData = mCatBaseFileData;
                             IVRCatBaseFileData rawData = JsonConvert.DeserializeObject<IVRCatBaseFileData>(value, new JsonSerializerSettings
                             {
                                 Error = delegate(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
                                 {
                                     args.ErrorContext.Handled = true;
                                     DordatorLog.LogError("CheckAndFromJsonIndexFile(CatBaseFile) DeserializeObject Error Message=" + args.ErrorContext.Error);
                                 }
                             });
                         
                             if (rawData != null) 
                             {
                                 succeed = mAdapterCenter.AdaptCatBaseFile(ifoData, rawData);
                             }
                         }
                         // As with the answer sheet, a successful base read reports nothing, and
                         // its failure calls callBack(false).
                         if (!succeed) 
                         {
                             callBack(false);
                         }
                     });
            }
            VRServiceManager.GetInteractiveScriptService().PrepareReadfScript(url, mIndexFileRelativePath, this.NeedEncrypt,(int ret, string value)=>
                 {
                     if (ret == 0) 
                     {
                         mIndexFileData = new IXVAFENProtocolIndexFileData();
                         IXVAFENProtocolIndexFileData ifoData = mIndexFileData;
                         IVGIndexFileData rawData = JsonConvert.DeserializeObject<IVGIndexFileData>(value, new JsonSerializerSettings
                         {
                             Error = delegate(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
                             {
                                 args.ErrorContext.Handled = true;
                                 DordatorLog.LogError("CheckAndFromJsonIndexFile(IndexFile) DeserializeObject Error Message=" + args.ErrorContext.Error);
                             }
                         });
                     
                         bool jsonRet = false;
                         if (rawData != null)
                         {
                             jsonRet = mAdapterCenter.AdaptIndexFile(ifoData, rawData);
                         }
                        
                         // The index adapt result is the only true the caller receives.
                         callBack(jsonRet);
                        
                     }
                     else
                     {
                         callBack(false);
                     }
                 });
        }
	}
}
