/*
 * Wraps a native library's Cdecl exports in two ways: key getters turn returned C strings into
 * managed strings, and qvGet, qvPost and qvDownload send requests. Each request builds a JSON
 * header string with FormatHeader, packs url, header, method and payload into one struct and hands
 * it to qvRequest. For URLs under DomainUtils.VrServerUrl the header is filled with apiKey,
 * Api-version, cliv and authCookie defaults, so SetApiKey and SetClientVersion must run before
 * those requests carry real values. Nested request classes fill base request constructors from
 * login, system-info and platform services at construction time. The callback-style ones reach the
 * network through the game-object update event and then a Login thread-pool task, while the
 * self-contained IRequest classes post a payload, parse the JSON reply and keep it for Response().
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using DordatorNet;

namespace ValleTra
{
    public partial class DordatorVideo
    {
        /// <summary>
        /// Sentinels at the edges of each integer range; the negative one sits one above MinValue,
        /// so negating INVALIDNEGATIVE gives exactly INVALIDPOSITIVE, which negating int.MinValue
        /// could not do without overflowing.
        /// </summary>
        public const int INVALIDPOSITIVE = int.MaxValue;
        public const int INVALIDNEGATIVE = int.MinValue + 1;

        /// <summary>
        /// Same pairing as the int sentinels: -(long.MinValue + 1) equals long.MaxValue.
        /// </summary>
        public const long INVALID64POSITIVE = long.MaxValue;
        public const long INVALID64NEGATIVE = long.MinValue + 1;

        /// <summary>
        /// Unlike the integer pairs, the float negative sentinel is Single.MinValue itself, which
        /// is already the exact negation of Single.MaxValue.
        /// </summary>
        public const float INVALIDFLOATPOSITIVE = Single.MaxValue;
        public const float INVALIDFLOATNEGATIVE = Single.MinValue;

        public const string INVALIDSTRING = "";

        public const string MODULENAME = "PROTOCOL";


        #region DORDATOR_VIDEO_LIB_API
        /// <summary>
        /// Every import below binds to this one library name with Cdecl; the runtime maps the bare
        /// name to the platform's library file when the first call is made.
        /// </summary>
        private const string QV_DLL_NAME = "qiyivideo";
        [DllImport(QV_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern int qvInit();
        [DllImport(QV_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern int qvSetEnv(string certPath);
        [DllImport(QV_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern int qvUninit();
        [DllImport(QV_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr qvReleaseCStr(IntPtr ptrCStr);
        [DllImport(QV_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr qvGetLanlarioEncryptKey();
        [DllImport(QV_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr qvGetLanlarioLiveChatSignKey();
        [DllImport(QV_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr qvGetPassportRsaPublicKey();
        [DllImport(QV_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr qvGetSportRsaPrivateKey(bool release);
        [DllImport(QV_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr qvGetSportAesKey(bool release);
        [DllImport(QV_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr qvGetSportLiveChatSignKey(string agentType);

        [DllImport(QV_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr qvGetDecrypKey();


        /// <summary>
        /// Unlike its siblings, s1 comes back as a plain 64-bit value, so no pointer conversion is
        /// involved.
        /// </summary>
        [DllImport(QV_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern long qvGetIvgVideoSigned_s1();
        [DllImport(QV_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr qvGetIvgVideoSigned_s2();
        [DllImport(QV_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr qvGetIvgVideoSigned_key();

        /// <summary>
        /// Each key getter in this group converts the native pointer with StringUtil.GetString and
        /// returns the managed copy.
        /// </summary>
        public static string GetLanlarioEncryptKey()
        {
            return StringUtil.GetString(qvGetLanlarioEncryptKey());
        }

        public static string GetLanlarioLiveChatSignKey()
        {
            return StringUtil.GetString(qvGetLanlarioLiveChatSignKey());
        }

        public static string GetPassportRsaPublicKey()
        {
            return StringUtil.GetString(qvGetPassportRsaPublicKey());
        }

        /// <summary>
        /// The release flag is forwarded unchanged to the native getter, as in GetSportAesKey.
        /// </summary>
        public static string GetSportRsaPrivateKey(bool release)
        {
            return StringUtil.GetString(qvGetSportRsaPrivateKey(release));
        }

        public static string GetSportAesKey(bool release)
        {
            return StringUtil.GetString(qvGetSportAesKey(release));
        }

        /// <summary>
        /// The native getter takes the agent type as an argument, and it is read from
        /// PlatformManager on every call rather than cached.
        /// </summary>
        public static string GetSportLiveChatSignKey()
        {
            string agentType = PlatformManager.GetAgentType();
            return StringUtil.GetString(qvGetSportLiveChatSignKey(agentType));
        }

        public static string GetDecryKeyForChannelUuid()
        {
            return StringUtil.GetString(qvGetDecrypKey());
        }

        public static Int64 GetIvgVideoSigned_s1()
        {
            return qvGetIvgVideoSigned_s1();
        }
        public static string GetIvgVideoSigned_s2()
        {
            return StringUtil.GetString(qvGetIvgVideoSigned_s2());
        }
        public static string GetIvgVideoSigned_key()
        {
            return StringUtil.GetString(qvGetIvgVideoSigned_key());
        }



        /// <summary>
        /// Stored for FormatHeader; VR-server requests sent before this call carry the initial
        /// empty string in their apiKey header.
        /// </summary>
        public static void SetApiKey(string key)
        {
            _apiKey = key;
        }

        /// <summary>
        /// The header names are public static fields, not consts, so they can be reassigned at
        /// runtime; FormatHeader reads them on every call.
        /// </summary>
        public static string header_apiVersion = "Api-version";

        /// <summary>
        /// Default value FormatHeader puts in the Api-version header when the caller supplies none.
        /// </summary>
        public static string _apiVersion = "v17";

        public static string header_apikey = "apiKey";

        static string _apiKey = string.Empty;

        public static string header_cliv = "cliv";

        static string _cliv = string.Empty;

        public static string header_authCookie = "authCookie";

        /// <summary>
        /// Same pattern as SetApiKey: later VR-server requests pick the value up in the cliv
        /// header.
        /// </summary>
        public static void SetClientVersion(string v)
        {
            _cliv = v;
        }

        /// <summary>
        /// Returns the headers as one JSON object string. Outside VrServerUrl the caller's
        /// dictionary is serialized as given, and a null or empty one yields an empty string rather
        /// than "{}". For VR-server URLs each of the four defaults is added only when its key is
        /// missing, so caller values win. Example: {cliv:"x"} becomes apiKey=_apiKey,
        /// Api-version=v17, cliv=x, authCookie from the login service. A non-null caller dictionary
        /// is filled in place, so it holds the defaults afterwards.
        /// </summary>
        static string FormatHeader(string url, Dictionary<string, string> headerDict)
        {
            // Plain prefix test on the URL text; any URL not beginning with the VR server string
            // takes the pass-through branch.
            if (!url.StartsWith(DomainUtils.VrServerUrl))
            {
                if (headerDict == null || headerDict.Count == 0)
                {
                    return string.Empty;
                }
                return LitJson.JsonMapper.ToJson(headerDict);
            }

            // A null dictionary is replaced so VR-server requests still get all four defaults when
            // the caller passes none.
            if (headerDict == null)
            {
                headerDict = new Dictionary<string, string>();
            }
            if (!headerDict.ContainsKey(header_apikey))
            {
                headerDict.Add(header_apikey, _apiKey);
            }
            if (!headerDict.ContainsKey(header_apiVersion))
            {
                headerDict.Add(header_apiVersion, _apiVersion);
            }
            if (!headerDict.ContainsKey(header_cliv))
            {
                headerDict.Add(header_cliv, _cliv);
            }
            if (!headerDict.ContainsKey(header_authCookie))
            {
                // The cookie is fetched when the header is built, so it reflects the login state
                // at the moment of the request, not when the request object was made.
                headerDict.Add(header_authCookie, VRServiceManager.GetLoginService().GetAuthCookie());
            }

            return LitJson.JsonMapper.ToJson(headerDict);
        }

        /// <summary>
        /// Passes the struct by ref so respPtr written by the native side is visible afterwards.
        /// Returns the native code unchanged, with 0 meaning success. On failure it logs and
        /// reports to NDCollect and resp stays empty; on success with a zero pointer resp also
        /// stays empty.
        /// </summary>
        static int qvRequestWrapper(string url, string header, string method, string payload, out string resp)
        {
            qv_request_param qvRequestParam = new qv_request_param();
            qvRequestParam.url = url;
            qvRequestParam.header = header;
            qvRequestParam.method = method;
            qvRequestParam.payload = payload;

            int err = qvRequest(ref qvRequestParam);
            // An out parameter must be assigned on every path; setting it here covers both the
            // error branch and a zero respPtr.
            resp = string.Empty;
            if (err == 0)
            {
                if (qvRequestParam.respPtr != IntPtr.Zero)
                {
                    resp = StringUtil.GetString(qvRequestParam.respPtr);
                    // Release comes strictly after GetString has copied the text; the reverse
                    // order would read freed memory.
                    qvReleaseCStr(qvRequestParam.respPtr);
                }
            }
            else
            {
                // Example: url "u", method "post", native code 5 gives "[u][post][5]", which goes
                // both to the error log and to the net-info upload.
                string localErrorMsg = string.Format("[{0}][{1}][{2}]", qvRequestParam.url, qvRequestParam.method, err);

                DordatorLog.LogError("NDCollect", localErrorMsg);
                NDCollect.CollectAndUploadNetInfo(url, localErrorMsg);
            }
            return err;
        }

        /// <summary>
        /// The three verbs differ only in the method string handed to the native request; the
        /// payload is passed even for get.
        /// </summary>
        public static int qvGet(string url, Dictionary<string, string> headerDict, string payload, out string resp)
        {
            return qvRequestWrapper(url, FormatHeader(url, headerDict), "get", payload, out resp);
        }

        public static int qvPost(string url, Dictionary<string, string> headerDict, string payload, out string resp)
        {
            return qvRequestWrapper(url, FormatHeader(url, headerDict), "post", payload, out resp);
        }

        public static int qvDownload(string url, Dictionary<string, string> headerDict, string payload, out string resp)
        {
            return qvRequestWrapper(url, FormatHeader(url, headerDict), "download", payload, out resp);
        }

        /// <summary>
        /// Takes the parameter struct by reference so the native side can write the response
        /// pointer back into it.
        /// </summary>
        [DllImport(QV_DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern int qvRequest(ref qv_request_param param);
        #endregion

        #region DordatorVideo Request Class
        /// <summary>
        /// A null wifiMac is replaced with an empty string before reaching the base constructor;
        /// every other argument passes through unchanged.
        /// </summary>
        public class RequestContentsEx : RequestContents
        {
            public RequestContentsEx(string platform, string authCookie, int cardID, string page,
                string pageSize, string wifiMac, string[] cardIDList, int isSupportHugescreen)
            : base(platform, authCookie, cardID, page, pageSize, wifiMac == null ? string.Empty : wifiMac, cardIDList, isSupportHugescreen)
            {

            }
            /// <summary>
            /// Reads a public instance field named qipuId by reflection from any object. Returns -1
            /// when the object is null, has no such field, or the field holds null. The unboxing
            /// cast needs the boxed value to be exactly a long; an int field would throw
            /// InvalidCastException.
            /// </summary>
            public long GetQipuID(object s)
            {
                if (s == null)
                {
                    return -1;
                }
                FieldInfo info = s.GetType().GetField("qipuId");
                if (info == null)
                {
                    return -1;
                }
                object o = info.GetValue(s);
                if (o == null)
                {
                    return -1;
                }
                return (long)o;
            }
            /// <summary>
            /// Copies each public field of s's type from d into s and returns s. Fields whose value
            /// in d is null are skipped, so s keeps its own value there. d's type must expose a
            /// public field for every name s has, or GetField returns null and the GetValue call
            /// throws.
            /// </summary>
            private object moveValue(object s, object d)
            {
                FieldInfo[] finfos = s.GetType().GetFields();
                foreach (FieldInfo finfo in finfos)
                {

                    object value = d.GetType().GetField(finfo.Name).GetValue(d);
                    if (value == null)
                    {
                        continue;
                    }
                    // Value-type fields come back boxed and never null, so they are always copied;
                    // only null reference fields are left untouched.
                    s.GetType().InvokeMember(finfo.Name, BindingFlags.SetField, null, s, new object[] { value });
                }
                return s;
            }
        }
        public class RequestIvrMetaEx : RequestIvrMeta
        {
            /// <summary>
            /// The base request receives the qipu id, a platform value from PlatformManager and the
            /// app version, all read at construction.
            /// </summary>
            public RequestIvrMetaEx(string qipuID)
                : base(qipuID, PlatformManager.GetLongYuan_p1(), VRServiceManager.GetSystemInfoService().AppVersionName)
            {
            }
            /// <summary>
            /// Turns a JSON array of objects whose values are arrays into a list of dictionaries
            /// from key to the string forms of the items. A null or non-array input returns an
            /// empty list. Example: [{"a":[1,2]},{"b":[]}] yields [{a:["1","2"]},{b:[]}].
            /// </summary>
            private List<Dictionary<string, List<string>>> ParseContentByMonth(LitJson.JsonData jd)
            {
                List<Dictionary<string, List<string>>> lst = new List<Dictionary<string, List<string>>>();
                if (jd != null && jd.IsArray)
                {
                    for (int i = 0; i < jd.Count; i++)
                    {
                        Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
                        foreach (string k in jd[i].Keys)
                        {
                            LitJson.JsonData innerJd = jd[i][k];
                            List<string> innerLst = new List<string>();
                            // A null value still adds the key, with an empty list, rather than
                            // dropping it.
                            if (innerJd != null)
                            {
                                for (int j = 0; j < innerJd.Count; j++)
                                {
                                    innerLst.Add(innerJd[j].ToString());
                                }
                            }
                            dic.Add(k, innerLst);
                        }
                        lst.Add(dic);
                    }
                }
                return lst;
            }
        }

        /// <summary>
        /// All five arguments go to the base search request unchanged.
        /// </summary>
        public class RequestSearchEx : RequestSearch
        {
            public RequestSearchEx(string key, int page, int pageSize, int tabType, int isSupportHugescreen)
                : base(key, page, pageSize, tabType, isSupportHugescreen)
            {
            }
        }

        /// <summary>
        /// The auth cookie is sent only when logged in, otherwise an empty string. rpage and s2 are
        /// Base64-encoded when present and stay null when absent, whereas a null block becomes an
        /// empty string. The PTID, two literal 1 values and the app version fill the remaining base
        /// parameters.
        /// </summary>
        public class RequestCloudControlEx : RequestCloudControl
        {
            public RequestCloudControlEx(string business, string tvId,
                string rpage, string block, string s2)
                : base(VRServiceManager.GetLoginService().IsLogin() ?
                    VRServiceManager.GetLoginService().GetAuthCookie() : string.Empty,
                business, PlatformManager.GetPTID(), tvId,
                rpage != null ? Base64Utility.Encode(rpage) : rpage,
                block == null ? string.Empty : block,
                s2 != null ? Base64Utility.Encode(s2) : s2,
                1, 1, VRServiceManager.GetSystemInfoService().AppVersionName)
            {

            }
        }

        /// <summary>
        /// Defaults request page 1 with 20 items. Device, agent, version, UA model, network and OS
        /// values are read when the object is built, so a kept instance sends that snapshot.
        /// </summary>
        public class RequestDownLoadHistoryRecordEx : RequestDownLoadHistoryRecord
        {
            public RequestDownLoadHistoryRecordEx(int page_num = 1, int page_size = 20)
                : base(VRServiceManager.GetLoginService().GetAuthCookie(),
                    VRServiceManager.GetSystemInfoService().DeviceId,
                    PlatformManager.GetAgentType(),
                    VRServiceManager.GetSystemInfoService().AppVersionName,
                    VRServiceManager.GetSystemInfoService().GetDeviceUaModel(),
                    VRServiceManager.GetSystemInfoService().NetworkInfo,
                    VRServiceManager.GetSystemInfoService().GetOsSummary(),
                    "0",
                    "0",
                    "1",
                    page_num,
                    page_size,
                    string.Empty
                    )
            {

            }
        }

        /// <summary>
        /// TERMINAL_ID is sent as a fixed string. Identifiers, coordinates, network and OS details
        /// are gathered from the system-info service at construction, and upload_records is passed
        /// through untouched.
        /// </summary>
        public class RequestUpLoadHistoryRecordEx : RequestUpLoadHistoryRecord
        {
            public const string TERMINAL_ID = "70";
            public RequestUpLoadHistoryRecordEx(List<HistoryUploadItem> upload_records)
                : base(VRServiceManager.GetLoginService().GetAuthCookie(),
                        VRServiceManager.GetSystemInfoService().DeviceId,
                        PlatformManager.GetAgentType(),
                        VRServiceManager.GetSystemInfoService().AppVersionName,
                        VRServiceManager.GetSystemInfoService().GetDeviceUaModel(),
                        TERMINAL_ID,
                        upload_records,
                        VRServiceManager.GetSystemInfoService().Qyid,//qyid
                        VRServiceManager.GetSystemInfoService().MacAddress,//Mac
                        VRServiceManager.GetSystemInfoService().GetIMEI(false),//IMEI
                        VRServiceManager.GetSystemInfoService().GetLongitude(),//longitude 经度
                        VRServiceManager.GetSystemInfoService().GetLatitude(),// latitude //纬度
                        string.Empty,
                        VRServiceManager.GetSystemInfoService().NetworkInfo,
                        VRServiceManager.GetSystemInfoService().GetOsSummary(),
                        string.Empty,
                        string.Empty
                        )
            {

            }
        }

        /// <summary>
        /// Builds one flat JSON object from three sources in this order: the named params, the
        /// optional global values, then InteractiveUtil.GetInteractivePairs. Dictionary.Add throws
        /// ArgumentException on a repeated key, so the sources must not share a name, or the
        /// constructor throws.
        /// </summary>
        public class RequestInteractiveEx : IRequest
        {
            public RequestInteractiveEx(InteractiveParamEx interactiveParam)
            {
                _url = DomainUtils.InteractiveServerUrl + "/lazy_cat/2.0/interactive";
                Dictionary<string, object> d = new Dictionary<string, object>();
                // Each param keeps its object type, so Json.NET serializes numbers and nested
                // objects as they are rather than as strings.
                foreach (NameParam np in interactiveParam)
                {
                    d.Add(np.paramName, np.param);
                }
                if (interactiveParam.mglobalvalues != null)
                {
                    foreach (KeyValuePair<string, string> kvp in interactiveParam.mglobalvalues)
                    {
                        d.Add(kvp.Key, kvp.Value);
                    }
                }
                Dictionary<string, string> gets = DORDATOR.Interactive.InteractiveUtil.GetInteractivePairs;
                foreach (KeyValuePair<string, string> kvp in gets)
                {
                    d.Add(kvp.Key, kvp.Value);
                }
                // Serialized once here; every Request call posts this same payload.
                _payload = Newtonsoft.Json.JsonConvert.SerializeObject(d);
            }
            private InteractiveInfoProto _respData = null;
            /// <summary>
            /// Posts with a JSON content type header adjusted by InteractiveUtil.HeaderInteractive.
            /// A transport failure returns the native code. An unparsable or null reply gives 1,
            /// and a reply whose code differs from A00000 also gives 1 but is still stored. Only
            /// transport success plus a matching code returns 0.
            /// </summary>
            public int Request()
            {
                string s = string.Empty;
                Dictionary<string, string> d = new Dictionary<string, string> { { "Content-Type", "application/json" } };
                int r = qvPost(_url, DORDATOR.Interactive.InteractiveUtil.HeaderInteractive(d), _payload, out s);
                if (r == 0)
                {
                    InteractiveInfoProto p = null;
                    try
                    {
                        p = UnityEngine.JsonUtility.FromJson<InteractiveInfoProto>(s);
                    }
                    catch (ArgumentException)
                    {
                        p = null;
                    }
                    if (p == null)
                    {
                        r = 1;
                    }
                    else
                    {
                        if (!p.code.Equals("A00000"))
                        {
                            r = 1;
                        }
                        _respData = p;
                    }
                }

                return r;
            }

            /// <summary>
            /// Null until a Request parses a reply. A later failed parse does not overwrite it, so
            /// it can still hold an earlier reply.
            /// </summary>
            public object Response()
            {
                return _respData;
            }

            string _url = string.Empty;
            string _payload = string.Empty;
        }

        /// <summary>
        /// Only the endpoint changes: _url is reassigned after the base constructor has run,
        /// replacing whatever the base set.
        /// </summary>
        public class RequestInteractiveLastPointEx : RequestInteractiveLastPoint
        {
            public RequestInteractiveLastPointEx(string uniqueId, string fileName, string version, string protocolVersion)
                : base(uniqueId, fileName, version, protocolVersion)
            {
                _url = DomainUtils.InteractiveServerUrl + "/lazy_cat/2.0/last_point";
            }
        }

        /// <summary>
        /// Same pattern as RequestInteractiveLastPointEx, with the linear story line path.
        /// </summary>
        public class RequestInteractiveLinearStoryLineEx : RequestInteractiveLinearStoryLine
        {
            public RequestInteractiveLinearStoryLineEx(string uniqueId, string fileName, string version, string protocolVersion, string scrn_res)
                : base(uniqueId, fileName, version, protocolVersion, scrn_res)
            {
                _url = DomainUtils.InteractiveServerUrl + "/lazy_cat/2.0/linear_story_line";
            }
        }
        /// <summary>
        /// The parameterless Request is hidden and made a compile error, so callers must use the
        /// callback form. That form registers DoRequestInMain for the update event, which queues
        /// DoRequestInThread on the Login pool. DoRequestInThread then runs the base request and
        /// invokes the callback on that worker thread.
        /// </summary>
        public class RequestChPhoneEx : RequestChPhone
        {
            /// <summary>
            /// Called from the worker thread with the base request's result code, this instance and
            /// the caller's userData.
            /// </summary>
            public delegate void RequestCallBack(int result, RequestChPhoneEx rss, object userData);

            private string m_PostPara = string.Empty;

            public RequestChPhoneEx(string env_token, string cellphoneNumber, string areacode, string session_id = "")
                : base(env_token, VRServiceManager.GetLoginService().GetAuthCookie(),
                       cellphoneNumber,
                       areacode,
                       VRServiceManager.GetSystemInfoService().DeviceId,
                       PlatformManager.GetPTID(),
                       NetUtils.PassportGetQC005(),
                       "3",
                       VRServiceManager.GetSystemInfoService().FingerPrint,
                       string.Empty,
                       VRServiceManager.GetSystemInfoService().AppVersionName,
                       PlatformManager.GetAgentType(),
                       1,
                       string.Empty,
                       session_id,
                       string.Empty)
            {
            }

            /// <summary>
            /// Carries the callback and userData through the untyped object parameter of both the
            /// update event and the thread-pool task.
            /// </summary>
            class RequestCellphonePara
            {
                public object userData;
                public RequestCallBack cb;
            }

            /// <summary>
            /// Runs on the thread-pool worker; base.Request() reaches the base method, not the
            /// hidden one here. The callback runs on this worker thread, so any Unity object access
            /// inside it happens off the main thread.
            /// </summary>
            object DoRequestInThread(object param)
            {
                int ret = base.Request();
                RequestCellphonePara req = (RequestCellphonePara)param;
                // A null param skips the callback, but the request has already been sent by then.
                if (req != null)
                {
                    req.cb(ret, this, req.userData);
                }

                return null;
            }
            /// <summary>
            /// Called by the game-object service with the req given at registration, which it
            /// passes unchanged as the task argument.
            /// </summary>
            void DoRequestInMain(object param)
            {
                VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
                    ThreadPoolType.Login, DoRequestInThread, null,
                    "RequestCellphoneAuthcodeLoginEx.Request", param);
            }

            /// <summary>
            /// error: true turns any call through this type into a build error. A call through a
            /// base-class reference resolves to the base method instead, because new hides it
            /// rather than overriding it.
            /// </summary>
            [Obsolete("use Request(RequestCallBack cb)", true)]
            new public int Request()
            {
                DordatorLog.LogError("UNITY", "Error RequestCellphoneAuthcodeLoginEx: you can't call this method, use Request(RequestCallBack cb)");
                return 1;
            }

            /// <summary>
            /// Returns at once, and the result arrives only through cb. Each call makes its own
            /// carrier, so separate calls keep separate callbacks while sharing this object's
            /// request fields.
            /// </summary>
            public void Request(RequestCallBack cb, object userData)
            {
                RequestCellphonePara req = new RequestCellphonePara();
                req.cb = cb;
                req.userData = userData;
                VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update ,DoRequestInMain, req, false);
            }
        }

        /// <summary>
        /// Same deferred callback flow as RequestChPhoneEx. The timestamp is
        /// TimerService.GetTimeStamp() integer-divided by 1000 at construction, so 12345 becomes
        /// "12", and a long-kept instance sends its creation time.
        /// </summary>
        public class RequestEnvCheckEx : RequestEnvCheck
        {
            public delegate void RequestCallBack(int result, RequestEnvCheckEx rss, object userData);

            private string m_PostPara = string.Empty;

            public RequestEnvCheckEx()
                : base(VRServiceManager.GetLoginService().GetAuthCookie(),
                             PlatformManager.GetPTID(),
                             VRServiceManager.GetSystemInfoService().DeviceId,
                             (TimerService.GetTimeStamp() / 1000).ToString(),
                             string.Empty,
                             VRServiceManager.GetSystemInfoService().AppVersionName,
                             string.Empty, string.Empty, string.Empty, "1", string.Empty, "3",
                             PlatformManager.GetAgentType(),
                             string.Empty, string.Empty, string.Empty,
                             "1.2", "email"
                            )
            {
            }

            class RequestCellphonePara
            {
                public object userData;
                public RequestCallBack cb;
            }

            /// <summary>
            /// Worker-side step: runs the base request, then calls back with the result on this
            /// thread.
            /// </summary>
            object DoRequestInThread(object param)
            {
                int ret = base.Request();
                RequestCellphonePara req = (RequestCellphonePara)param;
                if (req != null)
                {
                    req.cb(ret, this, req.userData);
                }

                return null;
            }
            void DoRequestInMain(object param)
            {
                VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
                    ThreadPoolType.Login, DoRequestInThread, null,
                    "RequestCellphoneAuthcodeLoginEx.Request", param);
            }

            [Obsolete("use Request(RequestCallBack cb)", true)]
            new public int Request()
            {
                DordatorLog.LogError("UNITY", "Error RequestCellphoneAuthcodeLoginEx: you can't call this method, use Request(RequestCallBack cb)");
                return 1;
            }

            /// <summary>
            /// Schedules through the update event exactly as in RequestChPhoneEx; the result comes
            /// only through cb.
            /// </summary>
            public void Request(RequestCallBack cb, object userData)
            {
                RequestCellphonePara req = new RequestCellphonePara();
                req.cb = cb;
                req.userData = userData;
                VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, DoRequestInMain, req, false);
            }
        }

        /// <summary>
        /// Public fields on a Serializable class let JsonUtility fill it; field names must match
        /// the JSON keys exactly.
        /// </summary>
        [Serializable]
        public class EnvCheckResult
        {
            public string token;
            public int level;
            public int auth_type;
            public int secure_page;
            public string ac;
            public string e;
            public string p;
        }

        /// <summary>
        /// Parse target for the env-check reply; JsonUtility fills code, data and msg by exact
        /// field name.
        /// </summary>
        [Serializable]
        public class ResponseEnvCheckProto
        {
            public string code;
            public EnvCheckData data;
            public string msg;
        }
        /// <summary>
        /// Builds a signed form payload once and posts it to a first security URL. Whenever that
        /// attempt does not end in 0, it posts once more to a second URL. Both attempts apply the
        /// same checks, and the second attempt's result is what gets returned.
        /// </summary>
        public class RequestEnvCheckNew : IRequest
        {
            /// <summary>
            /// Both URLs come from field initializers, so they are fixed when the object is
            /// created.
            /// </summary>
            string _firstUrl = DomainUtils.SecurityServerUrl + "/apis/eye/env_check.action";
            string _retryUrl = DomainUtils.SecurityServerUrl2 + "/apis/eye/env_check.action";
            string _payload;

            ResponseEnvCheckProto _proto;
            /// <summary>
            /// Keys are appended in ascending order: agentType, api_version, app_version,
            /// authcookie, deviceId, forceVerifyMethod, ptid, requestType, serviceID. Values go in
            /// as given with no URL encoding, e.g. "agentType=7&amp;api_version=1.2&amp;...". The
            /// step order matters: TextKeyModifier runs on the sorted pairs, then ts is added, then
            /// qd_sc is computed over the whole text and appended last.
            /// </summary>
            public RequestEnvCheckNew(string authcookie, string requestType, string agentType, string ptid,
                                      string deviceId, string ts, string app_version)
            {
                string serviceId = "1";
                string apiVersion = "1.2";
                string verify_method = "email";

                StringBuilder str = new StringBuilder();

                str.AppendFormat("{0}={1}&{2}={3}&{4}={5}&{6}={7}",
                    "agentType", agentType, "api_version", apiVersion,
                    "app_version", app_version, "authcookie", authcookie);

                str.AppendFormat("&{0}={1}&{2}={3}&{4}={5}&{6}={7}&{8}={9}",
                    "deviceId", deviceId, "forceVerifyMethod", verify_method,
                    "ptid", ptid, "requestType", requestType, "serviceID", serviceId);

                // Applied before ts is appended, so ts lies outside this step but inside the qd_sc
                // input.
                Passport.PassportUtil.TextKeyModifier(str);
                str.AppendFormat("&{0}={1}", "ts", ts);
                //qd_sc
                string qd_sc = Passport.PassportUtil.GetQdsc(str.ToString());
                str.AppendFormat("&{0}={1}", "qd_sc", qd_sc);
                _payload = str.ToString();

                // Only the length is logged, not the payload text.
                DordatorLog.LogInfo("PassportUser", "payload length=" + _payload.Length);
            }


            /// <summary>
            /// r ends 0 only when transport succeeds, the reply parses, code equals A00000 and data
            /// is non-null. A parse failure or null data gives 700001, a different code gives 1,
            /// and a transport failure keeps the native code.
            /// </summary>
            public int Request()
            {
                string str = string.Empty;

                string url = _firstUrl;
                int r = qvPost(url, null, _payload, out str);
                DordatorLog.LogInfo("PassportUser", "envcheck:" + str);
                if (r == 0)
                {
                    try
                    {
                        _proto = UnityEngine.JsonUtility.FromJson<ResponseEnvCheckProto>(str);
                    }
                    catch (ArgumentException)
                    {
                        _proto = null;
                    }
                    if (_proto == null)
                    {
                        // 700001 marks an unusable reply body, kept apart from 1, which marks a
                        // parsed reply with a non-matching code.
                        r = 700001;
                    }
                    else if (!_proto.code.Equals("A00000"))
                    {
                        //获取异常
                        r = 1;
                    }
                    else if (_proto.data == null)
                    {
                        r = 700001;
                    }
                }

                if (r == 0)
                {
                    return r;
                }

                // If this retry fails in transport, _proto still holds the first attempt's parse,
                // so Response() can return it alongside the retry's error code.
                r = qvPost(_retryUrl, null, _payload, out str);
                DordatorLog.LogInfo("PassportUser", "envcheck retry:" + str);
                if (r == 0)
                {
                    try
                    {
                        _proto = UnityEngine.JsonUtility.FromJson<ResponseEnvCheckProto>(str);
                    }
                    catch (ArgumentException)
                    {
                        _proto = null;
                    }
                    if (_proto == null)
                    {
                        r = 700001;
                    }
                    else if (!_proto.code.Equals("A00000"))
                    {
                        //获取异常
                        r = 1;
                    }
                    else if (_proto.data == null)
                    {
                        r = 700001;
                    }
                }

                return r;
            }

            /// <summary>
            /// Null before any Request, otherwise the last successfully parsed reply from either
            /// URL.
            /// </summary>
            public object Response()
            {
                return _proto;
            }
        }
        /// <summary>
        /// Same constructor arguments and deferred callback flow as RequestEnvCheckEx, built on the
        /// re-check base request instead.
        /// </summary>
        public class RequestEnvReCheckEx : RequestEnvReCheck
        {
            public delegate void RequestCallBack(int result, RequestEnvReCheckEx rss, object userData);

            private string m_PostPara = string.Empty;

            public RequestEnvReCheckEx()
                : base(VRServiceManager.GetLoginService().GetAuthCookie(),
                             PlatformManager.GetPTID(),
                             VRServiceManager.GetSystemInfoService().DeviceId,
                             (TimerService.GetTimeStamp() / 1000).ToString(),
                             string.Empty,
                             VRServiceManager.GetSystemInfoService().AppVersionName,
                             string.Empty, string.Empty, string.Empty, "1", string.Empty, "3",
                             PlatformManager.GetAgentType(),
                             string.Empty, string.Empty, string.Empty,
                             "1.2", "email"
                            )
            {
            }

            class RequestCellphonePara
            {
                public object userData;
                public RequestCallBack cb;
            }

            object DoRequestInThread(object param)
            {
                int ret = base.Request();
                RequestCellphonePara req = (RequestCellphonePara)param;
                if (req != null)
                {
                    req.cb(ret, this, req.userData);
                }

                return null;
            }
            void DoRequestInMain(object param)
            {
                VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
                    ThreadPoolType.Login, DoRequestInThread, null,
                    "RequestCellphoneAuthcodeLoginEx.Request", param);
            }

            [Obsolete("use Request(RequestCallBack cb)", true)]
            new public int Request()
            {
                DordatorLog.LogError("UNITY", "Error RequestCellphoneAuthcodeLoginEx: you can't call this method, use Request(RequestCallBack cb)");
                return 1;
            }

            /// <summary>
            /// Result arrives only through cb, on the Login pool worker thread.
            /// </summary>
            public void Request(RequestCallBack cb, object userData)
            {
                RequestCellphonePara req = new RequestCellphonePara();
                req.cb = cb;
                req.userData = userData;
                VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, DoRequestInMain, req, false);
            }
        }


        /// <summary>
        /// verionStr is kept in m_versionStr and not passed to the base. The base gets a seconds
        /// timestamp, token, app version, the literal "web", cryptVersion, agent type and
        /// noCryptToken, with all other slots empty.
        /// </summary>
        public class RequestVerifyInitPageEx : RequestVerifyInitPage
        {
            private string m_versionStr = string.Empty;
            public RequestVerifyInitPageEx(string token, string verionStr, string cryptVersion, string noCryptToken)
                : base((TimerService.GetTimeStamp() / 1000).ToString(), token, VRServiceManager.GetSystemInfoService().AppVersionName, "web", cryptVersion, PlatformManager.GetAgentType(), string.Empty,
           string.Empty, string.Empty, noCryptToken, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty)
            {
                m_versionStr = verionStr;
            }
        }

        /// <summary>
        /// Same argument layout as RequestVerifyInitPageEx, feeding the send-mail base request.
        /// </summary>
        public class RequestVerifySendMailEx : RequestVerifySendMail
        {
            private string m_versionStr = string.Empty;
            public RequestVerifySendMailEx(string token, string verionStr, string cryptVersion, string noCryptToken)
                : base((TimerService.GetTimeStamp() / 1000).ToString(), token, VRServiceManager.GetSystemInfoService().AppVersionName, "web", cryptVersion, PlatformManager.GetAgentType(), string.Empty,
              string.Empty, string.Empty, noCryptToken, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty)
            {
                m_versionStr = verionStr;
            }
        }

        /// <summary>
        /// Like RequestVerifyInitPageEx, but cellphoneNumber comes first and areacode fills the
        /// slot after the agent type.
        /// </summary>
        public class RequestVerifySendSmsEx : RequestVerifySendSms
        {
            private string m_versionStr = string.Empty;
            public RequestVerifySendSmsEx(string cellphoneNumber, string areacode, string token, string verionStr, string cryptVersion, string noCryptToken)
                : base(cellphoneNumber, (TimerService.GetTimeStamp() / 1000).ToString(), token, VRServiceManager.GetSystemInfoService().AppVersionName, "web", cryptVersion, PlatformManager.GetAgentType(),
               areacode, string.Empty, string.Empty, string.Empty, noCryptToken, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty)
            {
                m_versionStr = verionStr;
            }
        }

        /// <summary>
        /// Like RequestVerifyInitPageEx, but staticVerifyValue is inserted right after the token.
        /// </summary>
        public class RequestVerifyTokenEx : RequestVerifyToken
        {
            private string m_versionStr = string.Empty;
            public RequestVerifyTokenEx(string staticVerifyValue, string token, string verionStr, string cryptVersion, string noCryptToken)
                : base((TimerService.GetTimeStamp() / 1000).ToString(), token, staticVerifyValue, VRServiceManager.GetSystemInfoService().AppVersionName, "web", cryptVersion, PlatformManager.GetAgentType(),
               string.Empty, string.Empty, noCryptToken, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty)
            {
                m_versionStr = verionStr;
            }
        }

        /// <summary>
        /// The user uid is sent only when logged in, otherwise an empty string. The time argument
        /// is DateUtil.TimeMillisFrom1970() read at construction.
        /// </summary>
        public class RequestBiFeedbackEx : RequestBiFeedback
        {
            public RequestBiFeedbackEx(int actionType, string area, string cardId, string entityIds)
                : base("vr", area, VRServiceManager.GetSystemInfoService().DeviceId, VRServiceManager.GetLoginService().IsLogin() ?
                VRServiceManager.GetLoginService().GetPassportUser().GetUserUid() : string.Empty, DateUtil.TimeMillisFrom1970(), actionType, cardId, entityIds)
            {
            }

        }
        /// <summary>
        /// Nested Serializable types let JsonUtility fill data as a list of per-aid entries, each
        /// with an aid and a subscribe string.
        /// </summary>
        [Serializable]
        public class ResponseBossBatchAuthProto
        {
            public string code;
            public string msg;
            public List<ResponseBossBatchAuthProto_Data> data;

            [Serializable]
            public class ResponseBossBatchAuthProto_Data
            {
                public string aid;
                public string subscribe;
            }
        }

        public partial class RequestBossBatchAuth : IRequest
        {
            /// <summary>
            /// Builds a form payload with the keys in a fixed order: appname, messageId, aids, cid,
            /// platform, P00001, version. messageId is a fresh GUID in "N" format, 32 hex digits
            /// with no hyphens, so every instance sends a different payload. Values are inserted as
            /// given, so aids and authcookie must already be form-safe.
            /// </summary>
            public RequestBossBatchAuth(string aids, string authcookie, string ptid)
            {
                _url = DomainUtils.BossApiServerUrl + "/services/batchAuth.action";

                string appName = "vrapp";
                string messageId = Guid.NewGuid().ToString("N");
                string cid = "YOUR_BOSS_CID";
                string platform = ptid;
                string p00001 = authcookie;
                string version = "4.0";

                StringBuilder str = new StringBuilder();
                str.AppendFormat("appname={0}&messageId={1}&aids={2}&cid={3}&platform={4}&P00001={5}&version={6}", appName, messageId, aids, cid, platform, p00001, version);

                _payload = str.ToString();
                // The raw aids string is kept next to the finished payload.
                _aids = aids;
            }

            Dictionary<string, bool> _respDict;
            string _aids;
            string _url = string.Empty;
            string _payload = string.Empty;
        }
    }
    #endregion
}
