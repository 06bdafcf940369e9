/*
 * Runs network diagnostics on the host of a URL: a DNS lookup, a ping and a trace route through
 * native functions, on an IO thread-pool thread. The combined text is cached per host in
 * m_TestedUrlList, and CollectNetInfo skips hosts already there unless forced, handing back the
 * cached text with bnew false. CollectAndUploadNetInfo passes CollectNetInfoCallback, which, for a
 * new non-empty result, registers UploadNetInfo on the game object service's Update event. That
 * starts a coroutine which posts the cached text, wrapped by LogUpload.GetTrackerContent, to
 * LogUpload's upload URL.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Text;
using System.Collections;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace ValleTra
{
    public class NDCollect
    {
        /// <summary>
        /// Host to combined diagnostic text; an empty value marks a host that was tested but has no
        /// text yet.
        /// </summary>
        private static Dictionary<string, string> m_TestedUrlList = new Dictionary<string, string>();
        private const string QV_DLL_NAME = "qiyind";
        /// <summary>
        /// Set after the first NDInit so the native library is initialized once, on the first
        /// collection.
        /// </summary>
        private static bool m_bInitialized = false;

        private const string NDCollectLogTag = "NDCollect";

        [DllImport(QV_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NDInit();

        /// <summary>
        /// The native side writes up to len characters into result; [Out] copies them back into the
        /// StringBuilder.
        /// </summary>
        [DllImport(QV_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NDPing(
                    string url,
                    int cnt,
                    [Out][MarshalAs(UnmanagedType.LPStr)] StringBuilder result,
                    int len,
                    string addtionMsg = "");

        [DllImport(QV_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NDNSLookUp(
                    string url,
                    int iptype,
                    int timeout,
                    int getsip,
                    [Out][MarshalAs(UnmanagedType.LPStr)] StringBuilder result,
                    int len,
                    string addtionMsg = "");

        [DllImport(QV_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NDTraceRoute(
                        string url,
                        [Out][MarshalAs(UnmanagedType.LPStr)] StringBuilder result,
                        int len,
                        string addtionMsg = "");

        /// <summary>
        /// new Uri throws on a relative or malformed URL, and that exception leaves CollectNetInfo
        /// before anything is cached.
        /// </summary>
        private static string GetURLHost(string url)
        {
            Uri uri = new Uri(url);
            return uri.Host;
        }

        private class NDParam
        {
            public string host;
            public string url;
            public string descript;
            public NDParam(string _host, string _url, string _descript)
            {
                host = _host;
                url = _url;
                descript = _descript;
            }
        }

        private class CollectInfo
        {
            public string host;
            public string result;
            public bool bnew;
            public CollectInfo(string _host, string _result, bool _bnew)
            {
                host = _host;
                result = _result;
                bnew = _bnew;
            }
        }

        /// <summary>
        /// Produces one text block: url, description, then the DNS, ping and trace route output,
        /// each on its own lines. A null parameter or empty host returns an empty string.
        /// </summary>
        private static object _CollectNetInfo(object param)
        {
            StringBuilder sb = new StringBuilder();
            if (!m_bInitialized)
            {
                NDInit();
                m_bInitialized = true;
            }
            NDParam ndparam = (NDParam)param;
            if (ndparam != null && !string.IsNullOrEmpty(ndparam.host))
            {
                DordatorLog.LogInfo(NDCollectLogTag, string.Format("url=[{0}]desc=[{1}]", ndparam.url, ndparam.descript));
                try
                {
                    sb.AppendLine(ndparam.url);
                    sb.AppendLine(ndparam.descript);
                    StringBuilder result = new StringBuilder(10240);
                    // Each call gets a fresh buffer whose 10240 capacity matches the len argument,
                    // so output from one step never carries into the next.
                    NDNSLookUp(ndparam.host, 0, 5, 1, result, 10240);
                    DordatorLog.LogInfo(NDCollectLogTag, result.ToString());
                    sb.AppendLine(result.ToString());
                    result = new StringBuilder(10240);
                    // Pings the host with a count of 4.
                    NDPing(ndparam.host, 4, result, 10240);
                    DordatorLog.LogInfo(NDCollectLogTag, result.ToString());
                    sb.AppendLine(result.ToString());
                    result = new StringBuilder(10240);
                    NDTraceRoute(ndparam.host, result, 10240);
                    DordatorLog.LogInfo(NDCollectLogTag, result.ToString());
                    sb.AppendLine(result.ToString());
                }
                catch(Exception e)
                {
                    DordatorLog.LogError(NDCollectLogTag, e.Message);
                }
            }
            return sb.ToString();
        }

        public static void CollectNetInfo(string url, string descript, Action<object> cb, bool bforce = false)
        {
            string host = GetURLHost(url);

            // Cache hit: the callback gets the stored text with bnew false, which may still be
            // empty while a collection is running or after one returned nothing.
            if (!bforce && m_TestedUrlList.ContainsKey(host))
            {
                if (cb != null)
                {
                    cb(new CollectInfo(host, m_TestedUrlList[host], false));
                }
                return;
            }

            // Marks the host before the task runs, so a second call during collection returns
            // early instead of starting another.
            m_TestedUrlList[host] = string.Empty;

            Action<VRThreadPool.ClientHandle, VRThreadPool.TaskStatus, System.Object> callback = (handle, status, result)=>
            {
                string detail = result as string;
                // An empty result leaves the empty marker, but the callback still receives bnew
                // true with that empty detail.
                if (!string.IsNullOrEmpty(detail))
                {
                    m_TestedUrlList[host] = detail;
                }
                if (cb != null)
                {
                    cb(new CollectInfo(host, detail, true));
                }
            };
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.IO,
                _CollectNetInfo, callback, "CollectNetInfo", new NDParam(host, url, descript));
        }

        private static IEnumerator _UploadNetInfo(object param)
        {
            CollectInfo ci = param as CollectInfo;
            if(ci != null)
            {
                // Sends the cached text for the host, not ci.result, with tp 1000 and the host as
                // description; the reply is not read.
                byte[] zippedData = LogUpload.GetTrackerContent(m_TestedUrlList[ci.host], 1000, ci.host);
                UnityWebRequest req = new UnityWebRequest(LogUpload.m_UploadURL, "POST");
                req.SetRequestHeader("Content-Encoding", "gzip");
                req.uploadHandler = new UploadHandlerRaw(zippedData);
                req.downloadHandler = new DownloadHandlerBuffer();
                yield return req.SendWebRequest();
            }
        }

        private static void UploadNetInfo(object param)
        {
            // Runs the upload coroutine on the game object service, since this static class has no
            // MonoBehaviour of its own.
            VRServiceManager.GetGameObjectService().StartCoroutine(_UploadNetInfo(param));
        }

        private static void CollectNetInfoCallback(object param)
        {
            CollectInfo ci = param as CollectInfo;
            if(ci != null)
            {
                if(!ci.bnew)
                {
                    return;
                }
                if (!string.IsNullOrEmpty(ci.result))
                {
                    // Cached results (bnew false) and empty results are not uploaded; new text is
                    // handed to UploadNetInfo through the Update event.
                    VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, UploadNetInfo, param, false);
                }
            }
        }

        public static void CollectAndUploadNetInfo(string url, string descript = "")
        {
            // Uses CollectNetInfoCallback, so new diagnostics for a host are uploaded and repeat
            // calls for the same host are not.
            CollectNetInfo(url, descript, CollectNetInfoCallback);
        }
    }

}
