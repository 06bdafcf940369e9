/*
 * Wraps calls to the VR server as request objects, each built on DomainUtils.VrServerUrl. Most
 * request classes follow the same order. The constructor fixes the URL, an optional authCookie
 * header and a form-style payload. Request() then sends it through qvGet or qvPost, parses the
 * JSON reply and returns 0 only when the transfer gave 0 and the reply's code equals "N000".
 * Response() or GetData() hands back what Request() stored. Most replies are mapped onto
 * [Serializable] classes with Unity's JsonUtility, while the phone-configuration request merges
 * two replies with LitJson.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

namespace ValleTra
{
public partial class DordatorVideo
    {
    /*
    * descrition: 获取头适配厂商列表
    * parameter:
    * return:
    * exception: 
    */
    [Serializable]
    public class HeadAdapt 
    {
        /// <summary>
        /// Reply of the /ivr/headadapt call. RequestHeadAdapt compares code with "N000", and data
        /// carries the recommend and manufacture lists. JsonUtility fills fields by exact name, so
        /// renaming one stops it from being read.
        /// </summary>
        public string code;
        public HeadAdaptData data;
    }

    /// <summary>
    /// GET to the same /ivr/headadapt path that RequestHeadManufacturers calls, with no header and
    /// an empty payload. Its reply has the same shape as RequestHeadManufacturersInfoProto.
    /// </summary>
    public class RequestHeadAdapt : IRequest
    {
        /// <summary>
        /// Parsed reply from the latest Request(). It stays null until a body has been parsed, and
        /// it keeps its old value when qvGet returns non-zero.
        /// </summary>
        protected HeadAdapt m_data;
        protected string _url;
        protected string _payload;
        public RequestHeadAdapt()
        {
            _url = DomainUtils.VrServerUrl + "/ivr/headadapt";
            _payload = string.Empty;
        }

        /// <summary>
        /// Returns the stored reply, which can carry a code other than "N000", so the return value
        /// of Request() is the real success test.
        /// </summary>
        public HeadAdapt Response()
        {
            return m_data;
        }

        /// <summary>
        /// Result codes: a non-zero value from qvGet is passed through unchanged, 1 means the body
        /// parsed to null or its code differed from "N000", and 0 means both checks passed.
        /// </summary>
        public int Request()
        {
            string responseContent = string.Empty;
            int res = qvGet(_url, null, _payload, out responseContent);
            if (0 == res)
            {
                // m_data is assigned before the code check, so a reply with a failing status is
                // still readable through Response().
                m_data = JsonUtility.FromJson<HeadAdapt>(responseContent);
                if (m_data == null)
                {
                    res = 1;
                }
                else
                {
                    // The status must match "N000" exactly, because Equals is case-sensitive;
                    // "n000" counts as a failure.
                    if (!m_data.code.Equals("N000"))
                    {
                        res = 1;
                    }
                }
            }
            return res;
        }
    }

    [System.Serializable]
    public class ClientAssetInfo
    {
        /// <summary>
        /// One entry of the asset list, filled by matching JSON keys. It has the same fields as
        /// ClientResourcesInfo.
        /// </summary>
        public int hotPatchable;
        public string md5;
        public string name;
        public string url;
        public string version;
    }

    [System.Serializable]
    public class IvrAssets
    {
        /// <summary>
        /// Envelope for the asset list. code is checked against "N000", and data holds one
        /// ClientAssetInfo per entry.
        /// </summary>
        public string code;
        public List<ClientAssetInfo> data;
    }

    /// <summary>
    /// Builds the URL from type and appVer as path segments. For example, type "android" and appVer
    /// "1.2" give VrServerUrl + "/ivr/resources/android/1.2". The values go in as given, so a '/'
    /// inside either adds a segment.
    /// </summary>
    public class RequestIvrAssets : IRequest
    {
        protected IvrAssets m_data;
        protected string _url;
        protected string _payload;

        public RequestIvrAssets(string type, string appVer)
        {
            _url = DomainUtils.VrServerUrl + string.Format("/ivr/resources/{0}/{1}", type, appVer);
            _payload = string.Empty;
        }

        public IvrAssets Response()
        {
            return m_data;
        }

        /// <summary>
        /// Same three-way result as RequestHeadAdapt.Request(): qvGet's own non-zero code, 1 for a
        /// null parse or a non-"N000" code, otherwise 0.
        /// </summary>
        public int Request()
        {
            string responseContent = string.Empty;
            int res = qvGet(_url, null, _payload, out responseContent);
            if (0 == res)
            {
                m_data = JsonUtility.FromJson<IvrAssets>(responseContent);
                if (m_data == null)
                {
                    res = 1;
                }
                else
                {
                    if (!m_data.code.Equals("N000"))
                    {
                        res = 1;
                    }
                }
            }
            return res;
        }
    }

    /*
    * descrition: 获取指定设备的register数据
    * parameter:
    * return:
    * exception: 
    */

    [Serializable]
    public class DeviceRegisterUpgradeInfo
    {
        /// <summary>
        /// Upgrade part of the register reply. msg, type and url are read as sent, and nothing here
        /// interprets them.
        /// </summary>
        public string msg;
        public int type;
        public string url;
    }

    [Serializable]
    public class DeviceRegisterStartPicPicItem
    {
        /// <summary>
        /// One picture of a start-picture entry. qipuId is a long, so ids beyond the int range
        /// still fit.
        /// </summary>
        public long qipuId;
        public int type;
        public string url;
    }

    [Serializable]
    public class DeviceRegisterStartPicItem
    {
        /// <summary>
        /// start and end are longs read straight from JSON. The entry carries both a pic list and a
        /// separate pics string, and JsonUtility fills each from its own key.
        /// </summary>
        public long end;
        public List<DeviceRegisterStartPicPicItem> pic;
        public string pics;
        public long start;
    }

    [Serializable]
    public class DeviceRegisterPrivacyProtectionInfo
    {
        public string h5url;
        public string updated;
    }

    [Serializable]
    public class DeviceRegisterInfo
    {
        /// <summary>
        /// Data part of the register reply that RequestIvrReg keeps. JsonUtility fills the nested
        /// lists and objects because each of those classes is marked [Serializable].
        /// </summary>
        public string apiKey;
        public long time;
        public string ip;
        public string qqGroupId;
        public List<DeviceRegisterStartPicItem> startPic;
        public DeviceRegisterUpgradeInfo upgrade;
        public DeviceRegisterPrivacyProtectionInfo privacyProtection;
    }

    [Serializable]
    public class ResponseIvrRegProto
    {
        /// <summary>
        /// Envelope of the register reply. RequestIvrReg keeps only its data part.
        /// </summary>
        public string code;
        public DeviceRegisterInfo data;
    }

    /// <summary>
    /// POST to /ivr/reg with the device fields in a form-style payload. Unlike the asset and
    /// head-adapt requests, it stores a result only when every check passes.
    /// </summary>
    public class RequestIvrReg : IRequest
    {
        /// <summary>
        /// Null until a Request() succeeds. A later failed call leaves the earlier value in place.
        /// </summary>
        private DeviceRegisterInfo _respData;
        private string _url = string.Empty;
        private string _payload = string.Empty;
        public RequestIvrReg(string mac, string devId, string version, string uuid, int type)
        {
            _url = DomainUtils.VrServerUrl + "/ivr/reg";

            StringBuilder stringBuilder = new StringBuilder();
            // Example: mac "aa", devId "d1", version "2.0", uuid "u" and type 1 give
            // mac=aa&devId=d1&version=2.0&uuid=u&type=1. The values are inserted without escaping.
            stringBuilder.AppendFormat("mac={0}&devId={1}&version={2}&uuid={3}&type={4}", mac, devId, version, uuid, type);
            _payload = stringBuilder.ToString();
        }

        /// <summary>
        /// The checks run in order: the qvPost result, a null parse, code "N000", then a non-null
        /// data object. The first failing check decides the return, and _respData is then left
        /// untouched.
        /// </summary>
        public int Request()
        {
            string responseContent = string.Empty;
            int res = qvPost(_url, null, _payload, out responseContent);

            if (0 == res)
            {
                ResponseIvrRegProto protoData = JsonUtility.FromJson<ResponseIvrRegProto>(responseContent);
                if (null == protoData)
                {
                    res = 1;
                }
                else if (!protoData.code.Equals("N000"))
                {
                    res = 1;
                }
                else if (protoData.data == null)
                {
                    res = 1;
                }
                else
                {
                    _respData = protoData.data;
                }
            }

            return res;
        }

        /// <summary>
        /// Returns the DeviceRegisterInfo typed as object, so callers must cast it. It is null if
        /// no call has succeeded.
        /// </summary>
        public System.Object Response()
        {
            return _respData;
        }
    }

    /*
    * descrition: 获取客户端资源列表
    * parameter:
    * return:
    * exception: 
    */
    [Serializable]
    public class ClientResourcesInfo
    {
        /// <summary>
        /// One entry of the resource list, with the same fields as ClientAssetInfo.
        /// </summary>
        public int hotPatchable;
        public string md5;
        public string name;
        public string url;
        public string version;
    }

    [Serializable]
    public class IvrResources
    {
        /// <summary>
        /// Same envelope as IvrAssets plus ykVersion, an int read from the top level of the reply
        /// next to code.
        /// </summary>
        public string code;
        public List<ClientResourcesInfo> data;
        public int ykVersion;
    }

    /// <summary>
    /// Calls the same /ivr/resources/{type}/{appVer} path as RequestIvrAssets but maps the reply
    /// onto IvrResources, so the extra ykVersion key is read too.
    /// </summary>
    public class RequestIvrResources : IRequest
    {
        protected IvrResources m_data;

        protected string _url;
        protected string _payload;

        public RequestIvrResources(string type, string appVer)
        {
            _url = DomainUtils.VrServerUrl + string.Format("/ivr/resources/{0}/{1}", type, appVer);
            _payload = string.Empty;
        }

        public IvrResources Response()
        {
            return m_data;
        }

        /// <summary>
        /// Same result codes as the other GET requests. m_data is set whenever qvGet returned 0,
        /// even if the code check then fails.
        /// </summary>
        public int Request()
        {
            string responseContent = string.Empty;
            int res = qvGet(_url, null, _payload, out responseContent);
            if (0 == res)
            {
                m_data = JsonUtility.FromJson<IvrResources>(responseContent);
                if (m_data == null)
                {
                    res = 1;
                }
                else
                {
                    if (!m_data.code.Equals("N000"))
                    {
                        res = 1;
                    }
                }
            }
            return res;
        }
    }

    /*
    * descrition: 获取手机配置信息
    * parameter:
    * return:
    * exception: 
    */
    [Serializable]
    public class ResponseMobileConfigProto
    {
        /// <summary>
        /// Holds the merged LitJson tree built by RequestMobileConfig, with up to three keys:
        /// screen, mobile and cpu. JsonUtility never fills it, because the tree is assembled by
        /// hand.
        /// </summary>
        public LitJson.JsonData origin;
    }

    /// <summary>
    /// Looks up phone settings with two GETs, one keyed by manufacturer and model and one keyed by
    /// CPU. Whatever each returns is merged into one object.
    /// </summary>
    public class RequestMobileConfig : IRequest
    {
        private ResponseMobileConfigProto _respData;
        private string _urlMobile = string.Empty;
        private string _urlCpu = string.Empty;
        public RequestMobileConfig(string manuf, string model, string cpu)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // Each segment goes through Uri.EscapeUriString, so a model such as "Mi 8" becomes
            // "Mi%208" in the path.
            stringBuilder.AppendFormat("{0}{1}/{2}/{3}", DomainUtils.VrServerUrl, "/ivr/mobileconfig", System.Uri.EscapeUriString(manuf), System.Uri.EscapeUriString(model));
            _urlMobile = stringBuilder.ToString();

            stringBuilder = new StringBuilder();
            // The manufacturer segment is empty here, so the CPU URL reads, for example,
            // VrServerUrl + "/ivr/mobileconfig//abc" for cpu "abc".
            stringBuilder.AppendFormat("{0}{1}/{2}/{3}", DomainUtils.VrServerUrl, "/ivr/mobileconfig", string.Empty, System.Uri.EscapeUriString(cpu));
            _urlCpu = stringBuilder.ToString();
        }

        /// <summary>
        /// Both lookups always run, and a failure of one does not stop the other. The return is 0
        /// when at least one of screen, mobile or cpu was collected and 1 otherwise, so qvGet's own
        /// codes never reach the caller.
        /// </summary>
        public int Request()
        {
            // Collects screen, mobile and cpu from the two replies into one JSON object.
            LitJson.JsonData data = new LitJson.JsonData();
            data.SetJsonType(LitJson.JsonType.Object); // 必须调用这句

            string responseContentMobile = string.Empty;
            int resMobile = qvGet(_urlMobile, null, string.Empty, out responseContentMobile);
            if (0 == resMobile)
            {
                // Keys are renamed on the raw text before parsing, quotes included. "8k" does not
                // match inside "8kFov" because of the closing quote, so the two replacements do
                // not interfere. A string value spelled exactly "8k" is renamed as well.
                responseContentMobile = responseContentMobile.Replace("\"8k\"", "\"support8k\"");
                responseContentMobile = responseContentMobile.Replace("\"8kFov\"", "\"fov_prediction\"");

                LitJson.JsonData protoData = LitJson.JsonMapper.ToObject(responseContentMobile);
                ICollection<string> protoDataKeys = protoData.Keys;

                // A missing code key yields an empty string, which fails the "N000" test, so that
                // reply adds nothing.
                string code = (protoDataKeys.Contains("code") ? protoData["code"].ToString() : string.Empty);
                if (code.Equals("N000"))
                {
                    // The reply's data object is stored under the new name screen, while mobile
                    // keeps its name. A reply can contribute one, both or neither.
                    if (protoDataKeys.Contains("data") && protoData["data"] != null)
                    {
                        data["screen"] = protoData["data"];
                    }
                    if (protoDataKeys.Contains("mobile") && protoData["mobile"] != null)
                    {
                        data["mobile"] = protoData["mobile"];
                    }
                }
            }

            string responseContentCpu = string.Empty;
            int resCpu = qvGet(_urlCpu, null, string.Empty, out responseContentCpu);
            if (0 == resCpu)
            {
                // Same renaming as for the first reply, applied before parsing.
                responseContentCpu = responseContentCpu.Replace("\"8k\"", "\"support8k\"");
                responseContentCpu = responseContentCpu.Replace("\"8kFov\"", "\"fov_prediction\"");

                LitJson.JsonData protoData = LitJson.JsonMapper.ToObject(responseContentCpu);
                ICollection<string> protoDataKeys = protoData.Keys;

                string code = (protoDataKeys.Contains("code") ? protoData["code"].ToString() : string.Empty);
                if (code.Equals("N000"))
                {
                    // Only the cpu key is taken from this reply, even if it also carries data or
                    // mobile.
                    if (protoDataKeys.Contains("cpu") && protoData["cpu"] != null)
                    {
                        data["cpu"] = protoData["cpu"];
                    }
                }
            }

            // Example: the first call fails and the second returns code "N000" with a cpu object.
            // Then data has one key, and the method returns 0 with only cpu set.
            if (data.Keys.Count > 0)
            {
                _respData = new ResponseMobileConfigProto();
                _respData.origin = data;

                // The merged JSON is logged only on success.
                DordatorLog.LogInfo("RequestMobileConfig", data.ToJson());
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// Returns the ResponseMobileConfigProto as object. It stays null until a call has
        /// collected at least one key.
        /// </summary>
        public object Response()
        {
            return _respData;
        }
    }

    /*
    * descrition: 获取云控数据
    * parameter:
    * return:
    * exception: 
    */
    [Serializable]
    public class CloudControlData
    {
        /// <summary>
        /// Switches from the cloud-control reply. VvHeatEnable is declared as a string while the
        /// other switches are bools, so it is read as text rather than as true or false.
        /// </summary>
        public string VvHeatEnable;
        //是否开启审核策略
        public bool auditStrategyEnable;
        //内容展示策略是否开启
        public bool contentDisplayEnable;
        public bool fakeWriteEnable;
        //是否打开输入框
        public bool inputBoxEnable;
        //是否打开登录
        public bool loginEnable;
    }

    [Serializable]
    public class CloudControl
    {
        /// <summary>
        /// Envelope of the cloud-control reply, checked against "N000" by RequestCloudControl.
        /// </summary>
        public string code;
        public CloudControlData data;
    }

    /// <summary>
    /// Sends ten parameters to /ivr/cloudcontrol as a form-style string passed to qvGet as its
    /// payload. Here authCookie travels inside that string rather than in a header, unlike the pay
    /// and gift-bag requests.
    /// </summary>
    public class RequestCloudControl : IRequest
    {
        protected CloudControl m_data;
        protected string _url;
        protected string _payload;

        public RequestCloudControl(string authCookie, string business, string qypid, string tvid, string rpage, string block, string s2, int type, int isiqiyi, string version)
        {
            _url = DomainUtils.VrServerUrl + "/ivr/cloudcontrol";
            StringBuilder stringBuilder = new StringBuilder();
            // The values are inserted unescaped in the fixed order shown. For example, type 1,
            // isiqiyi 0 and version "3.1" end the payload with &type=1&isiqiyi=0&version=3.1.
            stringBuilder.AppendFormat("authCookie={0}&business={1}&qypid={2}&tvid={3}&rpage={4}&block={5}&s2={6}&type={7}&isiqiyi={8}&version={9}", 
                authCookie, business, qypid, tvid, rpage, block, s2, type, isiqiyi, version);
            _payload = stringBuilder.ToString();
            
        }

        public CloudControl Response()
        {
            return m_data;
        }

        /// <summary>
        /// m_data is stored before the code check, so Response() returns the parsed switches even
        /// when Request() returned 1.
        /// </summary>
        public int Request()
        {
            string responseContent = string.Empty;
            int res = qvGet(_url, null, _payload, out responseContent);
            if (0 == res)
            {
                m_data = JsonUtility.FromJson<CloudControl>(responseContent);
                if (m_data == null)
                {
                    res = 1;
                }
                else
                {
                    if (!m_data.code.Equals("N000"))
                    {
                        res = 1;
                    }
                }
            }
            return res;
        }
    }

    /*
    * descrition: 通过短信获取支付链接
    * parameter:
    * return:
    * exception: 
    */
    [Serializable]
    public class GetPayUrlBySms
    {
        /// <summary>
        /// The reply carries only code, so no link is read into any field here.
        /// </summary>
        public string code;
    }

    /// <summary>
    /// POST to /ivr/getPayUrlBySms with authCookie in a header and a payload whose extra fields
    /// depend on param.type.
    /// </summary>
    public class RequestGetPayUrlBySms : IRequest
    {
        protected GetPayUrlBySms m_data;
        protected string _url;
        protected string _payload;
        private Dictionary<string, string> _header;

        public RequestGetPayUrlBySms(string authCookie, SendPayMsgParam param)
        {
            // Fields are chosen by type. Types 3 and 8 add fc and fv, type 2 adds fc, aid, pid and
            // title, and type 5 adds cid and isLive. Types 4, 7 and any other value send type
            // alone. For example, type 3 with fc "a" and fv "b" gives type=3&fc=a&fv=b.
            int type = param.type;
            _url = DomainUtils.VrServerUrl + "/ivr/getPayUrlBySms";
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("type={0}", param.type);
            if (type == 3)
            {
                stringBuilder.AppendFormat("&fc={0}", param.fc);
                stringBuilder.AppendFormat("&fv={0}", param.fv);
            }
            else if (type == 4)
            {
            }
            else if (type == 2)
            {
                stringBuilder.AppendFormat("&fc={0}", param.fc);
                stringBuilder.AppendFormat("&aid={0}", param.aid);
                stringBuilder.AppendFormat("&pid={0}", param.pid);
                stringBuilder.AppendFormat("&title={0}", param.title);
            }
            else if (type == 5)
            {
                stringBuilder.AppendFormat("&cid={0}", param.cid);
                stringBuilder.AppendFormat("&isLive={0}", param.isLive);
            }
            else if (type == 7)
            {
            }
            else if (type == 8)
            {
                stringBuilder.AppendFormat("&fc={0}", param.fc);
                stringBuilder.AppendFormat("&fv={0}", param.fv);
            }
            // authCookie goes into a per-instance header dictionary, not into the payload.
            _header = new Dictionary<string, string>();
            _header.Add("authCookie", authCookie);
            _payload = stringBuilder.ToString();
        }

        public GetPayUrlBySms Response()
        {
            return m_data;
        }

        /// <summary>
        /// Same result codes as the other requests: qvPost's non-zero code, 1 for a null parse or a
        /// non-"N000" code, otherwise 0.
        /// </summary>
        public int Request()
        {
            string responseContent = string.Empty;
            int res = qvPost(_url, _header, _payload, out responseContent);
            if (0 == res)
            {
                m_data = JsonUtility.FromJson<GetPayUrlBySms>(responseContent);
                if (m_data == null)
                {
                    res = 1;
                }
                else
                {
                    if (!m_data.code.Equals("N000"))
                    {
                        res = 1;
                    }
                }
            }
            return res;
        }
    }

    /*
    * descrition: 获取123订阅短信
    * parameter:
    * return:
    * exception: 
    */
    [Serializable]
    public class IvrSubscribe
    {
        /// <summary>
        /// The subscribe reply carries only a status code.
        /// </summary>
        public string code;
    }

    public class RequestIvrSubscribe : IRequest
    {
        protected IvrSubscribe m_data;
        protected string _url;
        protected string _payload;

        /// <summary>
        /// All three values become unescaped path segments. For example, qipuID "q1", mobileNo "m1"
        /// and qyId "y1" give /ivr/subscribe/q1/m1/y1.
        /// </summary>
        public RequestIvrSubscribe(string qipuID, string mobileNo, string qyId)
        {
            _url = DomainUtils.VrServerUrl + string.Format("/ivr/subscribe/{0}/{1}/{2}", qipuID, mobileNo, qyId);
            _payload = string.Empty;
        }

        public IvrSubscribe Response()
        {
            return m_data;
        }

        public int Request()
        {
            string responseContent = string.Empty;
            int res = qvGet(_url, null, _payload, out responseContent);
            if (0 == res)
            {
                m_data = JsonUtility.FromJson<IvrSubscribe>(responseContent);
                if (m_data == null)
                {
                    res = 1;
                }
                else
                {
                    if (!m_data.code.Equals("N000"))
                    {
                        res = 1;
                    }
                }
            }
            return res;
        }
    }

    /*
    * descrition: 获取服务器时间
    * parameter:
    * return:
    * exception: 
    */
    [Serializable]
    public class IvrSystime
    {
        /// <summary>
        /// time is a long taken from the reply only when code is "N000".
        /// </summary>
        public string code;
        public long time;
    }

    /// <summary>
    /// Fetches the server time. Unlike most classes here, it keeps only the long value, not the
    /// whole reply.
    /// </summary>
    public class RequestIvrSystime : IRequest
    {
        private string _url;
        /// <summary>
        /// Stays 0 until a successful Request(). Failed calls leave the previous value.
        /// </summary>
        private long _respData;

        public RequestIvrSystime()
        {
            _url = DomainUtils.VrServerUrl + "/ivr/systime";
        }

        public int Request()
        {
            string responseContent;
            int res = qvGet(_url, null, string.Empty, out responseContent);
            if (res == 0)
            {
                IvrSystime protoData = JsonUtility.FromJson<IvrSystime>(responseContent);
                // The null check comes first, so code is read only on a parsed object. Either
                // failure gives 1 and leaves _respData as it was.
                if (protoData == null || !protoData.code.Equals("N000"))
                {
                    res = 1;
                }
                else
                {
                    _respData = protoData.time;
                }
            }
            return res;
        }
        /// <summary>
        /// Returns the long boxed as object, so callers cast it back with (long).
        /// </summary>
        public System.Object Response()
        {
            return _respData;
        }
    }

    /*
    * descrition: 完成礼包任务
    * parameter:
    * return:
    * exception: 
    */
    [Serializable]
    public class NoviceGiftbagFinish
    {
        /// <summary>
        /// The finish reply carries only a status code.
        /// </summary>
        public string code;
    }

    /// <summary>
    /// POST that reports a finished gift-bag task. The payload is taskID=&lt;taskID&gt;, and
    /// authCookie goes in a header.
    /// </summary>
    public class RequestNoviceGiftbagFinish : IRequest
    {
        protected NoviceGiftbagFinish m_data;
        protected string _url;
        protected string _payload;
        private Dictionary<string, string> _header;

        public RequestNoviceGiftbagFinish(string authCookie, string taskID)
        {
            _url = DomainUtils.VrServerUrl + "/ivr/novice/giftbag/finish";
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("taskID={0}", taskID);
            _payload = stringBuilder.ToString();

            _header = new Dictionary<string, string>();
            _header.Add("authCookie", authCookie);
        }

        public NoviceGiftbagFinish Response()
        {
            return m_data;
        }

        /// <summary>
        /// m_data is stored before the code check, so Response() can show a failing code.
        /// </summary>
        public int Request()
        {
            string responseContent = string.Empty;
            int res = qvPost(_url, _header, _payload, out responseContent);
            if (0 == res)
            {
                m_data = JsonUtility.FromJson<NoviceGiftbagFinish>(responseContent);
                if (m_data == null)
                {
                    res = 1;
                }
                else
                {
                    if (!m_data.code.Equals("N000"))
                    {
                        res = 1;
                    }
                }
            }
            return res;
        }
    }

    /*
    * descrition: 获取礼包任务状态
    * parameter:
    * return:
    * exception: 
    */
    [Serializable]
    public class GiftStatus
    {
        /// <summary>
        /// getGiftBag, task1 and task2 are kept as strings exactly as the server sends them.
        /// Nothing here turns them into flags.
        /// </summary>
        public string getGiftBag;
        public string task1;
        public string task2;
    }

    [Serializable]
    public class NoviceGiftbagStatus
    {
        public string code;
        public GiftStatus data;
    }

    /// <summary>
    /// GET to /ivr/novice/giftbag/status carrying only the authCookie header and an empty payload.
    /// </summary>
    public class RequestNoviceGiftbagStatus : IRequest
    {
        protected NoviceGiftbagStatus m_data;
        protected string _url;
        protected string _payload;
        private Dictionary<string, string> _header;

        public RequestNoviceGiftbagStatus(string authCookie)
        {
            _url = DomainUtils.VrServerUrl + "/ivr/novice/giftbag/status";
            _payload = string.Empty;
            _header = new Dictionary<string, string>();
            _header.Add("authCookie", authCookie);
        }

        public NoviceGiftbagStatus Response()
        {
            return m_data;
        }

        public int Request()
        {
            string responseContent = string.Empty;
            int res = qvGet(_url, _header, _payload, out responseContent);
            if (0 == res)
            {
                m_data = JsonUtility.FromJson<NoviceGiftbagStatus>(responseContent);
                if (m_data == null)
                {
                    res = 1;
                }
                else
                {
                    if (!m_data.code.Equals("N000"))
                    {
                        res = 1;
                    }
                }
            }
            return res;
        }
    }

    /*
    * descrition: 获取新手礼品
    * parameter:
    * return:
    * exception: 
    */
    [Serializable]
    public class NoviceGiftItem
    {
        /// <summary>
        /// credits is a string, not a number, so any arithmetic needs parsing by the caller.
        /// </summary>
        public string credits;
        public string giftId;
        public string icon;
        public string name;
    }

    [Serializable]
    public class NoviceGifts
    {
        public string code;
        public List<NoviceGiftItem> data;
    }

    /// <summary>
    /// GET of the gift list with no header and an empty payload.
    /// </summary>
    public class RequestNoviceGifts : IRequest
    {
        protected NoviceGifts m_data;
        protected string _url;
        protected string _payload;

        public RequestNoviceGifts()
        {
            _url = DomainUtils.VrServerUrl + "/ivr/novice/gifts";
            _payload = string.Empty;
        }

        public NoviceGifts Response()
        {
            return m_data;
        }

        public int Request()
        {
            string responseContent = string.Empty;
            int res = qvGet(_url, null, _payload, out responseContent);
            if (0 == res)
            {
                m_data = JsonUtility.FromJson<NoviceGifts>(responseContent);
                if (m_data == null)
                {
                    res = 1;
                }
                else
                {
                    if (!m_data.code.Equals("N000"))
                    {
                        res = 1;
                    }
                }
            }
            return res;
        }
    }

    /*
    * descrition: 4k弹幕计数增加
    * parameter:
    * return:
    * exception: 
    */
    [Serializable]
    public class PanoVideoBulletScreenCountIncrease
    {
        public string code;
    }

    /// <summary>
    /// POST that adds count to the counter for qipuID. For example, qipuID "v9" and count 3 give
    /// the payload qipuID=v9&amp;count=3.
    /// </summary>
    public class RequestPanoVideoBulletScreenCountIncrease : IRequest
    {
        protected PanoVideoBulletScreenCountIncrease m_data;
        protected string _url;
        protected string _payload;

        public RequestPanoVideoBulletScreenCountIncrease(string qipuID, int count)
        {
            _url = DomainUtils.VrServerUrl + "/ivr/panovideo/bulletscreencount/increase";
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("qipuID={0}&count={1}", qipuID, count);
            _payload = stringBuilder.ToString();
        }

        public PanoVideoBulletScreenCountIncrease Response()
        {
            return m_data;
        }

        /// <summary>
        /// The null and code checks are combined into one test. m_data is still stored when the
        /// code is wrong.
        /// </summary>
        public int Request()
        {
            string responseContent;
            int res = qvPost(_url, null, _payload, out responseContent);
            if (0 == res)
            {
                m_data = JsonUtility.FromJson<PanoVideoBulletScreenCountIncrease>(responseContent);
                if (m_data == null || !m_data.code.Equals("N000"))
                {
                    res = 1;
                }
            }
            return res;
        }
    }

    /*
    * descrition: 4k弹幕计数查询
    * parameter:
    * return:
    * exception: 
    */
    [Serializable]
    public class PanoVideoBulletScreenCountQuery
    {
        public string code;
        /// <summary>
        /// total is the count read from the reply. It is meaningful only when Request() returned 0.
        /// </summary>
        public int total;
    }

    public class RequestPanoVideoBulletScreenCountQuery : IRequest
    {
        protected PanoVideoBulletScreenCountQuery m_data;
        protected string _url;
        protected string _payload;

        /// <summary>
        /// qipuID goes in the path, not the payload, for example .../bulletscreencount/query/v9.
        /// </summary>
        public RequestPanoVideoBulletScreenCountQuery(string qipuID)
        {
            _url = DomainUtils.VrServerUrl + string.Format("/ivr/panovideo/bulletscreencount/query/{0}", qipuID);
            _payload = string.Empty;
        }

        public PanoVideoBulletScreenCountQuery Response()
        {
            return m_data;
        }

        public int Request()
        {
            string responseContent;
            int res = qvGet(_url, null, string.Empty, out responseContent);
            if (0 == res)
            {
                m_data = JsonUtility.FromJson<PanoVideoBulletScreenCountQuery>(responseContent);
                if (m_data == null || !m_data.code.Equals("N000"))
                {
                    res = 1;
                }
            }
            return res;
        }
    }

    /*
    * descrition: 获取CB支付信息接口
    * parameter:
    * return:
    * exception: 
    */
    [Serializable]
    public class CbPayUrlInfo
    {
        /// <summary>
        /// Pay link and tip text taken from the data part of the reply.
        /// </summary>
        public string url;
        public string vrBuyTip;
    }

    [Serializable]
    public class CbPayUrlInfoProto
    {
        public string code;
        public CbPayUrlInfo data;
    }

    /// <summary>
    /// GET to /ivr/getCbPayUrl with authCookie in a header and type and platform in the payload.
    /// </summary>
    public class RequestCbPayUrl : IRequest
    {
        private string _url;
        private string _payload;
        private Dictionary<string, string> headerDict = new Dictionary<string, string>();
        private  CbPayUrlInfoProto _proto;

        public RequestCbPayUrl(string authCookie, int type, string platform)
        {
            // The dictionary was just created by its field initializer, so it is empty either way,
            // and authCookie is its only entry.
            headerDict.Clear();
            headerDict.Add("authCookie", authCookie);

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("type={0}", type);
            // Example: type 1 and platform "android" give type=1&platform=android.
            stringBuilder.AppendFormat("&platform={0}", platform);
            _payload = stringBuilder.ToString();

            _url = DomainUtils.VrServerUrl + "/ivr/getCbPayUrl";
        }

        public int Request()
        {
            string responseContent = string.Empty;
            int res = qvGet(_url, headerDict, _payload, out responseContent);
            if (0 == res)
            {
                CbPayUrlInfoProto protoData = JsonUtility.FromJson<CbPayUrlInfoProto>(responseContent);
                if (null == protoData)
                {
                    res = 1;
                }
                else
                {
                    if (!protoData.code.Equals("N000"))
                    {
                        res = 1;
                    }

                    // _proto is set whenever the body parses, including when the code is not
                    // "N000", so Response() can show the server's code after a failed call.
                    _proto = protoData;
                }
            }

            return res;
        }

        public CbPayUrlInfoProto Response()
        {
            return _proto;
        }
    }

    /*
    * descrition: 头适配检测信息上传
    * parameter:
    * return:
    * exception: 
    */
    public class RequestHdselfcheck : IRequest
    {
        /// <summary>
        /// HDSelfCheck must expose a string code field, because Request() compares it with "N000".
        /// </summary>
        private HDSelfCheck _respData;
        private string _url = string.Empty;
        private string _payload = string.Empty;
        /// <summary>
        /// Only hevcDecoder, platform and phoneModel are required. Every other metric defaults to
        /// int.MaxValue, float.MaxValue or an empty string, and is sent in that form when the
        /// caller omits it.
        /// </summary>
        public RequestHdselfcheck(int hevcDecoder, string platform, string phoneModel, int gyro = int.MaxValue, float screenSize = float.MaxValue, string screenResolution = "", int screenDensity = int.MaxValue,
            float cpuMHz = float.MaxValue, int cpuCore = int.MaxValue, float GPU = float.MaxValue, int sysMemory = int.MaxValue, int displayMemory = int.MaxValue, string sysVersion = "")
        {
            _url = DomainUtils.VrServerUrl + "/ivr/hdselfcheck";

            // Numbers are turned into text with ToString(), which formats floats using the current
            // culture.
            Dictionary<string, string> paramDic = new Dictionary<string, string>();
            paramDic.Add("platform", platform);
            paramDic.Add("phoneModel", phoneModel);
            paramDic.Add("gyro", gyro.ToString());
            paramDic.Add("screenSize", screenSize.ToString());
            paramDic.Add("screenResolution", screenResolution);
            paramDic.Add("screenDensity", screenDensity.ToString());
            paramDic.Add("cpuMHz", cpuMHz.ToString());
            paramDic.Add("cpuCore", cpuCore.ToString());
            paramDic.Add("GPU", GPU.ToString());
            paramDic.Add("sysMemory", sysMemory.ToString());
            paramDic.Add("displayMemory", displayMemory.ToString());
            paramDic.Add("sysVersion", sysVersion);
            paramDic.Add("hevcDecoder", hevcDecoder.ToString());

            // Joins entries as key=value pairs, the first with no prefix and each later one after
            // '&'. For example, entries a=1 and b=2 give a=1&b=2.
            StringBuilder stringBuilder = new StringBuilder();
            bool start = false;
            foreach (KeyValuePair<string, string> kvp in paramDic)
            {
                if (start)
                    stringBuilder.AppendFormat("&{0}={1}", kvp.Key, kvp.Value);
                else
                {
                    start = true;
                    stringBuilder.AppendFormat("{0}={1}", kvp.Key, kvp.Value);
                }
            }

            _payload = stringBuilder.ToString();
        }

        /// <summary>
        /// GetData and Response return the same object, one typed and one as object.
        /// </summary>
        public HDSelfCheck GetData()
        {
            return _respData;
        }

        /// <summary>
        /// Stores the parsed reply even when its code is not "N000". It is left untouched on a
        /// transport failure or a null parse.
        /// </summary>
        public int Request()
        {
            string responseContent = string.Empty;
            int res = qvPost(_url, null, _payload, out responseContent);
            if (0 == res)
            {
                HDSelfCheck protoData = JsonUtility.FromJson<HDSelfCheck>(responseContent);
                if (null == protoData)
                {
                    res = 1;
                }
                else
                {
                    if (!protoData.code.Equals("N000"))
                    {
                        res = 1;
                    }
                    _respData = protoData;
                }
            }
            return res;
        }

        public System.Object Response()
        {
            return _respData;
        }
    }

    /*
    * descrition: 头适配器详情
    * parameter:
    * return:
    * exception: 
    */
    [Serializable]
    public class HeadadaptsInfo
    {
        /// <summary>
        /// Fit values for one headset. JsonUtility reads each field by its exact name, the andle
        /// fields included, so the names must match the reply keys.
        /// </summary>
        public int screenDistance;
        public int lensSpacing;
        public int alignment;
        public float offset;
        public float k1;
        public float k2;
        public int andleUp;
        public int andleDown;
        public int andleIn;
        public int andleOut;
        public int supportPress;
        public int headId;
        public string pic;
    }

    [Serializable]
    public class RequestHeadadaptinfoProto
    {
        public string code;
        public HeadadaptsInfo data;
    }

    /// <summary>
    /// GET for one headset's details with the id in the path. For example, id 7 gives VrServerUrl +
    /// "/ivr/headadaptinfo/7".
    /// </summary>
    public class RequestHeadAdaptInfo : IRequest
    {
        private RequestHeadadaptinfoProto _respData;
        private string _payload;
        private string _url = string.Empty;

        public RequestHeadAdaptInfo(int id)
        {
            _url = DomainUtils.VrServerUrl + "/ivr/headadaptinfo/" + id;
        }
        public RequestHeadadaptinfoProto GetData()
        {
            return _respData;
        }

        /// <summary>
        /// Keeps the parsed reply even on a non-"N000" code. GetData returns it typed, and Response
        /// returns it as object.
        /// </summary>
        public int Request()
        {
            string responseContent = string.Empty;
            int res = qvGet(_url, null, string.Empty, out responseContent);
            if (0 == res)
            {
                RequestHeadadaptinfoProto protoData = JsonUtility.FromJson<RequestHeadadaptinfoProto>(responseContent);
                if (null == protoData)
                {
                    res = 1;
                }
                else
                {
                    if (!protoData.code.Equals("N000"))
                    {
                        res = 1;
                    }
                    _respData = protoData;
                }
            }

            return res;
        }

        public System.Object Response()
        {
            return _respData;
        }
    }

    /*
    * descrition: 获取头适配厂商列表
    * parameter:
    * return:
    * exception: 
    */

    [Serializable]
    public class HeadadaptsBriefInfo
    {
        /// <summary>
        /// In this class id is an int while manId is a string.
        /// </summary>
        public int id;
        public string manId;
        public string name;
    }

    [Serializable]
    public class RequestHeadAdaptsInfoProto
    {
        public string code;
        /// <summary>
        /// total is read from the reply next to the page of entries in data.
        /// </summary>
        public int total;
        public List<HeadadaptsBriefInfo> data;
    }

    public class RequestHeadAdapts : IRequest
    {
        private RequestHeadAdaptsInfoProto _respData;
        private string _url = string.Empty;
        /// <summary>
        /// Page, page size and manufacturer id become three path segments. For example, 2, 20 and 5
        /// give /ivr/headadapts/2/20/5.
        /// </summary>
        public RequestHeadAdapts(int page, int pageSize, int manufactureId)
        {
            _url = DomainUtils.VrServerUrl + "/ivr/headadapts";
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("/{0}", page.ToString());
            stringBuilder.AppendFormat("/{0}", pageSize.ToString());
            stringBuilder.AppendFormat("/{0}", manufactureId.ToString());
            _url += stringBuilder.ToString();
        }

        public RequestHeadAdaptsInfoProto GetData()
        {
            return _respData;
        }

        /// <summary>
        /// The parsed reply is stored even when code is not "N000". A transport failure or a null
        /// parse leaves the previous value.
        /// </summary>
        public int Request()
        {
            string responseContent = string.Empty;
            int res = qvGet(_url, null, string.Empty, out responseContent);
            if (0 == res)
            {
                RequestHeadAdaptsInfoProto protoData = JsonUtility.FromJson<RequestHeadAdaptsInfoProto>(responseContent);
                if (null == protoData)
                {
                    res = 1;
                }
                else
                {
                    if (!protoData.code.Equals("N000"))
                    {
                        res = 1;
                    }
                    _respData = protoData;
                }
            }
            return res;
        }

        public System.Object Response()
        {
            return _respData;
        }
    }

    /*
    * descrition: 获取头适配厂商列表
    * parameter:
    * return:
    * exception: 
    */
    [Serializable]
    public class HeadadaptBriefInfo
    {
        /// <summary>
        /// In this class id is a string, unlike the int id of HeadadaptsBriefInfo.
        /// </summary>
        public string id;
        public string name;
        public string initial;
        public int count;
    }
    [Serializable]
    public class HeadadaptData
    {
        /// <summary>
        /// recommend and manufacture share one entry type, and buyUrl is a single string alongside
        /// them.
        /// </summary>
        public List<HeadadaptBriefInfo> recommend;
        public List<HeadadaptBriefInfo> manufacture;
        public string buyUrl;
    }
    [Serializable]
    public class RequestHeadManufacturersInfoProto
    {
        public string code;
        public HeadadaptData data;
    }

    /// <summary>
    /// Same /ivr/headadapt GET and reply shape as RequestHeadAdapt. Here the reply is parsed into a
    /// local first and stored only once it is non-null, then exposed through GetData and Response.
    /// </summary>
    public class RequestHeadManufacturers : IRequest
    {
        private RequestHeadManufacturersInfoProto _respData;
        private string _url = string.Empty;
        public RequestHeadManufacturers()
        {
            _url = DomainUtils.VrServerUrl + "/ivr/headadapt";
        }
        public RequestHeadManufacturersInfoProto GetData()
        {
            return _respData;
        }

        public int Request()
        {
            string responseContent = string.Empty;
            int res = qvGet(_url, null, string.Empty, out responseContent);
            if (0 == res)
            {
                RequestHeadManufacturersInfoProto protoData = JsonUtility.FromJson<RequestHeadManufacturersInfoProto>(responseContent);
                if (null == protoData)
                {
                    res = 1;
                }
                else
                {
                    if (!protoData.code.Equals("N000"))
                    {
                        res = 1;
                    }
                    _respData = protoData;
                }
            }

            return res;
        }
        public System.Object Response()
        {
            return _respData;
        }
    }
}
}
