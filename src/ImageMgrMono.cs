/*
 * Loads image textures by unique name into one shared in-memory cache, from a local file or a URL,
 * and reports each result through a callback tagged with a caller-chosen token. PrepareTexture
 * answers cache hits at once; otherwise CoPrepareTexture tries the local file first, decodes the
 * response and caches an ImageRef. After a remote download it also writes the raw bytes to the
 * local path on an IO pool thread, so later loads of that name read from disk. GetLocalTextureSync
 * fills the same cache from disk without a coroutine, and UnRef releases entries. Any insert that
 * pushes the count past MAX_CACHED_COUNT sets a flag that LateUpdate acts on by evicting unused
 * entries. The class also offers a plain byte download and a blocking reachability check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using UnityEngine;
using UnityEngine.Networking;

using ValleTra;


public class ImageMgrMono : MonoBehaviour
{
    public delegate void PrepareTextureCallback(uint token, ImageRef imgRef, PosterImageFlag flag, object param);

    /// <summary>
    /// Singleton reference set in Awake. Inst is null until a component has woken, and if several
    /// exist the last to wake wins.
    /// </summary>
    private static ImageMgrMono _inst = null;
    public static ImageMgrMono Inst { get { return _inst; } }

    /// <summary>
    /// Cache keyed by uniqueName, so two URLs with the same uniqueName share one texture. Entries
    /// leave only through UnRef with destoryNow, Unload or UnLoadByTimeout.
    /// </summary>
    private Dictionary<string, ImageRef> _cachedDict = new Dictionary<string, ImageRef>();

    /// <summary>
    /// Set on any insert that leaves more than MAX_CACHED_COUNT entries. It is cleared in
    /// LateUpdate, so eviction waits until the end of the frame.
    /// </summary>
    private bool _tooManyTextures = false;
	private int MAX_CACHED_COUNT = 60;	    // 目前VR前端，一个页面最多显示50个图片，但同一图片有可能在不同的queryMode中公用. 下次图片的切换是以GridView为单位的，所以这里把建议的最大值放大到3页左右

    private string _logPrefix = "ImageMgrMono";

    private void Awake()
    {
        _inst = this;
    }

    private uint _tokenInc = 0;
    public uint GetToken()
    {
        // Pre-increment, so the first token is 1 and 0 is not handed out until the counter wraps.
        return ++_tokenInc;
    }

    public void PrepareTexture(uint token, string uniqueName, string url, PrepareTextureCallback callback = null, object callbackThirdParam = null)
    {
        DordatorLog.LogInfo(_logPrefix, String.Format("PrepareTexture:[{0}][{1}][{2}]", uniqueName, url, token));

        // Matching is case-sensitive, so "a.JPG" is rejected and the callback gets a null ImageRef
        // straight away.
        if(!uniqueName.EndsWith(".jpg") && !uniqueName.EndsWith(".jpeg") && !uniqueName.EndsWith(".png")) {
			DordatorLog.LogError(_logPrefix, String.Format("uniqueName[{0}][{1}][{2}] has invalid postfix", uniqueName, url, token));
			if(null != callback) {
				callback(token, null, PosterImageFlag.None, callbackThirdParam);
			}
			return;
		}

        // 同一张图片，在当前并发队列中，返回相同的ImageRef
        ImageRef imgRef = null;
        // On a cache hit the callback runs synchronously, before PrepareTexture returns; on a miss
        // it runs later from the coroutine.
        if(_cachedDict.TryGetValue(uniqueName, out imgRef)) {
            DordatorLog.LogInfo(_logPrefix, String.Format("LoadTexture[{0}]From[{1}][{2}]", uniqueName, PosterImageFlag.ImageFromCache, token));
            if(null != callback) {
                callback(token, imgRef, PosterImageFlag.ImageFromCache, callbackThirdParam);
            }
            return;
        }

        Coroutine cr = StartCoroutine(CoPrepareTexture(token, uniqueName, url, callback, callbackThirdParam));
    }

    IEnumerator CoPrepareTexture(uint token, string uniqueName, string url, PrepareTextureCallback callback, object callbackThirdParam)
    {
        bool bRemote = true;    // 是否需要远程下载
        string requestUrl = url;
        string localPath = ImageUtils.GetLocalImagePath(uniqueName);

		DordatorLog.LogInfo(_logPrefix, String.Format("CoPrepareTexture uniqueName is [{0}]", uniqueName));
		DordatorLog.LogInfo(_logPrefix, String.Format("CoPrepareTexture localPath is [{0}]", localPath));
		// A file already on disk wins over the URL, and the flag reported later is ImageFromLocal
		// instead of ImageFromUrl.
		if (File.Exists(localPath)) {   // 先加载本地文件
			bRemote = false;
			requestUrl = "file://" + localPath;
		}
		DordatorLog.LogInfo(_logPrefix, String.Format("UnityWebRequest[{0}]bRemote[{1}][{2}]", token, bRemote, requestUrl));
		using(UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(requestUrl)) {
			// 超时网络设置 10秒
			uwr.timeout = 10;
            yield return uwr.SendWebRequest();
            DordatorLog.LogInfo(_logPrefix, String.Format("UnityWebRequest end[{0}]", token));
            // Each of the two failure branches calls back with a null ImageRef and
            // PosterImageFlag.None, and nothing is cached or written.
            if (uwr.isNetworkError || uwr.isHttpError || !string.IsNullOrEmpty(uwr.error)) {
                DordatorLog.LogError(_logPrefix, string.Format("NetworkError[{0}] HttpError[{1}] HttpCode[{2}] Error[{3}] url[{4}] token[{5}]",
                    uwr.isNetworkError, uwr.isHttpError, uwr.responseCode, uwr.error, requestUrl, token));
			    if(null != callback) {
				    callback(token, null, PosterImageFlag.None, callbackThirdParam);
			    }
            }
            else if (uwr.downloadedBytes == 0) {
                DordatorLog.LogError(_logPrefix, string.Format("downloadedBytes[{0}] downloadProgress=[{1}] url[{2}] token[{3}]",
                    uwr.downloadedBytes, uwr.downloadProgress, requestUrl, token));
			    if(null != callback) {
				    callback(token, null, PosterImageFlag.None, callbackThirdParam);
			    }
            }
            else {
                ImageRef imgRef = null;
                // Checked again after the yield because another coroutine for the same uniqueName
                // may have finished first. Without the check, Dictionary.Add would throw on the
                // duplicate key. In that case the existing ImageRef is reported instead.
                if(!_cachedDict.TryGetValue(uniqueName, out imgRef)) {
                    Texture2D tex = DownloadHandlerTexture.GetContent(uwr);
                    if(null != tex) {
                        tex.name = uniqueName;
                        // Passing true as the second argument makes the texture non-readable,
                        // which frees the CPU-side copy of its pixels.
                        tex.Apply(false, true); // 必须调用apply,否则图片有黑边；不可读之后，mipmap也不可用了
                        imgRef = new ImageRef(uniqueName, tex);
                        _cachedDict.Add(uniqueName, imgRef);
                        // For example, with the limit at 60, the insert that makes the count 61
                        // sets the flag.
                        if(_cachedDict.Count > MAX_CACHED_COUNT) {
                            _tooManyTextures = true;
                        }
                    } else {
                        DordatorLog.LogError(_logPrefix, string.Format("DownloadHandlerTexture.GetContent null. uniqueName[{0}] url[{1}] token[{2}]",
                            uniqueName, requestUrl, token));
                    }
                } else {
                    DordatorLog.LogWarning(_logPrefix, String.Format("Other UnityWebRequest has downloaded the texture.[{0}][{1}][{2}]", uniqueName, requestUrl, token));
                }

                if(null != callback) {
                    // 加载成功返回
                    if(null != imgRef && !imgRef.isNullTexture) {
                        // On success, bRemote picks whether the caller sees ImageFromUrl or
                        // ImageFromLocal.
                        PosterImageFlag flag = bRemote ? PosterImageFlag.ImageFromUrl : PosterImageFlag.ImageFromLocal;
                        DordatorLog.LogInfo(_logPrefix, String.Format("LoadTexture[{0}]From[{1}][{2}]", uniqueName, flag, token));
                        callback(token, imgRef, flag, callbackThirdParam);
                    } else {// 如果没有成功，应该返回失败，但是必须返回一张默认的图片
                        DordatorLog.LogInfo(_logPrefix, String.Format("LoadTexture[{0}] failed", uniqueName));
                        callback(token, null, PosterImageFlag.None, callbackThirdParam);
                    }
                }

				// Runs after the callback, and only for remote loads, so a texture read from a
				// local file is never rewritten.
				if(bRemote) {

					string fileUrl = localPath;
					byte[] data = uwr.downloadHandler.data;
					if (data != null && data.Length > 0)
					{
						// The lambda captures fileUrl and data, so the write happens on an IO pool
						// thread without blocking the main thread. A failed write is only logged,
						// and the next load simply downloads again.
						VRThreadPool.UserTask userTask = new VRThreadPool.UserTask((object param) =>
						{
							try
							{
								File.WriteAllBytes(fileUrl, data);
							}
							catch (Exception ex)
							{
								DordatorLog.LogError(_logPrefix, String.Format("SaveTexturesAsync Exception=[{0}]", ex.Message));
							}
							return null;
						});
						VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.IO, userTask, null, "ImageMgrMono::WriteImage");
					} else {
                        DordatorLog.LogError(_logPrefix, string.Format("uwr.downloadHandler.data invalid=[{0}] uniqueName[{1}] url[{2}] token[{3}]",
                            data != null ? "size=" + data.Length : "bytes==null", uniqueName, requestUrl, token));
                    }
				}
			}
        }
    }

    /// <summary>
    /// Checks only the file on disk, not the in-memory cache.
    /// </summary>
    public static bool CheckLocalExisted(string uniqueName)
    {
		string localPath = ImageUtils.GetLocalImagePath(uniqueName);
		return File.Exists(localPath);
    }

    /// <summary>
    /// GetLocalTextureSync
    /// 如果返回true，则提供了ImageRef(jpg / png) 
    /// </summary>
    public bool GetLocalTextureSync(string uniqueName, out ImageRef ir)
    {
        ir = null;
		// Cache hit: returns true with the shared ImageRef and touches no file.
		if (_cachedDict.TryGetValue(uniqueName, out ir)) {
			DordatorLog.LogInfo(_logPrefix, String.Format("GetLocalTextureSync[{0}]From[{1}]", uniqueName, PosterImageFlag.ImageFromCache));
			return true;
		}

		string localPath = ImageUtils.GetLocalImagePath(uniqueName);
		// 先加载本地文件
		if (File.Exists(localPath)) {
			// Reads the whole file synchronously on the calling thread, which stalls the frame for
			// large images.
			FileStream fs = new FileStream(localPath, FileMode.Open, FileAccess.Read);
			fs.Seek(0, SeekOrigin.Begin);
			byte[] data = new byte[fs.Length]; 
			fs.Read(data, 0, (int)fs.Length);
			fs.Close();
			fs.Dispose();
			fs = null;
			// The 2x2 size is only a placeholder, because LoadImage resizes the texture to the
			// decoded image. Its second argument, true, makes the result non-readable.
			Texture2D tex = new Texture2D(2, 2);
            if(tex.LoadImage(data, true)) {
                tex.name = uniqueName;
                ir = new ImageRef(uniqueName, tex);
                _cachedDict.Add(uniqueName, ir);
                if(_cachedDict.Count > MAX_CACHED_COUNT) {
                    _tooManyTextures = true;
                }
                return true;
            }
		}
		// Reached when the file is missing or LoadImage cannot decode it. In both cases ir stays
		// null.
		return false;
    }

    /// <summary>
    /// Calls UnRef on the entry but never removes it, so the texture stays cached until LateUpdate
    /// or a timeout sweep evicts it.
    /// </summary>
    public bool UnRef(string uniqueName)
    {
        ImageRef ir = null;
        if(_cachedDict.TryGetValue(uniqueName, out ir)) {
            ir.UnRef();
            return true;
        }
        DordatorLog.LogWarning(_logPrefix, String.Format("UnRef Texture[{0}] but not exists", uniqueName));
        return false;
    }

    /// <summary>
    /// UnRef. 由外部释放的接口
    /// </summary>
    public bool UnRef(string uniqueName, bool destoryNow)
    {
        ImageRef ir = null;
        if(_cachedDict.TryGetValue(uniqueName, out ir)) {
            ir.UnRef();
            // Removal happens only when the entry reports isUnused and destoryNow is true. The
            // method still returns true whenever the name was found.
            if(ir.isUnused && destoryNow) {
                _cachedDict.Remove(uniqueName);
                ir.DestoryTexture();
            }
            return true;
        }
        DordatorLog.LogWarning(_logPrefix, String.Format("UnRef Texture[{0}] but not exists", uniqueName));
        return false;
    }

    /// <summary>
    /// Entries are collected first and removed afterwards because removing from a Dictionary inside
    /// its foreach throws InvalidOperationException. For example, with the default 30 s, an unused
    /// entry last accessed at 10 s is removed at now = 45 s, since 45 - 10 = 35 ≥ 30.
    /// </summary>
    private int UnLoadByTimeout(float timeout = 30.0f)
    {
        List<ImageRef> removableList = null;
        float now = Time.realtimeSinceStartup;
        foreach(var pair in _cachedDict) {
            ImageRef ir = pair.Value;
            float timespan = now - ir.access;
            if(ir.isUnused && timespan >= timeout) {
                if(null == removableList) {
                    removableList = new List<ImageRef>();
                }
                removableList.Add(ir);
            }
        }

        int count = (null == removableList) ? 0 : removableList.Count;
        if(null != removableList) {
            foreach(ImageRef ir in removableList) {
                _cachedDict.Remove(ir.name);
                ir.DestoryTexture();
            }
            removableList.Clear();
        }

        return count;
    }

    /// <summary>
    /// Walks a snapshot of all entries in the order ImageRef.SortByAccess gives and destroys unused
    /// ones until oldestCount are gone. Entries still in use are skipped, so the result can be
    /// lower than requested.
    /// </summary>
    int Unload(int oldestCount)
    {
        List<ImageRef> removableList = new List<ImageRef>();
        removableList.AddRange(_cachedDict.Values);

        removableList.Sort(ImageRef.SortByAccess);
        int resultCount = 0;
        for(int i = 0; i < removableList.Count; ++i) {
            ImageRef ir = removableList[i];
            if(ir.isUnused) {
                _cachedDict.Remove(ir.name);
                ir.DestoryTexture();
                resultCount++;
            }
            if(resultCount >= oldestCount) {
                break;
            }
        }

        removableList.Clear();
        return resultCount;
    }

    private void LateUpdate() {
        if(_tooManyTextures) {
            // For example, with 65 entries and a limit of 60, it asks to unload 5. If only 3 are
            // unused, the limit grows by 2 to 62, so later inserts do not keep retrying the same
            // in-use entries.
            int oldestCount = _cachedDict.Count - MAX_CACHED_COUNT;
            int unloadCount = Unload(oldestCount);
            DordatorLog.LogInfo(_logPrefix, string.Format("too many textures, unload[{0}][{1}]", oldestCount, unloadCount));
            if(unloadCount < oldestCount) {
                MAX_CACHED_COUNT += oldestCount - unloadCount;
            }
            _tooManyTextures = false;
        }
    }

	public void PrepareVcodeBytes(string url, Action<bool, byte[], string> callback)
	{
		StartCoroutine(CoPrepareVcodeBytes(url, callback));
	}

	IEnumerator CoPrepareVcodeBytes(string url, Action<bool, byte[], string> callback)
	{
		// Downloads raw bytes through the WWW class. The callback gets (true, bytes, null) on
		// success or (false, null, error) on failure.
		using (WWW w = new WWW(url))
		{
            yield return w;
            
			if (string.IsNullOrEmpty(w.error))
			{
				if (null != callback) {
					callback(true, w.bytes, null);
				}
			} else {
                if (null != callback) {
					callback(false, null, w.error);
				}
			}
		}    
	}

    /// <summary>
    /// Blocks the calling thread until the response arrives. Any exception counts as unreachable,
    /// including the WebException that GetResponse throws for HTTP error statuses.
    /// </summary>
    public bool IsCanConnect(string url)
    {
        // Connect To remote server
        HttpWebRequest Myrq = null;
        HttpWebResponse myrp = null;
        bool result = true;
        try
        {
            Myrq = (HttpWebRequest)WebRequest.Create(url);
            myrp = (HttpWebResponse)Myrq.GetResponse();
        }
        catch (Exception)
        {
            result = false;
        }
        finally
        {
            //关掉数据流
            if (myrp != null)
            {
                // Closing the response releases its connection. The request object itself needs no
                // cleanup.
                myrp.Close();
            }
        }

        return result;
    }
}
