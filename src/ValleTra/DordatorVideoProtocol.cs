using System;
using System.Collections.Generic;
using System.Text;

namespace ValleTra
{
    public partial class DordatorVideo
    {
        /// <summary>
        /// Shared body of the content requests below: sends _payload to _url through qvGet, or
        /// qvPost when _post is set, and parses the reply into T with LitJson. Request() returns 0
        /// with the parsed reply, 1 when the reply does not parse, or the transport code.
        /// </summary>
        public abstract class ProtocolRequest<T> : IRequest where T : class
        {
            protected string _url;
            protected string _payload = string.Empty;
            protected bool _post;
            protected T m_data;

            public virtual int Request()
            {
                string responseContent = string.Empty;
                int res = _post ? qvPost(_url, null, _payload, out responseContent) : qvGet(_url, null, _payload, out responseContent);
                if (0 == res)
                {
                    try
                    {
                        m_data = LitJson.JsonMapper.ToObject<T>(responseContent);
                    }
                    catch (LitJson.JsonException)
                    {
                        m_data = null;
                    }
                    if (m_data == null)
                    {
                        res = 1;
                    }
                }
                return res;
            }

            public T Response()
            {
                return m_data;
            }

            public T GetData()
            {
                return m_data;
            }

            protected static string Escape(string s)
            {
                return Uri.EscapeDataString(s ?? string.Empty);
            }
        }

        public class RequestNavList : ProtocolRequest<NavList>
        {
            public RequestNavList(int isNew, int type)
            {
                _url = DomainUtils.VrServerUrl + "/ivr/navlist";
                _payload = string.Format("isNew={0}&type={1}", isNew, type);
            }
        }

        public class RequestPageIndex : ProtocolRequest<PageIndex>
        {
            public RequestPageIndex(string pageId, int isNew)
            {
                _url = DomainUtils.VrServerUrl + "/ivr/page/" + pageId;
                _payload = string.Format("isNew={0}", isNew);
            }
        }

        public class RequestContents : ProtocolRequest<Contents>
        {
            public RequestContents(string platform, string authCookie, int cardID, string page, string pageSize,
                string wifiMac, string[] cardIDList, int isSupportHugescreen)
            {
                _url = DomainUtils.VrServerUrl + "/ivr/contents/" + cardID;
                _payload = string.Format("platform={0}&authCookie={1}&page={2}&pageSize={3}&wifiMac={4}&cardIds={5}&isSupportHugescreen={6}",
                    platform, Escape(authCookie), page, pageSize, Escape(wifiMac),
                    cardIDList == null ? string.Empty : string.Join(",", cardIDList), isSupportHugescreen);
            }
        }

        public class RequestIvrMeta : ProtocolRequest<IvrMeta>
        {
            public RequestIvrMeta(string qipuID, string p1, string appVersion)
            {
                _url = DomainUtils.VrServerUrl + "/ivr/meta/" + qipuID;
                _payload = string.Format("p1={0}&version={1}", p1, appVersion);
            }
        }

        public class RequestSearch : ProtocolRequest<Search>
        {
            public RequestSearch(string key, int page, int pageSize, int tabType, int isSupportHugescreen)
            {
                _url = DomainUtils.VrServerUrl + "/ivr/search";
                _payload = string.Format("key={0}&page={1}&pageSize={2}&tabType={3}&isSupportHugescreen={4}",
                    Escape(key), page, pageSize, tabType, isSupportHugescreen);
            }
        }

        public class RequestHotWords : ProtocolRequest<HotWords>
        {
            public RequestHotWords()
            {
                _url = DomainUtils.VrServerUrl + "/ivr/hotwords";
            }
        }

        public class RequestEpisodes : ProtocolRequest<Episodes>
        {
            public RequestEpisodes(string albumId, int pageNo, int pageSize)
            {
                _url = DomainUtils.VrServerUrl + "/ivr/episodes/" + albumId;
                _payload = string.Format("page={0}&pageSize={1}", pageNo, pageSize);
            }
        }

        public class RequestAlbumByYear : ProtocolRequest<Episodes>
        {
            public RequestAlbumByYear(string albumId, string year, string month)
            {
                _url = DomainUtils.VrServerUrl + "/ivr/albumbyyear/" + albumId;
                _payload = string.Format("year={0}&month={1}", year, month);
            }
        }

        public class RequestPeople : ProtocolRequest<People>
        {
            public RequestPeople(string personId)
            {
                _url = DomainUtils.VrServerUrl + "/ivr/people/" + personId;
            }
        }

        public class RequestCustomRecommend : ProtocolRequest<RequestCustomRecommendInfoProto>
        {
            public RequestCustomRecommend(long qpId, string playListId)
            {
                _url = DomainUtils.VrServerUrl + "/ivr/recommend/" + qpId;
                _payload = string.Format("playListId={0}", playListId);
            }
        }

        public class RequestFeedRecommend : ProtocolRequest<FeedBriefProto>
        {
            public RequestFeedRecommend(string channelId, string apiCardId, string profileId, string profile, string authCookie)
            {
                _url = DomainUtils.VrFeedUrl + "/feed/recommend";
                _payload = string.Format("channelId={0}&apiCardId={1}&profileId={2}&profile={3}&authCookie={4}",
                    channelId, Escape(apiCardId), Escape(profileId), Escape(profile), Escape(authCookie));
            }
        }

        public class RequestPlayList : ProtocolRequest<PlayList>
        {
            public RequestPlayList(string id, int page, string pageSize, ModuleType module)
            {
                _url = DomainUtils.VrServerUrl + "/ivr/playlist/" + id;
                _payload = string.Format("page={0}&pageSize={1}&module={2}", page, pageSize, (int)module);
            }
        }

        public enum ModuleType
        {
            MODULE_ALL = 0,
        }

        public class RequestSportTags : ProtocolRequest<SportTags>
        {
            public RequestSportTags()
            {
                _url = DomainUtils.SportServerUrl + "/sport/tags";
            }
        }

        public class RequestSportsByTagId : ProtocolRequest<Sports>
        {
            public RequestSportsByTagId(int pageNo, string tagId)
            {
                _url = DomainUtils.SportServerUrl + "/sport/list";
                _payload = string.Format("page={0}&tagId={1}", pageNo, Escape(tagId));
            }
        }

        public class RequestBiFeedback : ProtocolRequest<BiFeedback>
        {
            public RequestBiFeedback(string platform, string area, string deviceId, string uid, long time, int actionType, string cardId, string entityIds)
            {
                _url = DomainUtils.VrFeedUrl + "/bi/feedback";
                _post = true;
                _payload = string.Format("platform={0}&area={1}&deviceId={2}&uid={3}&time={4}&actionType={5}&cardId={6}&entityIds={7}",
                    platform, Escape(area), Escape(deviceId), Escape(uid), time, actionType, Escape(cardId), Escape(entityIds));
            }
        }

        public class RequestDownLoadHistoryRecord : ProtocolRequest<DownLoadHistoryRecord>
        {
            public RequestDownLoadHistoryRecord(string authCookie, string deviceId, string agentType, string appVersion, string ua,
                string networkInfo, string os, string onlyLong, string ckuid, string fromType, int pageNum, int pageSize, string albumIds)
            {
                _url = DomainUtils.HistoryServerUrl + "/history/records";
                _payload = string.Format("authCookie={0}&deviceId={1}&agentType={2}&version={3}&ua={4}&net={5}&os={6}&onlyLong={7}&ckuid={8}&fromType={9}&page={10}&pageSize={11}&albumIds={12}",
                    Escape(authCookie), Escape(deviceId), agentType, appVersion, Escape(ua), Escape(networkInfo), Escape(os),
                    onlyLong, ckuid, fromType, pageNum, pageSize, Escape(albumIds));
            }
        }

        public class RequestUpLoadHistoryRecord : ProtocolRequest<UpLoadHistoryRecord>
        {
            public RequestUpLoadHistoryRecord(string authCookie, string deviceId, string agentType, string appVersion, string ua,
                string terminalId, List<HistoryUploadItem> records, string qyid, string mac, string imei, string longitude,
                string latitude, string ip, string networkInfo, string os, string dfp, string ckuid)
            {
                _url = DomainUtils.HistoryServerUrl + "/history/upload";
                _post = true;
                _payload = string.Format("authCookie={0}&deviceId={1}&agentType={2}&version={3}&ua={4}&terminalId={5}&records={6}&qyid={7}&mac={8}&imei={9}&longitude={10}&latitude={11}&ip={12}&net={13}&os={14}&dfp={15}&ckuid={16}",
                    Escape(authCookie), Escape(deviceId), agentType, appVersion, Escape(ua), terminalId,
                    Escape(LitJson.JsonMapper.ToJson(records)), Escape(qyid), Escape(mac), Escape(imei), longitude, latitude,
                    ip, Escape(networkInfo), Escape(os), Escape(dfp), Escape(ckuid));
            }
        }

        public class RequestDeleteHistoryRecord : ProtocolRequest<UpLoadHistoryRecord>
        {
            public RequestDeleteHistoryRecord(string authCookie, string deviceId, string agentType, string appVersion, string ua,
                List<HistoryDeleteItem> items, int empty, string ckuid)
            {
                _url = DomainUtils.HistoryServerUrl + "/history/delete";
                _post = true;
                _payload = string.Format("authCookie={0}&deviceId={1}&agentType={2}&version={3}&ua={4}&records={5}&empty={6}&ckuid={7}",
                    Escape(authCookie), Escape(deviceId), agentType, appVersion, Escape(ua),
                    Escape(LitJson.JsonMapper.ToJson(items)), empty, Escape(ckuid));
            }
        }
        public class RequestChPhone : ProtocolRequest<ChPhone>
        {
            public RequestChPhone(string envToken, string authCookie, string cellphoneNumber, string areaCode, string deviceId,
                string ptid, string qc005, string requestType, string fingerPrint, string dfp, string appVersion, string agentType,
                int serviceId, string vcode, string sessionId, string extra)
            {
                _url = DomainUtils.PassportServerUrl + "/apis/user/chphone.action";
                _post = true;
                _payload = string.Format("env_token={0}&authcookie={1}&cellphoneNumber={2}&area_code={3}&deviceId={4}&ptid={5}&QC005={6}&requestType={7}&fingerPrint={8}&app_version={9}&agentType={10}&serviceId={11}&session_id={12}",
                    Escape(envToken), Escape(authCookie), Escape(cellphoneNumber), Escape(areaCode), Escape(deviceId), ptid, qc005,
                    requestType, Escape(fingerPrint), appVersion, agentType, serviceId, Escape(sessionId));
            }
        }

        /// <summary>The environment check and its recheck send the same fields; only the path differs.</summary>
        public class RequestEnvCheck : ProtocolRequest<EnvCheck>
        {
            public RequestEnvCheck(string authCookie, string ptid, string deviceId, string ts, string dfp, string appVersion,
                string qc005, string fingerPrint, string envInfo, string serviceId, string session, string requestType,
                string agentType, string lang, string env, string extra, string apiVersion, string verifyMethod)
                : this("/apis/eye/env_check.action", authCookie, ptid, deviceId, ts, appVersion, serviceId, requestType, agentType, apiVersion, verifyMethod)
            {
            }

            protected RequestEnvCheck(string path, string authCookie, string ptid, string deviceId, string ts, string appVersion,
                string serviceId, string requestType, string agentType, string apiVersion, string verifyMethod)
            {
                _url = DomainUtils.SecurityServerUrl + path;
                _post = true;
                _payload = string.Format("authcookie={0}&ptid={1}&deviceId={2}&ts={3}&app_version={4}&serviceID={5}&requestType={6}&agentType={7}&api_version={8}&forceVerifyMethod={9}",
                    Escape(authCookie), ptid, Escape(deviceId), ts, appVersion, serviceId, requestType, agentType, apiVersion, verifyMethod);
            }
        }

        public class RequestEnvReCheck : ProtocolRequest<EnvReCheck>
        {
            public RequestEnvReCheck(string authCookie, string ptid, string deviceId, string ts, string dfp, string appVersion,
                string qc005, string fingerPrint, string envInfo, string serviceId, string session, string requestType,
                string agentType, string lang, string env, string extra, string apiVersion, string verifyMethod)
            {
                _url = DomainUtils.SecurityServerUrl2 + "/apis/eye/env_check.action";
                _post = true;
                _payload = string.Format("authcookie={0}&ptid={1}&deviceId={2}&ts={3}&app_version={4}&serviceID={5}&requestType={6}&agentType={7}&api_version={8}&forceVerifyMethod={9}",
                    Escape(authCookie), ptid, Escape(deviceId), ts, appVersion, serviceId, requestType, agentType, apiVersion, verifyMethod);
            }
        }

        /// <summary>
        /// The secure-page steps (init page, send mail, send SMS, verify token) post the token and
        /// their step's fields to the security server.
        /// </summary>
        public class RequestVerifyInitPage : ProtocolRequest<VerifyInitPage>
        {
            public RequestVerifyInitPage(string ts, string token, string appVersion, string platform, string cryptVersion, string agentType,
                string dfp, string qc005, string fingerPrint, string noCryptToken, string p11, string p12, string p13, string p14,
                string p15, string p16, string p17, string p18, string p19, string p20)
            {
                _url = DomainUtils.SecurityServerUrl + "/apis/secure/init_page.action";
                _post = true;
                _payload = string.Format("ts={0}&token={1}&app_version={2}&platform={3}&crypt_version={4}&agentType={5}&nocrypt_token={6}",
                    ts, Escape(token), appVersion, platform, cryptVersion, agentType, Escape(noCryptToken));
            }
        }

        public class RequestVerifySendMail : ProtocolRequest<VerifySendMail>
        {
            public RequestVerifySendMail(string ts, string token, string appVersion, string platform, string cryptVersion, string agentType,
                string dfp, string qc005, string fingerPrint, string noCryptToken, string p11, string p12, string p13, string p14,
                string p15, string p16, string p17, string p18, string p19, string p20)
            {
                _url = DomainUtils.SecurityServerUrl + "/apis/secure/send_mail.action";
                _post = true;
                _payload = string.Format("ts={0}&token={1}&app_version={2}&platform={3}&crypt_version={4}&agentType={5}&nocrypt_token={6}",
                    ts, Escape(token), appVersion, platform, cryptVersion, agentType, Escape(noCryptToken));
            }
        }

        public class RequestVerifySendSms : ProtocolRequest<VerifySendSms>
        {
            public RequestVerifySendSms(string cellphoneNumber, string ts, string token, string appVersion, string platform, string cryptVersion,
                string agentType, string areaCode, string dfp, string qc005, string fingerPrint, string noCryptToken, string p13,
                string p14, string p15, string p16, string p17, string p18, string p19, string p20, string p21, string p22)
            {
                _url = DomainUtils.SecurityServerUrl + "/apis/secure/send_sms.action";
                _post = true;
                _payload = string.Format("cellphoneNumber={0}&ts={1}&token={2}&app_version={3}&platform={4}&crypt_version={5}&agentType={6}&area_code={7}&nocrypt_token={8}",
                    Escape(cellphoneNumber), ts, Escape(token), appVersion, platform, cryptVersion, agentType, Escape(areaCode), Escape(noCryptToken));
            }
        }

        public class RequestVerifyToken : ProtocolRequest<VerifyToken>
        {
            public RequestVerifyToken(string ts, string token, string verifyValue, string appVersion, string platform, string cryptVersion,
                string agentType, string dfp, string qc005, string noCryptToken, string p11, string p12, string p13, string p14,
                string p15, string p16, string p17)
            {
                _url = DomainUtils.SecurityServerUrl + "/apis/secure/verify_token.action";
                _post = true;
                _payload = string.Format("ts={0}&token={1}&verify_value={2}&app_version={3}&platform={4}&crypt_version={5}&agentType={6}&nocrypt_token={7}",
                    ts, Escape(token), Escape(verifyValue), appVersion, platform, cryptVersion, agentType, Escape(noCryptToken));
            }
        }
        public partial class RequestBossBatchAuth
        {
            /// <summary>
            /// Posts the form body. Returns 0 when the reply parses with code "A00000", 1 otherwise,
            /// or the transport code; Response() then maps each aid to whether it is subscribed
            /// ("1").
            /// </summary>
            public int Request()
            {
                string responseContent = string.Empty;
                int res = qvPost(_url, null, _payload, out responseContent);
                if (0 == res)
                {
                    ResponseBossBatchAuthProto proto = LitJson.JsonMapper.ToObject<ResponseBossBatchAuthProto>(responseContent);
                    if (proto == null || !"A00000".Equals(proto.code))
                    {
                        res = 1;
                    }
                    else
                    {
                        _respDict = new Dictionary<string, bool>();
                        if (proto.data != null)
                        {
                            foreach (ResponseBossBatchAuthProto.ResponseBossBatchAuthProto_Data item in proto.data)
                            {
                                _respDict[item.aid] = "1".Equals(item.subscribe);
                            }
                        }
                    }
                }
                return res;
            }

            public Dictionary<string, bool> Response()
            {
                return _respDict;
            }
        }
    }
}
