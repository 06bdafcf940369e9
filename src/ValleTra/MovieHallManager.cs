/*
 * Fetches the movie hall list from the proxy server once resource download starts. It records each
 * hall's image file name and proto by id, then downloads any image not already stored locally.
 * Init must run first, so that the OnStartDownLoadResources message triggers the fetch, and the
 * static flag lets only the first such message start it. Each local hit or successful download
 * schedules a timer that broadcasts OnMovieHallTexDownloaded. After that, callers load textures by
 * id through GetTextureByID, which caches them until UnloadAllTextures releases them, while the
 * color getters read the stored proto.
 */
using System.Collections.Generic;
using static ValleTra.DordatorVideo;

namespace ValleTra
{
    public class MovieHallManager
    {
        /// <summary>
        /// Static, so it is shared by every instance: once any instance starts the download, later
        /// start messages on all instances return early.
        /// </summary>
        static private bool bInitial = false;
        /// <summary>
        /// Token of the latest list request; a callback carrying a different token is ignored, so
        /// only the newest request's response is processed.
        /// </summary>
        private uint _token;
        private string _logTag = "MovieHallManager";

        /// <summary>
        /// Maps hall id to the file name taken from its image URL, which is the key for the local
        /// image file.
        /// </summary>
        private Dictionary<string, string>            _dictUniqueName = new Dictionary<string, string>();
        /// <summary>
        /// Keeps the latest proto per hall id for the color getters.
        /// </summary>
        private Dictionary<string, ResponseMovieHallProto> _dictProto      = new Dictionary<string, ResponseMovieHallProto>();
        /// <summary>
        /// Textures already loaded by GetTextureByID, keyed by hall id, until UnloadAllTextures
        /// clears them.
        /// </summary>
        private Dictionary<string, UnityEngine.Texture2D> _dictTex         = new Dictionary<string, UnityEngine.Texture2D>();

        public MovieHallManager()
        {
        }

        public static bool IsInitial()
        {
            return bInitial;
        }

        public void Init()
        {
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.OnStartDownLoadResources,
                this.StartDownloadMovieHall);
        }

        //开始下载
        private void StartDownloadMovieHall(object obj)
        {
            // Any start message after the first is ignored.
            if (bInitial)
            {
                return;
            }
            bInitial = true;
            DordatorLog.LogInfo(_logTag, "StartDownloadMovieHall");

            Download();
        }

        private void Download()
        {
            // Each request takes a fresh token, so a response to an earlier pending request no
            // longer matches and is dropped.
            _token = ProxyServer.Inst.GetToken();
            ProxyServer.Inst.PrepareMovieHallList(_token, this.PrepareMovieHallListDoneCallback);
        }

        //预下载 回调
        private void PrepareMovieHallListDoneCallback(uint token, int status, object resp)
        {
            // Response to an older request.
            if (_token != token)
            {
                return;
            }

            // A non-zero status stores nothing and starts no downloads.
            if (status != 0)
            {
                return;
            }
            DordatorLog.LogInfo(_logTag, "PrepareMovieHallListDoneCallback() called.");

            ResponseMovieHallListProto list = resp as ResponseMovieHallListProto;

            foreach (ResponseMovieHallProto proto in list.data)
            {
                string strUrl = proto.url;

                // A URL ending in /img/hall1.jpg gives hall1.jpg, used both as the local file name
                // and as the lookup key.
                string strName = System.IO.Path.GetFileName(strUrl);
                DordatorLog.LogInfo(_logTag,
                    string.Format("PrepareMovieHallListDoneCallback() url={0},name={1},id={2}", strUrl, strName, proto.id));

                // A repeated id overwrites the earlier entry, so the last proto in the list for an
                // id wins.
                if (!_dictUniqueName.ContainsKey(proto.id))
                {
                    _dictUniqueName.Add(proto.id, strName);
                }
                else
                {
                    _dictUniqueName[proto.id] = strName;
                }

                if (!_dictProto.ContainsKey(proto.id))
                {
                    _dictProto.Add(proto.id, proto);
                }
                else
                {
                    _dictProto[proto.id] = proto;
                }

                // An image already on disk still sends the loaded message through the timer, so
                // listeners are notified the same way as after a download.
                if (ImageMgrMono.CheckLocalExisted(strName))
                {
                    DordatorLog.LogInfo(_logTag, "existed:" + strUrl);

                    ScriptManager.GetInstance().TimerMgr.RegisterTimer(new TimerOut(this.SendLoadedMsg, 1));
                }
                else
                {
                    // The URL is passed as user data so OnDownloadFinish can log which download
                    // ended.
                    bool                         bUseBestQualityMode = true;
                    string                       strLocalPath        = ImageUtils.GetLocalImagePath(strName);
                    WebClientService.DownloadTask task =
                        new WebClientService.DownloadTask(strUrl, strLocalPath,
                            WebClientService.DownloadPriority.CinemaHall, this.OnDownloadFinish, bUseBestQualityMode,
                            strUrl);
                    VRServiceManager.GetWebClientService().OnDownloadTask(task);

                    DordatorLog.LogInfo(_logTag, "add task:" + strUrl);
                }
            }
        }

        //获取纹理
        public bool GetTextureByID(string strID, out UnityEngine.Texture2D tex)
        {
            // A cached texture is returned directly; otherwise the stored file name is loaded
            // synchronously from local storage and cached, so later calls skip the load.
            DordatorLog.LogInfo(_logTag, "GetTextureByID() id=" + strID);
            if (_dictTex.TryGetValue(strID, out tex))
            {
                return true;
            }

            string strUniqueName;
            ImageRef result;
            if (_dictUniqueName.TryGetValue(strID, out strUniqueName)
                && ImageMgrMono.Inst.GetLocalTextureSync(strUniqueName, out result))
            {
                tex = result.Ref() as UnityEngine.Texture2D;
                _dictTex.Add(strID, tex);
                return true;
            }
            else
            {
                // An unknown id or a missing file starts a fresh list request and download, and
                // the caller gets false with tex left null.
                Download();
                return false;
            }
        }

        /// <summary>
        /// Returns the stored proto's open main color, or an empty string when no proto has been
        /// received for the id.
        /// </summary>
        public string GetOpenColor(string strID)
        {
            if (_dictProto.ContainsKey(strID))
            {
                return _dictProto[strID].openMainColor;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same lookup as GetOpenColor, for the close main color.
        /// </summary>
        public string GetCloseColor(string strID)
        {
            if (_dictProto.ContainsKey(strID))
            {
                return _dictProto[strID].closeMainColor;
            }
            else
            {
                return string.Empty;
            }
        }

        //卸载所有电影院纹理
        public void UnloadAllTextures()
        {
            // Releases each cached texture through the image manager by texture name before
            // clearing the cache, so the next GetTextureByID loads from disk again.
            foreach (KeyValuePair<string, UnityEngine.Texture2D> kv in _dictTex)
            {
                ImageMgrMono.Inst.UnRef(kv.Value.name, true);
            }
            _dictTex.Clear();
        }

        //下载纹理完成
        private void OnDownloadFinish(object obj)
        {
            // Results of any other type are ignored; a failed download is only logged and sends no
            // loaded message.
            if (obj is WebClientService.DownLoadResultData)
            {
                WebClientService.DownLoadResultData resultData = (WebClientService.DownLoadResultData)obj;
                WebClientService.DownloadResult     result     = resultData.ret;
                string                              url        = resultData.userdata as string;

                if (result == WebClientService.DownloadResult.DownloadSucceed)
                {
                    ScriptManager.GetInstance().TimerMgr.RegisterTimer(new TimerOut(this.SendLoadedMsg, 1));
                    DordatorLog.LogInfo(_logTag, "download succ:" + url);
                }
                else
                {
                    DordatorLog.LogError(_logTag, "download failed:" + url, false);
                }
            }
        }

        private void SendLoadedMsg()
        {
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnMovieHallTexDownloaded, null);
        }
    }
}
