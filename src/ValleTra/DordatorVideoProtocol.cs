/*
 * Builds and sends the client's HTTP calls to its content, feed, sport, history, passport,
 * security, interactive and marketing servers, then parses each reply. Each request class only
 * fills _url, _payload and _post in its constructor. The shared Request() picks GET or POST from
 * _post, sends the payload through qvGet or qvPost, and maps the JSON reply onto the class's reply
 * type. Callers construct a request, call Request(), and read Response() or GetData() only after
 * it returns 0. RequestBossBatchAuth and RequestDynamicq run their own Request() with different
 * success rules.
 */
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
            /// <summary>
            /// Full address: a base URL from DomainUtils plus the endpoint path, sometimes with an
            /// id appended. Each constructor below sets it before Request() can run.
            /// </summary>
            protected string _url;
            /// <summary>
            /// Starts empty, so requests with no arguments (hot words, people, sport tags and
            /// others) send nothing extra. Most subclasses fill it with name=value pairs joined by
            /// '&amp;'; RequestInteractive puts a JSON object here instead.
            /// </summary>
            protected string _payload = string.Empty;
            /// <summary>
            /// Left false, the request goes out through qvGet; the constructors that set it true
            /// send through qvPost.
            /// </summary>
            protected bool _post;
            /// <summary>
            /// Parsed reply. It is not cleared before a new send, so when the transport fails it
            /// still holds the previous call's reply, if any.
            /// </summary>
            protected T m_data;

            public virtual int Request()
            {
                string responseContent = string.Empty;
                // A result of 0 is read as a completed transfer; any other value is passed
                // straight back to the caller as the transport code.
                int res = _post ? qvPost(_url, null, _payload, out responseContent) : qvGet(_url, null, _payload, out responseContent);
                if (0 == res)
                {
                    // Only LitJson.JsonException is caught here, so any other exception thrown
                    // while mapping reaches the caller.
                    try
                    {
                        m_data = LitJson.JsonMapper.ToObject<T>(responseContent);
                    }
                    catch (LitJson.JsonException)
                    {
                        m_data = null;
                    }
                    // This covers both a parse failure (m_data set to null above) and a reply that
                    // maps to null. As a result, a return of 0 always comes with a non-null
                    // m_data.
                    if (m_data == null)
                    {
                        res = 1;
                    }
                }
                return res;
            }

            /// <summary>
            /// Response and GetData return the same object. Several subclasses hide Response or
            /// GetData with 'new' to hand back an inner part of the reply; a caller holding the
            /// base type still reaches these versions.
            /// </summary>
            public T Response()
            {
                return m_data;
            }

            public T GetData()
            {
                return m_data;
            }

            /// <summary>
            /// Percent-encodes one value so it cannot break the name=value&amp;... layout; for
            /// example "a b&amp;c" becomes "a%20b%26c", and null becomes an empty value.
            /// </summary>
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
                // Integers need no escaping; isNew=1 and type=2 give "isNew=1&type=2".
                _payload = string.Format("isNew={0}&type={1}", isNew, type);
            }
        }

        public class RequestPageIndex : ProtocolRequest<PageIndex>
        {
            public RequestPageIndex(string pageId, int isNew)
            {
                // pageId is appended to the path as given, so it must already be valid in a URL
                // path.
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
                // cardIDList is joined with commas, unescaped: {"3","7"} gives "cardIds=3,7", and
                // a null list gives "cardIds=". page, pageSize and platform are also inserted as
                // given, so callers must pass values that are already safe in a query.
                _payload = string.Format("platform={0}&authCookie={1}&page={2}&pageSize={3}&wifiMac={4}&cardIds={5}&isSupportHugescreen={6}",
                    platform, Escape(authCookie), page, pageSize, Escape(wifiMac),
                    cardIDList == null ? string.Empty : string.Join(",", cardIDList), isSupportHugescreen);
            }
        }

        public class RequestIvrMeta : ProtocolRequest<IvrMeta>
        {
            public RequestIvrMeta(string qipuID, string p1, string appVersion)
            {
                // p1 and appVersion are inserted unescaped and sent as the "p1" and "version"
                // fields.
                _url = DomainUtils.VrServerUrl + "/ivr/meta/" + qipuID;
                _payload = string.Format("p1={0}&version={1}", p1, appVersion);
            }
        }

        public class RequestSearch : ProtocolRequest<Search>
        {
            public RequestSearch(string key, int page, int pageSize, int tabType, int isSupportHugescreen)
            {
                _url = DomainUtils.VrServerUrl + "/ivr/search";
                // Only the search key is escaped, since it is free text; the paging and flag
                // arguments are integers.
                _payload = string.Format("key={0}&page={1}&pageSize={2}&tabType={3}&isSupportHugescreen={4}",
                    Escape(key), page, pageSize, tabType, isSupportHugescreen);
            }
        }

        public class RequestHotWords : ProtocolRequest<HotWords>
        {
            public RequestHotWords()
            {
                // No arguments, so the request is a plain GET of the path with an empty payload.
                _url = DomainUtils.VrServerUrl + "/ivr/hotwords";
            }
        }

        public class RequestEpisodes : ProtocolRequest<Episodes>
        {
            public RequestEpisodes(string albumId, int pageNo, int pageSize)
            {
                _url = DomainUtils.VrServerUrl + "/ivr/episodes/" + albumId;
                // The page number goes out under the name "page", not "pageNo".
                _payload = string.Format("page={0}&pageSize={1}", pageNo, pageSize);
            }
        }

        public class RequestAlbumByYear : ProtocolRequest<Episodes>
        {
            public RequestAlbumByYear(string albumId, string year, string month)
            {
                _url = DomainUtils.VrServerUrl + "/ivr/albumbyyear/" + albumId;
                // Parsed into the same Episodes type as RequestEpisodes, so callers can read
                // either reply the same way.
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

        public class RequestFeedRecommend : ProtocolRequest<FeedBriefProto>
        {
            public RequestFeedRecommend(string channelId, string apiCardId, string profileId, string profile, string authCookie)
            {
                // Sent to the feed server rather than the content server. channelId goes in raw;
                // the other four values are escaped.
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
                // The enum is cast to its integer, so MODULE_ALL sends "module=0".
                _payload = string.Format("page={0}&pageSize={1}&module={2}", page, pageSize, (int)module);
            }
        }

        public enum ModuleType
        {
            /// <summary>
            /// Only value shown; its number is what goes on the wire as "module".
            /// </summary>
            MODULE_ALL = 0,
        }

        public class RequestSportTags : ProtocolRequest<SportTags>
        {
            public RequestSportTags()
            {
                // Sport requests use their own base URL, SportServerUrl.
                _url = DomainUtils.SportServerUrl + "/sport/tags";
            }
        }

        public class RequestSportsByTagId : ProtocolRequest<Sports>
        {
            public RequestSportsByTagId(int pageNo, string tagId)
            {
                _url = DomainUtils.SportServerUrl + "/sport/list";
                // page is an integer; tagId is escaped because it is a string from the caller.
                _payload = string.Format("page={0}&tagId={1}", pageNo, Escape(tagId));
            }
        }

        public class RequestBiFeedback : ProtocolRequest<BiFeedback>
        {
            public RequestBiFeedback(string platform, string area, string deviceId, string uid, long time, int actionType, string cardId, string entityIds)
            {
                _url = DomainUtils.VrFeedUrl + "/bi/feedback";
                // Feedback is sent as a form POST; the time value is formatted as a plain long.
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
                // appVersion goes out under the name "version" and networkInfo under "net".
                // agentType, onlyLong, ckuid and fromType are inserted unescaped.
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
                // The upload list is first serialized to JSON with LitJson and then escaped, so
                // its quotes, braces and commas travel as a single "records" value. terminalId,
                // longitude, latitude and ip are inserted unescaped.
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
                // A null list sends an empty "records" value instead of serializing null. The int
                // flag "empty" is sent beside it.
                _payload = string.Format("authCookie={0}&deviceId={1}&agentType={2}&version={3}&ua={4}&records={5}&empty={6}&ckuid={7}",
                    Escape(authCookie), Escape(deviceId), agentType, appVersion, Escape(ua),
                    items == null ? string.Empty : Escape(LitJson.JsonMapper.ToJson(items)), empty, Escape(ckuid));
            }
        }
        public class RequestChPhone : ProtocolRequest<ChPhone>
        {
            public RequestChPhone(string envToken, string authCookie, string cellphoneNumber, string areaCode, string deviceId,
                string ptid, string qc005, string requestType, string fingerPrint, string dfp, string appVersion, string agentType,
                int serviceId, string vcode, string sessionId, string extra)
            {
                // Posted to the passport server. The parameter names mix conventions (env_token,
                // authcookie, area_code, QC005), exactly as the server reads them.
                _url = DomainUtils.PassportServerUrl + "/apis/user/chphone.action";
                _post = true;
                _payload = string.Format("env_token={0}&authcookie={1}&cellphoneNumber={2}&area_code={3}&deviceId={4}&ptid={5}&QC005={6}&requestType={7}&fingerPrint={8}&app_version={9}&agentType={10}&serviceId={11}&session_id={12}",
                    Escape(envToken), Escape(authCookie), Escape(cellphoneNumber), Escape(areaCode), Escape(deviceId), ptid, qc005,
                    requestType, Escape(fingerPrint), appVersion, agentType, serviceId, Escape(sessionId));
            }

            /// <summary>0 only when the phone was changed ("A00000"); a refusal (e.g. verify first) is 1, its reply kept.</summary>
            public override int Request()
            {
                // A transfer that completes but does not parse already returns 1 from the base
                // class.
                int res = base.Request();
                // m_data can be dereferenced here without a null check, because the base returns 0
                // only with a parsed reply. A reply with code "A00000" keeps the result 0; any
                // other code turns it into 1.
                return res == 0 && !"A00000".Equals(m_data.code) ? 1 : res;
            }
        }

        /// <summary>The environment check and its recheck send the same fields; only the path differs.</summary>
        public class RequestEnvCheck : ProtocolRequest<EnvCheck>
        {
            /// <summary>
            /// Chains to the protected constructor with the env_check path already filled in.
            /// </summary>
            public RequestEnvCheck(string authCookie, string ptid, string deviceId, string ts, string dfp, string appVersion,
                string qc005, string fingerPrint, string envInfo, string serviceId, string session, string requestType,
                string agentType, string lang, string env, string extra, string apiVersion, string verifyMethod)
                : this("/apis/eye/env_check.action", authCookie, ptid, deviceId, ts, appVersion, serviceId, requestType, agentType, apiVersion, verifyMethod)
            {
            }

            /// <summary>
            /// Protected, so a derived class can reuse the same payload layout under a different
            /// path.
            /// </summary>
            protected RequestEnvCheck(string path, string authCookie, string ptid, string deviceId, string ts, string appVersion,
                string serviceId, string requestType, string agentType, string apiVersion, string verifyMethod)
            {
                // The path is appended to SecurityServerUrl. serviceId goes out as "serviceID" and
                // verifyMethod as "forceVerifyMethod".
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
                // Uses SecurityServerUrl2 with the same path and payload layout as
                // RequestEnvCheck, and parses into EnvReCheck.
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
                // init_page, send_mail and verify_token share the
                // ts/token/app_version/platform/crypt_version/agentType/nocrypt_token layout. Only
                // token and noCryptToken are escaped.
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
                // Same fields and order as the init-page request; only the path and the reply type
                // differ.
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
                // Adds the phone number and area code to the shared layout, both escaped, with the
                // phone number placed first.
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
                // verify_value carries the caller's answer (verifyValue) and is escaped because it
                // is user input.
                _payload = string.Format("ts={0}&token={1}&verify_value={2}&app_version={3}&platform={4}&crypt_version={5}&agentType={6}&nocrypt_token={7}",
                    ts, Escape(token), Escape(verifyValue), appVersion, platform, cryptVersion, agentType, Escape(noCryptToken));
            }
        }
        public partial class RequestBossBatchAuth
        {
            /// <summary>
            /// Posts the form body. Returns 0 when the reply has code "A00000" and lists every aid asked
            /// for as subscribed ("1"), as the callers read 0 as allowed to play; 1 otherwise (a title
            /// not bought), or the transport code. Response() maps each aid to whether it is subscribed.
            /// </summary>
            public int Request()
            {
                string responseContent = string.Empty;
                // Always posts; unlike ProtocolRequest there is no GET path here.
                int res = qvPost(_url, null, _payload, out responseContent);
                if (0 == res)
                {
                    // No try/catch here, so a LitJson exception on a malformed reply propagates to
                    // the caller instead of becoming 1.
                    ResponseBossBatchAuthProto proto = LitJson.JsonMapper.ToObject<ResponseBossBatchAuthProto>(responseContent);
                    if (proto == null || !"A00000".Equals(proto.code))
                    {
                        res = 1;
                    }
                    else
                    {
                        // The dictionary is rebuilt only after a reply with code "A00000". After a
                        // transport or code failure, Response() still returns whatever was stored
                        // before.
                        _respDict = new Dictionary<string, bool>();
                        if (proto.data != null)
                        {
                            foreach (ResponseBossBatchAuthProto.ResponseBossBatchAuthProto_Data item in proto.data)
                            {
                                // Indexer assignment, so a repeated aid keeps the last entry's
                                // value; any subscribe value other than "1" maps to false.
                                _respDict[item.aid] = "1".Equals(item.subscribe);
                            }
                        }
                        // Every comma-separated aid that was asked for must be present and true.
                        // For example, with "11,22" and a reply of 11→"1", 22→"0", the 22 entry
                        // fails and the result is 1. A trailing comma such as "11," yields an
                        // empty aid that is never found, which also gives 1.
                        if (Array.Exists(_aids.Split(','), aid => !_respDict.TryGetValue(aid, out bool subscribed) || !subscribed))
                        {
                            res = 1;
                        }
                    }
                }
                return res;
            }

            /// <summary>
            /// Filled even when the result is 1 because some title was not subscribed, so callers
            /// can see which aids passed.
            /// </summary>
            public Dictionary<string, bool> Response()
            {
                return _respDict;
            }
        }
        /// <summary>One named value of an interactive request's JSON body.</summary>
        public class NameParam
        {
            /// <summary>
            /// Becomes the JSON key in RequestInteractive, so it must be unique within one
            /// InteractiveParam.
            /// </summary>
            public string paramName;
            /// <summary>
            /// Typed object so ints, longs, strings and lists can all go in; numbers are boxed and
            /// keep their JSON number type when serialized.
            /// </summary>
            public object param;

            public NameParam(string paramName, object param)
            {
                this.paramName = paramName;
                this.param = param;
            }
        }

        public class InteractiveParamPath
        {
            /// <summary>
            /// One path entry of activatedPaths, serialized as an object with blockId and status.
            /// </summary>
            public string blockId;
            public string status;
        }

        /// <summary>
        /// The state of an interactive video sent to the interactive server: enumerates its fields
        /// as name/value pairs for the JSON body.
        /// </summary>
        public class InteractiveParam : IEnumerable<NameParam>
        {
            public string uniqueId;
            public string fileName;
            public string version;
            public string protocolVersion;
            public string albumId;
            public string tvId;
            public string blockId;
            public string playBlockId;
            /// <summary>
            /// Sent as a JSON number, as are currentTime, status, autoSelect, switch_type and
            /// interactionMode.
            /// </summary>
            public long switch_time;
            public long currentTime;
            public int status;
            public int autoSelect;
            public int switch_type;
            public int interactionMode;
            public List<InteractiveParamPath> activatedPaths;

            /// <summary>
            /// Yields the fields in a fixed order with distinct names, which the Dictionary.Add in
            /// RequestInteractive depends on: a repeated name would throw there.
            /// </summary>
            public IEnumerator<NameParam> GetEnumerator()
            {
                yield return new NameParam("uniqueId", uniqueId);
                yield return new NameParam("fileName", fileName);
                yield return new NameParam("version", version);
                yield return new NameParam("protocolVersion", protocolVersion);
                yield return new NameParam("albumId", albumId);
                yield return new NameParam("tvId", tvId);
                yield return new NameParam("blockId", blockId);
                yield return new NameParam("playBlockId", playBlockId);
                yield return new NameParam("switch_time", switch_time);
                yield return new NameParam("currentTime", currentTime);
                yield return new NameParam("status", status);
                yield return new NameParam("autoSelect", autoSelect);
                yield return new NameParam("switch_type", switch_type);
                yield return new NameParam("interactionMode", interactionMode);
                // The list is passed on as is and serialized as a JSON array of path objects; a
                // null list becomes JSON null.
                yield return new NameParam("activatedPaths", activatedPaths);
            }

            /// <summary>
            /// Non-generic form needed by IEnumerable; it forwards to the typed enumerator above.
            /// </summary>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        /// <summary>Adds the script's global values, sent beside the fields.</summary>
        public class InteractiveParamEx : InteractiveParam
        {
            /// <summary>
            /// A string-to-string map held on the extended parameter object.
            /// </summary>
            public Dictionary<string, string> mglobalvalues;
        }

        /// <summary>
        /// The interactive server's requests: each sends its arguments as the query and parses the
        /// reply; Response() hands it on as object, and the callers cast it.
        /// </summary>
        public class InteractiveRequest<T> : ProtocolRequest<T> where T : class
        {
            /// <summary>
            /// Protected, so only the concrete interactive requests below choose the path and
            /// payload. The path is appended to InteractiveServerUrl.
            /// </summary>
            protected InteractiveRequest(string path, string payload)
            {
                _url = DomainUtils.InteractiveServerUrl + path;
                _payload = payload;
            }

            /// <summary>
            /// Hides the typed Response() with an object-typed one; a reference of the base type
            /// still gets the T-typed version.
            /// </summary>
            public new object Response()
            {
                return m_data;
            }
        }

        public class RequestInteractive : InteractiveRequest<InteractiveInfoProto>
        {
            public RequestInteractive(InteractiveParam interactiveParam)
                : base("/lazy_cat/2.0/interactive", string.Empty)
            {
                // Collects the enumerated name/value pairs into one dictionary so they serialize
                // as a single JSON object.
                Dictionary<string, object> d = new Dictionary<string, object>();
                foreach (NameParam np in interactiveParam)
                {
                    d.Add(np.paramName, np.param);
                }
                // The only interactive request sent as a POST.
                _post = true;
                // The payload is replaced with Newtonsoft's JSON text, for example
                // {"uniqueId":"u1",...,"activatedPaths":null}, rather than name=value pairs.
                _payload = Newtonsoft.Json.JsonConvert.SerializeObject(d);
            }
        }

        public class RequestInteractiveLastPoint : InteractiveRequest<InteractiveLastPointInfoProto>
        {
            /// <summary>
            /// The four identifying strings are escaped and passed to the base constructor as the
            /// GET query.
            /// </summary>
            public RequestInteractiveLastPoint(string uniqueId, string fileName, string version, string protocolVersion)
                : base("/lazy_cat/1.0/last_point", string.Format("uniqueId={0}&fileName={1}&version={2}&protocolVersion={3}",
                    Escape(uniqueId), Escape(fileName), Escape(version), Escape(protocolVersion)))
            {
            }
        }

        public class RequestInteractiveLinearStoryLine : InteractiveRequest<InteractiveLinearStoryInfoProto>
        {
            /// <summary>
            /// Same query as last_point plus the escaped screen resolution (scrn_res), sent to the
            /// 1.0 linear story line path.
            /// </summary>
            public RequestInteractiveLinearStoryLine(string uniqueId, string fileName, string version, string protocolVersion, string scrn_res)
                : base("/lazy_cat/1.0/linear_story_line", string.Format("uniqueId={0}&fileName={1}&version={2}&protocolVersion={3}&scrn_res={4}",
                    Escape(uniqueId), Escape(fileName), Escape(version), Escape(protocolVersion), Escape(scrn_res)))
            {
            }
        }

        public class RequestInteractiveFullPoints : InteractiveRequest<InteractiveFullPointsInfoProto>
        {
            /// <summary>
            /// Same identifying query as last_point, sent to the 2.0 full_points path.
            /// </summary>
            public RequestInteractiveFullPoints(string uniqueId, string fileName, string version, string protocolVersion)
                : base("/lazy_cat/2.0/full_points", string.Format("uniqueId={0}&fileName={1}&version={2}&protocolVersion={3}",
                    Escape(uniqueId), Escape(fileName), Escape(version), Escape(protocolVersion)))
            {
            }
        }

        public class RequestInteractiveStoryLine : InteractiveRequest<InteractiveStoryLineProto>
        {
            /// <summary>
            /// Same identifying query, sent to the 2.0 story_line path.
            /// </summary>
            public RequestInteractiveStoryLine(string uniqueId, string fileName, string version, string protocolVersion)
                : base("/lazy_cat/2.0/story_line", string.Format("uniqueId={0}&fileName={1}&version={2}&protocolVersion={3}",
                    Escape(uniqueId), Escape(fileName), Escape(version), Escape(protocolVersion)))
            {
            }
        }

        public class RequestInteractiveStoryPoints : InteractiveRequest<InteractiveStoryPointsInfoProto>
        {
            /// <summary>
            /// Same identifying query, sent to the 2.0 story_points path.
            /// </summary>
            public RequestInteractiveStoryPoints(string uniqueId, string fileName, string version, string protocolVersion)
                : base("/lazy_cat/2.0/story_points", string.Format("uniqueId={0}&fileName={1}&version={2}&protocolVersion={3}",
                    Escape(uniqueId), Escape(fileName), Escape(version), Escape(protocolVersion)))
            {
            }
        }

        public class RequestInteractiveInteractInfo : InteractiveRequest<InteractiveInteractInfoProto>
        {
            /// <summary>
            /// Needs only the unique id and the protocol version.
            /// </summary>
            public RequestInteractiveInteractInfo(string uniqueId, string protocolVersion)
                : base("/lazy_cat/2.0/interact_info", string.Format("uniqueId={0}&protocolVersion={1}", Escape(uniqueId), Escape(protocolVersion)))
            {
            }
        }

        public class RequestInteractiveNodeInfo : InteractiveRequest<InteractiveNodeInfoProto>
        {
            /// <summary>
            /// No arguments; the query is empty.
            /// </summary>
            public RequestInteractiveNodeInfo()
                : base("/lazy_cat/2.0/node_info", string.Empty)
            {
            }
        }

        public class RequestInteractiveverify : InteractiveRequest<InteractiveverifyProto>
        {
            /// <summary>
            /// type is an integer and goes in unescaped; code and protocolVersion are escaped.
            /// </summary>
            public RequestInteractiveverify(string code, int type, string protocolVersion)
                : base("/lazy_cat/2.0/verify", string.Format("code={0}&type={1}&protocolVersion={2}", Escape(code), type, Escape(protocolVersion)))
            {
            }
        }

        public class RequestInteractiveauthentication : InteractiveRequest<InteractiveInfoProto>
        {
            /// <summary>
            /// tvId is formatted as a plain long, for example "tvId=123".
            /// </summary>
            public RequestInteractiveauthentication(long tvId)
                : base("/lazy_cat/2.0/authentication", string.Format("tvId={0}", tvId))
            {
            }
        }
        /// <summary>
        /// Marketing slots (pop-up window, cloud texture, hall sign, recommend and detail panels)
        /// for the interface codes asked; Response() is the list of slots.
        /// </summary>
        public class RequestHuDongYingXiaoWei : ProtocolRequest<HuDongYingXiaoWeiList>
        {
            /// <summary>
            /// Maps known interface codes to slot names. Lookup is case-sensitive, because the
            /// dictionary uses the default string comparer.
            /// </summary>
            private static readonly Dictionary<string, string> InterfaceCodeNames = new Dictionary<string, string>
            {
                { "a79c5a68000baaac", "YunYingTanChuang" },
                { "941f4fff414e7b2a", "YunDuoTieTu" },
                { "80272f2fa3f7a7bf", "YingYuanDengPai" },
                { "a45435e6bdca6b8b", "TuiJianMianBan" },
                { "8b13e06211f92a5d", "XiangQingMianBan" },
            };

            /// <summary>The slot's name for an interface code, or the code itself when unknown.</summary>
            public static string GetInterfaceCodeName(string interfaceCode)
            {
                string name;
                // A null code returns null without calling TryGetValue, which would throw on a
                // null key. An unlisted code comes back unchanged.
                return interfaceCode != null && InterfaceCodeNames.TryGetValue(interfaceCode, out name) ? name : interfaceCode;
            }

            public RequestHuDongYingXiaoWei(string P00003, string P00001, string interfaceCode, string qyid, string clientVersion,
                string device, int tvOp, string uuid, string ce, string P00002, int xp, int qyp, int xu, int pgl)
            {
                // Sent as a GET to the marketing server. ce is inserted unescaped, and the integer
                // flags go in as numbers.
                _url = DomainUtils.BossActServerUrl + "/interact/slots";
                _payload = string.Format("P00003={0}&P00001={1}&interfaceCode={2}&qyid={3}&clientVersion={4}&device={5}&tvOp={6}&uuid={7}&ce={8}&P00002={9}&xp={10}&qyp={11}&xu={12}&pgl={13}",
                    Escape(P00003), Escape(P00001), Escape(interfaceCode), Escape(qyid), Escape(clientVersion), Escape(device), tvOp,
                    Escape(uuid), ce, Escape(P00002), xp, qyp, xu, pgl);
            }

            public new object Response()
            {
                // Returns only the inner data of the reply, or null when nothing parsed, typed as
                // object.
                return m_data == null ? null : m_data.data;
            }
        }

        public class RequestSendSportVip : ProtocolRequest<SendSportVip>
        {
            public RequestSendSportVip()
            {
                _url = DomainUtils.VrServerUrl + "/ivr/sendsportvip";
            }

            public new SendSportVipData Response()
            {
                // Unwraps the reply to its data part; null when the last Request() produced no
                // reply.
                return m_data == null ? null : m_data.data;
            }
        }

        public class RequestOnDiamondVip : ProtocolRequest<OnDiamondVip>
        {
            public RequestOnDiamondVip()
            {
                _url = DomainUtils.VrServerUrl + "/ivr/ondiamondvip";
            }

            public new OnDiamondVipData Response()
            {
                // Same unwrapping as above, for the diamond VIP reply.
                return m_data == null ? null : m_data.data;
            }
        }

        /// <summary>The cashier's page for one VIP kind (VIPCashierConfigType).</summary>
        public class RequestCashierConfig : ProtocolRequest<CashierConfigProto>
        {
            public RequestCashierConfig(int type, string authCookie, string ptid)
            {
                // type is appended to the path as a number. authCookie is escaped, and ptid is
                // inserted as given.
                _url = DomainUtils.VrServerUrl + "/ivr/cashierconfig/" + type;
                _payload = string.Format("authCookie={0}&ptid={1}", Escape(authCookie), ptid);
            }

            public new CashierConfig GetData()
            {
                // Hides GetData to return the inner config, or null before a successful Request().
                return m_data == null ? null : m_data.data;
            }
        }

        /// <summary>
        /// A dynamic setting by key; Data is its value parsed into the type the caller names
        /// (e.g. PsDynamic.CashierConfig), null when the server has none.
        /// </summary>
        public class RequestDynamicq : IRequest
        {
            /// <summary>
            /// Fixed at construction; the key is appended to the path unescaped.
            /// </summary>
            private readonly string _url;
            /// <summary>
            /// Target type for ToObject, so one request class can serve any setting shape the
            /// caller asks for.
            /// </summary>
            private readonly Type _type;
            /// <summary>
            /// Holds the last result. On a transport failure it is left untouched, so it may still
            /// hold an earlier value.
            /// </summary>
            public object Data { get; private set; }

            public RequestDynamicq(string key, Type type)
            {
                _url = DomainUtils.VrServerUrl + "/ivr/dynamicq/" + key;
                _type = type;
            }

            public int Request()
            {
                string responseContent = string.Empty;
                // GET with an empty query. Unlike ProtocolRequest there is no _post choice, and
                // the JSON is parsed with Newtonsoft rather than LitJson.
                int res = qvGet(_url, null, string.Empty, out responseContent);
                if (0 == res)
                {
                    // Cleared before parsing, so a reply without data, or one that fails to parse,
                    // never leaves a stale value.
                    Data = null;
                    try
                    {
                        // A missing "data" key gives null, and an explicit JSON null gives a Null
                        // token; both leave Data null while the result stays 0.
                        Newtonsoft.Json.Linq.JToken data = Newtonsoft.Json.Linq.JObject.Parse(responseContent)["data"];
                        if (data != null && data.Type != Newtonsoft.Json.Linq.JTokenType.Null)
                        {
                            Data = data.ToObject(_type);
                        }
                    }
                    catch (Newtonsoft.Json.JsonException)
                    {
                        // Newtonsoft's parse and conversion errors derive from JsonException, so a
                        // malformed body or a data value that will not convert to _type gives 1.
                        res = 1;
                    }
                }
                return res;
            }
        }

        public class RequestMovieHallList : ProtocolRequest<ResponseMovieHallListProto>
        {
            public RequestMovieHallList()
            {
                _url = DomainUtils.VrServerUrl + "/ivr/moviehalls";
            }

            /// <summary>
            /// Returns the whole parsed reply as object; callers must cast it to
            /// ResponseMovieHallListProto.
            /// </summary>
            public new object Response()
            {
                return m_data;
            }
        }

        public class RequestPanoramaFilter : ProtocolRequest<ResponsePanoramaFilterProto>
        {
            public RequestPanoramaFilter()
            {
                _url = DomainUtils.VrServerUrl + "/ivr/panoramafilters";
            }

            /// <summary>
            /// Same as above, for the panorama filter reply.
            /// </summary>
            public new object Response()
            {
                return m_data;
            }
        }

        /// <summary>The preset chat lines of the live rooms; Response() is the list of lines.</summary>
        public class RequestBulletScreens : ProtocolRequest<BulletScreens>
        {
            public RequestBulletScreens()
            {
                _url = DomainUtils.VrServerUrl + "/ivr/bulletscreens";
            }

            public new object Response()
            {
                // Unwraps to the data part, or returns null when nothing parsed.
                return m_data == null ? null : m_data.data;
            }
        }

        public class RequestContentBuyEx : ProtocolRequest<ContentBuy>
        {
            public RequestContentBuyEx(string qpId, string version, string lang)
            {
                _url = DomainUtils.BossServerUrl + "/services/contentBuy.action";
                // The PTID and the auth cookie are read when the object is built, so a request
                // built before login carries the cookie of that moment. qpId is sent as "aid".
                _payload = string.Format("aid={0}&version={1}&lang={2}&platform={3}&P00001={4}", Escape(qpId), version, lang,
                    PlatformManager.GetPTID(), Escape(VRServiceManager.GetLoginService().GetAuthCookie()));
            }
        }

        /// <summary>Likes (action up) or unlikes a video or album for the user.</summary>
        public class RequestUpDownAudEx : ProtocolRequest<UpDownAud>
        {
            public RequestUpDownAudEx(int type, long qpId, long albumId, int actionType, string userKey)
            {
                _url = DomainUtils.VrServerUrl + "/ivr/updown";
                _post = true;
                // actionType goes out under the name "action". type, qpId and albumId are numbers,
                // and only userKey is escaped.
                _payload = string.Format("type={0}&qpId={1}&albumId={2}&action={3}&userKey={4}", type, qpId, albumId, actionType, Escape(userKey));
            }
        }

        /// <summary>The play point of an interactive video kept on the server for the device.</summary>
        public class RequestVRDownLoadHistoryRecord : ProtocolRequest<VRDownLoadHistoryRecordProto>
        {
            public RequestVRDownLoadHistoryRecord(long qpId)
            {
                _url = DomainUtils.VrServerUrl + "/ivr/vrhistory/" + qpId;
                // The device id is read from the system info service at construction and sent
                // escaped, so the server can key the record to this device.
                _payload = string.Format("deviceId={0}", Escape(VRServiceManager.GetSystemInfoService().DeviceId));
            }
        }

        public class RequestVRUpLoadHistoryRecord : ProtocolRequest<VRUpLoadHistoryRecordProto>
        {
            public RequestVRUpLoadHistoryRecord(long qpId, VRHistoryRecord record)
            {
                _url = DomainUtils.VrServerUrl + "/ivr/vrhistory/" + qpId;
                _post = true;
                // Same path as the download request but POSTed; the record is serialized to JSON
                // with LitJson and escaped into "record".
                _payload = string.Format("deviceId={0}&record={1}", Escape(VRServiceManager.GetSystemInfoService().DeviceId),
                    Escape(LitJson.JsonMapper.ToJson(record)));
            }
        }

        public class RequestLiveChatLatestMsgInfo : ProtocolRequest<RequestLiveChatLatestMsgInfoProto>
        {
            public RequestLiveChatLatestMsgInfo(string agentType, string ptid, string deviceId, long roomId)
            {
                // Uses the live-chat base URL; roomId is formatted as a long, and only deviceId is
                // escaped.
                _url = DomainUtils.LanlaRioServerUrl + "/livechat/latest_msg";
                _payload = string.Format("agentType={0}&ptid={1}&deviceId={2}&roomId={3}", agentType, ptid, Escape(deviceId), roomId);
            }

            public new object Response()
            {
                // Returns the whole parsed reply as object, or null when nothing has parsed.
                return m_data;
            }
        }
    }
}
