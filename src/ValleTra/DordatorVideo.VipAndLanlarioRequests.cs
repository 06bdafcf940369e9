/*
 * Builds and sends HTTP requests to three back ends: a VIP-rights query on the VR server, a
 * video-count query on the boss server, and signed form posts to the LanlaRio P2 server for
 * follows, audience lists, gifts, gift effects, wallet, login, recommendations and room roles.
 * Each request class is used in two steps: the constructor fixes the URL and builds the payload,
 * then Request() sends it through qvGet or qvPost, parses the JSON reply and keeps the result for
 * Response(). A non-zero transport result is returned unchanged. A reply whose code is not the
 * expected success code makes Request() return 1. The LanlaRio constructors all copy
 * LanlaRioUtil.LanlaRioPairs, add their own fields and end with a sign computed over everything
 * added before it.
 */
using System.Collections.Generic;
using System;
using System.Text;
using DORDATOR.LanlaRio;
using LitJson;
using System.Timers;

namespace ValleTra
{
    public partial class DordatorVideo
    {
        public partial class DynamicqVipRights{}
        /// <summary>
        /// This is the reply envelope for the VIP-rights call. Its success code is "N000", not the
        /// "A00000" that every other request in this file expects.
        /// </summary>
        [Serializable]
        public class ResponseVipRightsProto{
            /// <summary>
            /// The code is compared with "N000" in Request().
            /// </summary>
            public string code;
            /// <summary>
            /// This holds the payload object. Request() copies it out only on success.
            /// </summary>
            public DynamicqVipRights data;
        }
        /// <summary>
        /// This request takes no arguments. The endpoint is fixed and no parameters are built.
        /// </summary>
        public class RequestVipRights : IRequest
        {
            /// <summary>
            /// This stays null until a Request() call succeeds. A failed call keeps whatever an
            /// earlier successful call stored.
            /// </summary>
            protected DynamicqVipRights m_data = null;
            /// <summary>
            /// This is set once in the constructor and never changes after that.
            /// </summary>
            protected string _url = null;
            /// <summary>
            /// The empty payload means the GET carries no fields of its own.
            /// </summary>
            protected string _payload = null;
			public RequestVipRights()
			{
                // The server URL is read when the object is built. A later change to
                // DomainUtils.VrServerUrl does not reach an existing instance.
                _url = DomainUtils.VrServerUrl + "/ivr/viprights";
                // An empty string is passed to qvGet, not null.
                _payload = string.Empty;
			}
			/// <summary>
			/// This returns the typed data, not the envelope. It is null before the first
			/// successful Request().
			/// </summary>
			public DynamicqVipRights Response() {
				return m_data;
			}
            /// <summary>
            /// The result is 0 on success, 1 for a bad reply, or the transport's own non-zero code.
            /// </summary>
            public int Request(){
                    // The initial value does not matter, because qvGet must assign res through its
                    // out parameter.
                    string res = string.Empty;
                    // The second argument is null. Only a 0 result means res holds a reply worth
                    // parsing.
                    int ret = qvGet(_url, null, _payload, out res);
                    // Any other transport result skips parsing and is returned as is.
                    if (ret == 0)
                    {
                    // JsonUtility matches "code" and "data" by exact field name. Keys the class
                    // lacks are ignored.
                    ResponseVipRightsProto response = UnityEngine.JsonUtility.FromJson<ResponseVipRightsProto>(res);
					
				        // A null parse result and any code other than "N000" are handled the same
				        // way.
				        if (response == null || !response.code.Equals("N000"))
				        {
					        // This turns a reply the server rejected into the generic failure
					        // value 1.
					        ret = 1;
				        }
				        else
				        {
					        // m_data is written only on this path.
					        m_data = response.data;		
				        }
			        }
			        // Callers must check this value before using Response().
			        return ret;
		    }
	    }

        /// <summary>
        /// This is the only field mapped from the data object. Any other keys in it are dropped.
        /// </summary>
        [Serializable]
        public class VodCountItem { public int sendGiftSize; }
        /// <summary>
        /// This class is both the reply envelope and the stored result. It keeps code, data and msg
        /// together.
        /// </summary>
        [Serializable]
        public class VodCount { public string code; public VodCountItem data; public string msg; }
        /// <summary>
        /// This is a GET to the boss server with a query-style payload built from six values.
        /// </summary>
        public class RequestVodCount : IRequest
        {
            /// <summary>
            /// This field holds the whole envelope, so callers can read code and msg as well as
            /// data.
            /// </summary>
            protected VodCount m_data;
            /// <summary>
            /// This is set once in the constructor.
            /// </summary>
            protected string _url = null;
            /// <summary>
            /// This holds the six joined key=value pairs built in the constructor.
            /// </summary>
            protected string _payload = null;
            /// <summary>
            /// The payload lists the fields in a different order from these parameters: appname,
            /// messageId, version, area, uid, P00001.
            /// </summary>
            public RequestVodCount(string appname, string messageId, long uid, string P00001, string version, string area)
            {
                // The URL is taken from DomainUtils.BossServerUrl when the object is built.
                _url = DomainUtils.BossServerUrl + "/services/getVodCount.action";
                StringBuilder inputBuilder = new StringBuilder();
                // For example, appname "a", messageId "m", version "v", area "x", uid 42 and
                // P00001 "t" give "appname=a&messageId=m&version=v&area=x&uid=42&P00001=t". Values
                // go in without URL encoding.
                inputBuilder.AppendFormat("{0}={1}&{2}={3}&{4}={5}&{6}={7}&{8}={9}&{10}={11}", "appname", appname, "messageId", messageId
                    , "version", version, "area", area, "uid", uid, "P00001", P00001);
                // The payload is fixed here, so every Request() on this instance sends the same
                // text.
                _payload = inputBuilder.ToString();
            }
            /// <summary>
            /// This returns the envelope from the last parse, even one whose code was not a
            /// success. Check Request()'s result first.
            /// </summary>
            public VodCount Response() { return m_data; }
            public int Request()
            {
                // qvGet overwrites this through its out parameter.
                string res = string.Empty;
                // No header argument is passed. A non-zero result skips parsing.
                int ret = qvGet(_url, null, _payload, out res);

                // Only a 0 transport result leads to the reply being parsed.
                if (ret == 0)
                {
                    // The parse result is stored before the code is checked, unlike
                    // RequestVipRights.
                    m_data = UnityEngine.JsonUtility.FromJson<VodCount>(res);

                    // A null parse result counts as failure, and m_data is left null.
                    if (null == m_data)
                    {
                        // This sets the failure value for a reply that parsed to nothing.
                        ret = 1;
                    }
                    else if (!m_data.code.Equals("A00000"))
                    {
                        // The success code here is "A00000". Any other code becomes 1, but m_data
                        // still holds the reply.
                        ret = 1;
                    }
                }
                // The result is 0, 1, or the transport's own failure code.
                return ret;
            }
        }
        /// <summary>
        /// 取关主播
        /// </summary>
        [Serializable]
        public class LanlarioFollowOffInfo
        {

        }
        /// <summary>
        /// The data type has no fields, so only code and msg carry information for this call.
        /// </summary>
        [Serializable]
        public class RequestLanlarioFollowOffInfoProto
        {
            /// <summary>
            /// The code decides success in Request().
            /// </summary>
            public string code;
            /// <summary>
            /// msg is kept for callers when the reply is stored.
            /// </summary>
            public string msg;
            /// <summary>
            /// This always maps to the empty LanlarioFollowOffInfo.
            /// </summary>
            public LanlarioFollowOffInfo data;
        }
        /// <summary>
        /// This sends a signed POST to friendships/destroy with an anchor id and the user's auth
        /// cookie.
        /// </summary>
        public class RequestLanlarioFollowOffInfo : IRequest
        {
            /// <summary>
            /// Unlike most LanlaRio requests in this file, this is set only when the code is
            /// "A00000".
            /// </summary>
            RequestLanlarioFollowOffInfoProto _respData;
            /// <summary>
            /// This is assigned once in the constructor.
            /// </summary>
            string _url = string.Empty;
            /// <summary>
            /// This holds the signed key=value string built in the constructor.
            /// </summary>
            string _payload = string.Empty;
            /// <summary>
            /// anchorid is formatted with long.ToString(). authcookie is inserted as given.
            /// </summary>
            public RequestLanlarioFollowOffInfo(long anchorid, string authcookie)
            {
                // The URL is taken from DomainUtils.LanlaRioP2ServerUrl when the object is built.
                _url = DomainUtils.LanlaRioP2ServerUrl + "/v2/friendships/destroy.json ";
                // This dictionary is both the input to the sign and the source of the payload.
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                foreach (var item in LanlaRioUtil.LanlaRioPairs)
                {
                    // Shared pairs go in first. Dictionary.Add throws if a later Add uses a key
                    // that LanlaRioPairs already holds, so per-request keys must not repeat a shared
                    // key.
                    dictionary.Add(item.Key, item.Value);
                }
                // This per-request key is added after the shared pairs and before the sign.
                dictionary.Add("anchor_id", anchorid.ToString());
                // The auth cookie is covered by the sign because it is added before the sign is
                // computed.
                dictionary.Add("authcookie", authcookie);
                // The sign is computed before its own key exists, so it covers every earlier pair
                // but not itself. It must stay the last Add, or later keys would be sent unsigned.
                dictionary.Add("sign", LanlaRioUtil.EncryptionLanlaRio(dictionary));
                StringBuilder inputBuilder = new StringBuilder();
                // The flag is false until the first pair is written and true afterwards. For
                // example, a=1, b=2 and sign=s give "a=1&b=2&sign=s", with no leading or trailing
                // '&'.
                bool first = false;
                // Pairs are written in the dictionary's enumeration order. This is the same
                // dictionary the sign was computed from.
                foreach (var qp in dictionary)
                {
                    if (first)
                    {
                        // Every pair after the first is prefixed with '&'.
                        inputBuilder.AppendFormat("&{0}={1}", qp.Key, qp.Value);
                    }
                    else
                    {
                        first = true;
                        // The first pair gets no separator.
                        inputBuilder.AppendFormat("{0}={1}", qp.Key, qp.Value);
                    }
                }
                // The sign is fixed at build time, so repeating Request() on this instance resends
                // the same signed payload.
                _payload = inputBuilder.ToString();
            }
            /// <summary>
            /// The result follows the same contract as the other requests: 0 on success, 1 for a
            /// bad reply, or the transport code.
            /// </summary>
            public int Request()
            {
                // qvPost assigns this through its out parameter.
                string res = string.Empty;
                // This is a POST, unlike the two earlier requests. Parsing happens only on a 0
                // result.
                int ret = qvPost(_url, null, _payload, out res);
                if (ret == 0)
                {
                    // The reply is parsed into a local, so a failed call does not overwrite an
                    // earlier stored reply.
                    RequestLanlarioFollowOffInfoProto temp = UnityEngine.JsonUtility.FromJson<RequestLanlarioFollowOffInfoProto>(res);

                    // A null parse result counts as failure.
                    if (null == temp)
                    {
                        // The failure value is set without touching _respData.
                        ret = 1;
                    }
                    else if (!temp.code.Equals("A00000"))
                    {
                        // Any code other than "A00000" fails, and the reply is discarded.
                        ret = 1;
                    }
                    else
                    {
                        // The reply is kept only after the code check passes.
                        _respData = temp;
                    }

                }
                // The result is 0, 1, or the transport's own code.
                return ret;
            }
            /// <summary>
            /// The return type is object, so callers cast it to RequestLanlarioFollowOffInfoProto.
            /// </summary>
            public object Response() { return _respData; }
        }
        /// <summary>
        /// 获取观众列表
        /// </summary>
        [Serializable]
        public class AudienceData
        {
            /// <summary>
            /// The user id is read as ulong, while LanlarioRecommendItem reads user_id as long.
            /// </summary>
            public ulong user_id;
            public int is_manager;	//是否是管理员
            /// <summary>
            /// This is a 0/1 style flag mapped as int, like the other is_ fields.
            /// </summary>
            public int is_admin;
            public int is_field_control;//房管
            /// <summary>
            /// This maps the JSON key "is_admin_temp" by exact name.
            /// </summary>
            public int is_admin_temp;
            public int is_anchor;//主播
            public int is_super_admin;//超级管理员
            /// <summary>
            /// This level is an int, while user_level and charm_level below are strings.
            /// </summary>
            public int badge_level;//等级
            /// <summary>
            /// Guard level is read as an int. The key here is "guard_level", while
            /// LanlarioRolesInfo uses "guardLevel".
            /// </summary>
            public int guard_level;
            public string nick_name;//昵称
            public string user_icon;//图标
            /// <summary>
            /// This is read as a string here, while LanlarioRolesInfo reads short_id as long.
            /// </summary>
            public string short_id;//账户
            /// <summary>
            /// This is read as a string here, while LanlarioRolesInfo reads user_level as int.
            /// </summary>
            public string user_level;//等级
            public string charm_level; //魅力 
            public int sex;//性别
        };
        [Serializable]
        public class AudiencePage
        {
            /// <summary>
            /// This is the page number the server reports for the returned slice.
            /// </summary>
            public int page;
            /// <summary>
            /// This is the page size the server reports back.
            /// </summary>
            public int page_size;
            /// <summary>
            /// This is the total number of audience entries across all pages.
            /// </summary>
            public int total;
            /// <summary>
            /// Callers can compare this with page to decide whether to request more pages.
            /// </summary>
            public int total_page;
        }
        [Serializable]
        public class AudienceInfo
        {
            /// <summary>
            /// This holds the paging details for the list in items.
            /// </summary>
            public AudiencePage page_info;
            /// <summary>
            /// This holds one page of audience members. It is filled by JsonUtility from the JSON
            /// array.
            /// </summary>
            public List<AudienceData> items;
        }
        [Serializable]
        public class RequestLanlarioAudienceInfoProto
        {
            /// <summary>
            /// The code decides the return value of Request().
            /// </summary>
            public string code;
            /// <summary>
            /// msg is kept even when the code signals failure.
            /// </summary>
            public string msg;
            /// <summary>
            /// This holds the page info and the list of audience entries.
            /// </summary>
            public AudienceInfo data;
        }
        /// <summary>
        /// This sends a signed POST to room/user_list for one page of a room's audience.
        /// </summary>
        public class RequestLanlarioAudienceInfo : IRequest
        {
            /// <summary>
            /// This keeps any reply that parsed, including ones with a failure code, so callers can
            /// still read msg.
            /// </summary>
            RequestLanlarioAudienceInfoProto _respData;
            /// <summary>
            /// This is set once in the constructor.
            /// </summary>
            string _url = string.Empty;
            /// <summary>
            /// This holds the signed payload built in the constructor.
            /// </summary>
            string _payload = string.Empty;
            /// <summary>
            /// pageCoun becomes page_size and page defaults to 1. For example, (roomid, 20) sends
            /// page=1 and page_size=20.
            /// </summary>
            public RequestLanlarioAudienceInfo(long roomid, int pageCoun, int page = 1)
            {
                // The URL is taken from DomainUtils.LanlaRioP2ServerUrl when the object is built.
                _url = DomainUtils.LanlaRioP2ServerUrl + "/v2/room/user_list.json";
                // As in the other LanlaRio constructors, the shared pairs come first and then the
                // room fields.
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                foreach (var item in LanlaRioUtil.LanlaRioPairs)
                {
                    dictionary.Add(item.Key, item.Value);
                }
                // The room id is formatted with long.ToString().
                dictionary.Add("room_id", roomid.ToString());
                // page is added before page_size, and both come before the sign.
                dictionary.Add("page", page.ToString());
                dictionary.Add("page_size", pageCoun.ToString());
                // The sign covers room_id, page and page_size plus the shared pairs, because it is
                // computed after them.
                dictionary.Add("sign", LanlaRioUtil.EncryptionLanlaRio(dictionary));
                StringBuilder inputBuilder = new StringBuilder();
                // This flag suppresses the '&' before the first pair only.
                bool first = false;
                // Pairs are written in the dictionary's enumeration order.
                foreach (var qp in dictionary)
                {
                    if (first)
                    {
                        inputBuilder.AppendFormat("&{0}={1}", qp.Key, qp.Value);
                    }
                    else
                    {
                        first = true;
                        inputBuilder.AppendFormat("{0}={1}", qp.Key, qp.Value);
                    }
                }
                // The payload and its sign are fixed for the life of this object. Another page
                // needs a new instance.
                _payload = inputBuilder.ToString();
            }
            /// <summary>
            /// The result is 0 on success, 1 for a bad reply, or the transport code.
            /// </summary>
            public int Request()
            {
                // qvPost assigns this through its out parameter.
                string res = string.Empty;
                // Parsing happens only when the transport returns 0.
                int ret = qvPost(_url, null, _payload, out res);
                if (ret == 0)
                {

                    // Missing JSON keys leave fields at their defaults.
                    RequestLanlarioAudienceInfoProto temp = UnityEngine.JsonUtility.FromJson<RequestLanlarioAudienceInfoProto>(res);
                    // A null parse result is the only case that leaves _respData unchanged.
                    if (null == temp)
                    {
                        ret = 1;
                    }
                    else
                    {
                        // A non-success code marks failure but does not stop the reply from being
                        // kept.
                        if (!temp.code.Equals("A00000"))
                        {
                            // This sets 1 for any code other than "A00000".
                            ret = 1;
                        }
                        // The reply is stored whether or not the code was a success.
                        _respData = temp;
                    }
                }
                // Check this value before trusting the data in Response().
                return ret;
            }
            public object Response() { return _respData; }
        }
        /// <summary>
        /// 赠送礼物
        /// </summary>
        [Serializable]
        public class LanlarioRebateData { }
        [Serializable]
        public class LanlarioBuySendInfo
        {
            /// <summary>
            /// This is read as int here, while the gift request sends product_id as a string.
            /// </summary>
            public int product_id;
            public int product_type;
            public string name;
            public int money_type;//1银币，2金币
            /// <summary>
            /// Price is an int here, while LanlarioGiftItem also reads price as int but
            /// discount_price as float.
            /// </summary>
            public int price;
            /// <summary>
            /// This is an int here, while LanlarioGiftItem.discount_price is a float.
            /// </summary>
            public int discount_price;
            /// <summary>
            /// This is the quantity field, matching the num value the request sends.
            /// </summary>
            public int num;
            /// <summary>
            /// Expiry is read as long, so the server must send it as a JSON number.
            /// </summary>
            public long expire_time;
            public long user_id;
            /// <summary>
            /// The order id is kept as a string.
            /// </summary>
            public string order_id;
            /// <summary>
            /// pay_uid is a string, while user_id above is a long.
            /// </summary>
            public string pay_uid;
            public string source;
            public int level;
            /// <summary>
            /// useful_time is a string here, while expire_time is a long.
            /// </summary>
            public string useful_time;
            public long entity_id; // 个人礼物id
            /// <summary>
            /// This is an empty class, so any rebate fields in the reply are dropped.
            /// </summary>
            public LanlarioRebateData rebate_data;
        }
 
        [Serializable]
        public class RequestLanlarioBuySendInfoProto
        {
            /// <summary>
            /// Four specific failure codes in this field get their msg replaced in Request().
            /// </summary>
            public string code;
            /// <summary>
            /// For codes E00010 to E00013 this is overwritten with a fixed balance message.
            /// </summary>
            public string msg;
            /// <summary>
            /// This holds the purchase details returned for the gift.
            /// </summary>
            public LanlarioBuySendInfo data;
        }
        /// <summary>
        /// This sends a signed POST to gift/buy_send for a room, a recipient, a product, a quantity
        /// and a money type.
        /// </summary>
        public class RequestLanlarioBuySendInfo : IRequest
        {
            /// <summary>
            /// This keeps any reply that parsed, including failures with the rewritten msg.
            /// </summary>
            RequestLanlarioBuySendInfoProto _respData;
            string _url = string.Empty;
            string _payload = string.Empty;
            /// <summary>
            /// product_id is inserted as given. num and money_type are ints formatted with
            /// ToString().
            /// </summary>
            public RequestLanlarioBuySendInfo(long roomid, long to_uid, string authcookie, string product_id, int num, int money_type)
            {
                // The URL is taken from DomainUtils.LanlaRioP2ServerUrl when the object is built.
                _url = DomainUtils.LanlaRioP2ServerUrl + "/v2/gift/buy_send.json";
                // This dictionary holds the shared pairs plus six request fields, in that order.
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                foreach (var item in LanlaRioUtil.LanlaRioPairs)
                {
                    dictionary.Add(item.Key, item.Value);
                }
                // room_id and to_uid are longs converted with ToString().
                dictionary.Add("room_id", roomid.ToString());
                dictionary.Add("to_uid", to_uid.ToString());
                dictionary.Add("product_id", product_id);
                dictionary.Add("num", num.ToString());
                // The auth cookie is added among the signed fields, before money_type.
                dictionary.Add("authcookie", authcookie);
                // This is the last field added before the sign.
                dictionary.Add("money_type", money_type.ToString());
                // The sign covers all six request fields and the shared pairs. Anything added
                // after it would be unsigned.
                dictionary.Add("sign", LanlaRioUtil.EncryptionLanlaRio(dictionary));
                
                StringBuilder inputBuilder = new StringBuilder();
                // This flag keeps the first pair free of a leading '&'.
                bool first = false;
                foreach (var qp in dictionary)
                {
                    if (first)
                    {
                        inputBuilder.AppendFormat("&{0}={1}", qp.Key, qp.Value);
                    }
                    else
                    {
                        first = true;
                        inputBuilder.AppendFormat("{0}={1}", qp.Key, qp.Value);
                    }
                }
                // The payload is fixed at construction, so a retry with this instance resends the
                // same signed fields.
                _payload = inputBuilder.ToString();
            }
            /// <summary>
            /// The result is 0 on success, 1 for a bad reply, or the transport code.
            /// </summary>
            public int Request()
            {
                string res = string.Empty;
                // Parsing happens only on a 0 result.
                int ret = qvPost(_url, null, _payload, out res);
                if (ret == 0)
                {
                    // The reply is parsed into a local first.
                    RequestLanlarioBuySendInfoProto temp = UnityEngine.JsonUtility.FromJson<RequestLanlarioBuySendInfoProto>(res);

                    // A null parse result fails and leaves the stored reply as it was.
                    if (null == temp)
                    {
                        ret = 1;
                    }
                    else 
                    {
                        // Only non-success replies reach the code-specific msg rewrite.
                        if (!temp.code.Equals("A00000"))
                        {
                            // Codes E00010 to E00013 share one message. Any other failure code
                            // keeps the server's msg.
                            switch (temp.code)
                            {
                                case "E00010":
                                case "E00011":
                                case "E00012":
                                case "E00013":
                                    if (null != temp)
                                    {
                                        // All four codes get the same fixed insufficient-balance
                                        // text, so callers reading msg see one message for them.
                                        temp.msg = "余额不足，可前往“示例App”充值";
                                    }
                                    break;
                            }
                            // The result is 1 for every non-success code, including the four
                            // rewritten ones.
                            ret = 1;
                        }
                        // The reply, possibly with the rewritten msg, is stored on both success
                        // and failure.
                        _respData = temp;                       
                    }

                }
                // The result is 0, 1, or the transport's own code.
                return ret;
            }
            public object Response() { return _respData; }
        }
        /// <summary>
        /// 查看是否有新的礼物特效
        /// </summary>
        [Serializable]
        public class LanlarioEffectInfo
        {
            /// <summary>
            /// The entry's map key comes from the reply, separately from this id.
            /// </summary>
            public int product_id;
            /// <summary>
            /// This is the text of the "url" key in each entry.
            /// </summary>
            public string url;
            public int num;
            /// <summary>
            /// update_time is read as a string.
            /// </summary>
            public string update_time;
            /// <summary>
            /// This is read from each entry. The request also sends a position value.
            /// </summary>
            public string position;
        }

        [Serializable]
        public class RequestLanlarioEffectInfoProto
        {
            public string code;
            public string msg;
            /// <summary>
            /// JsonUtility cannot fill Dictionary fields, so Request() builds this map itself with
            /// LitJson.
            /// </summary>
            public Dictionary<string, LanlarioEffectInfo> data;
        }
        /// <summary>
        /// This sends a signed POST to product/product_effects for one position. It parses the
        /// reply by hand because the data is a keyed object.
        /// </summary>
        public class RequestLanlarioEffectInfo : IRequest
        {
            /// <summary>
            /// This holds the hand-built reply. It is stored whenever the transport succeeds.
            /// </summary>
            RequestLanlarioEffectInfoProto _respData;
            string _url = string.Empty;
            string _payload = string.Empty;
            /// <summary>
            /// position is the only per-request field. It is inserted as given.
            /// </summary>
            public RequestLanlarioEffectInfo(string position)
            {
                // The URL is taken from DomainUtils.LanlaRioP2ServerUrl when the object is built.
                _url = DomainUtils.LanlaRioP2ServerUrl + "/v1/product/product_effects.json";
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                foreach (var item in LanlaRioUtil.LanlaRioPairs)
                {
                    dictionary.Add(item.Key, item.Value);
                }
                // position is added after the shared pairs and before the sign.
                dictionary.Add("position", position);
                // The sign covers position and the shared pairs.
                dictionary.Add("sign", LanlaRioUtil.EncryptionLanlaRio(dictionary));
                StringBuilder inputBuilder = new StringBuilder();
                // This flag suppresses the '&' before the first pair only.
                bool first = false;
                foreach (var qp in dictionary)
                {
                    if (first)
                    {
                        inputBuilder.AppendFormat("&{0}={1}", qp.Key, qp.Value);
                    }
                    else
                    {
                        first = true;
                        inputBuilder.AppendFormat("{0}={1}", qp.Key, qp.Value);
                    }
                }
                // The payload is fixed for this instance.
                _payload = inputBuilder.ToString();
            }
            /// <summary>
            /// The result is 0 when the code is "A00000", 1 otherwise, or the transport code.
            /// </summary>
            public int Request()
            {
                string res = string.Empty;
                // Parsing happens only on a 0 transport result.
                int ret = qvPost(_url, null, _payload, out res);
                if (ret == 0)
                {


                    // LitJson parses the whole reply into a JsonData tree. Unlike the other
                    // requests, there is no null check here.
                    JsonData json = JsonMapper.ToObject<JsonData>(res);

                    // The envelope is built field by field instead of by JsonUtility.
                    RequestLanlarioEffectInfoProto temp = new RequestLanlarioEffectInfoProto();
                    // A missing "code" key gives an empty string, which then fails the "A00000"
                    // check.
                    temp.code = getJsonStr(json, "code");
                    // A missing msg becomes an empty string rather than null.
                    temp.msg = getJsonStr(json, "msg");
                    // After a transport success this map is never null, even when the reply has no
                    // data.
                    temp.data = new Dictionary<string, LanlarioEffectInfo>();
                    // Without a "data" key the map stays empty.
                    if (json.Keys.Contains("data"))
                    {
                        // Each key of the data object becomes a key in the map, unchanged.
                        foreach (string key in json["data"].Keys)
                        {
                            // Each entry is serialised back to JSON text, so the flat
                            // LanlarioEffectInfo fields can be read with JsonUtility.
                            string data = json["data"][key].ToJson();
                            // An empty serialised entry is skipped.
                            if (!string.IsNullOrEmpty(data))
                            {
                                // Keys in the entry with no matching field are ignored.
                                LanlarioEffectInfo _data = UnityEngine.JsonUtility.FromJson<LanlarioEffectInfo>(data);
                                // An entry that parses to null is left out of the map.
                                if (_data != null)
                                {
                                    temp.data.Add(key, _data);
                                }
                            }
                        }

                    }

                    // The code is checked after the map is built, so a failed reply still carries
                    // its data.
                    if (!temp.code.Equals("A00000"))
                    {
                        // Any code other than "A00000" gives 1.
                        ret = 1;
                    }

                    // The reply is stored for both success and failure codes.
                    _respData = temp;

                }
                return ret;
            }

            /// <summary>
            /// This returns the node's ToString() text when the key exists, else an empty string,
            /// so callers never get null.
            /// </summary>
            public string getJsonStr(JsonData jsonData, string id)
            {
                // Keys.Contains guards the indexer, so a missing key never reaches jsonData[id].
                if (jsonData.Keys.Contains(id))
                    return jsonData[id].ToString();
                // Missing keys fall back to an empty string.
                return string.Empty;
            }
            /// <summary>
            /// The object return needs a cast to RequestLanlarioEffectInfoProto.
            /// </summary>
            public object Response() { return _respData; }
        }
        /// <summary>
        /// 是否关注
        /// </summary>
        [Serializable]
        public class RequestLanlarioFollowInfoProto
        {
            /// <summary>
            /// A success code is "A00000". Any other code makes Request() return 1.
            /// </summary>
            public string code;
            /// <summary>
            /// msg is kept even when the code signals failure.
            /// </summary>
            public string msg;
            /// <summary>
            /// data is a bare JSON number read as int, not an object.
            /// </summary>
            public int data;
        }
        /// <summary>
        /// This sends a signed POST to friendships/is_follow for one anchor and the user's auth
        /// cookie.
        /// </summary>
        public class RequestLanlarioFollowInfo : IRequest
        {
            /// <summary>
            /// This keeps any reply that parsed, whether or not the code was a success.
            /// </summary>
            RequestLanlarioFollowInfoProto _respData;
            string _url = string.Empty;
            string _payload = string.Empty;
            /// <summary>
            /// The parameter is named authcook but is sent under the key "authcookie".
            /// </summary>
            public RequestLanlarioFollowInfo(long anchorid, string authcook)
            {
                _url = DomainUtils.LanlaRioP2ServerUrl + "/v2/friendships/is_follow.json ";
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                foreach (var item in LanlaRioUtil.LanlaRioPairs)
                {
                    // The shared pairs go in first, as in the other LanlaRio constructors.
                    dictionary.Add(item.Key, item.Value);
                }
                // The anchor id is formatted with long.ToString().
                dictionary.Add("anchor_id", anchorid.ToString());
                // The cookie is added before the sign, so the sign covers it.
                dictionary.Add("authcookie", authcook);
                // The sign covers anchor_id, authcookie and the shared pairs.
                dictionary.Add("sign", LanlaRioUtil.EncryptionLanlaRio(dictionary));
                StringBuilder inputBuilder = new StringBuilder();
                // This flag keeps the first pair free of a leading '&'.
                bool first = false;
                foreach (var qp in dictionary)
                {
                    if (first)
                    {
                        inputBuilder.AppendFormat("&{0}={1}", qp.Key, qp.Value);
                    }
                    else
                    {
                        first = true;
                        inputBuilder.AppendFormat("{0}={1}", qp.Key, qp.Value);
                    }
                }
                // The payload is fixed for this instance.
                _payload = inputBuilder.ToString();
            }
            /// <summary>
            /// The result is 0 on success, 1 for a bad reply, or the transport code.
            /// </summary>
            public int Request()
            {
                string res = string.Empty;
                // Parsing happens only on a 0 result.
                int ret = qvPost(_url, null, _payload, out res);
                if (ret == 0)
                {

                    // The int field data is filled from the reply's number.
                    RequestLanlarioFollowInfoProto temp = UnityEngine.JsonUtility.FromJson<RequestLanlarioFollowInfoProto>(res);

                    // A null parse result fails and leaves _respData unchanged.
                    if (null == temp)
                    {
                        ret = 1;
                    }
                    else
                    {
                        // A non-success code gives 1, but the reply is still kept below.
                        if (!temp.code.Equals("A00000"))
                        {
                            ret = 1;
                        }
                        // The reply is stored on both success and failure.
                        _respData = temp;
                    }
                }
                // Callers should check this before reading data through Response().
                return ret;
            }
            public object Response() { return _respData; }
        }
        /// <summary>
        /// 关注主播
        /// </summary>
        [Serializable]
        public class LanlarioFollowOnInfo
        {

        }
        [Serializable]
        public class RequestLanlarioFollowOnInfoProto
        {
            /// <summary>
            /// A success code is "A00000".
            /// </summary>
            public string code;
            /// <summary>
            /// msg is kept on both success and failure.
            /// </summary>
            public string msg;
            /// <summary>
            /// This maps to an empty class, so the reply's data content is dropped.
            /// </summary>
            public LanlarioFollowOnInfo data;
        }
        /// <summary>
        /// This sends a signed POST to friendships/create. It has the same fields as the destroy
        /// call but keeps failed replies.
        /// </summary>
        public class RequestLanlarioFollowOnInfo : IRequest
        {
            /// <summary>
            /// Unlike RequestLanlarioFollowOffInfo, this keeps a reply whose code is a failure.
            /// </summary>
            RequestLanlarioFollowOnInfoProto _respData;
            string _url = string.Empty;
            string _payload = string.Empty;
            /// <summary>
            /// The fields and their order match RequestLanlarioFollowOffInfo: anchor_id,
            /// authcookie, then sign.
            /// </summary>
            public RequestLanlarioFollowOnInfo(long anchorid, string authcookie)
            {
                // The URL is taken from DomainUtils.LanlaRioP2ServerUrl when the object is built.
                _url = DomainUtils.LanlaRioP2ServerUrl + "/v2/friendships/create.json";
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                foreach (var item in LanlaRioUtil.LanlaRioPairs)
                {
                    dictionary.Add(item.Key, item.Value);
                }
                dictionary.Add("anchor_id", anchorid.ToString());
                dictionary.Add("authcookie", authcookie);
                // The sign is the last key added, so it covers both request fields.
                dictionary.Add("sign", LanlaRioUtil.EncryptionLanlaRio(dictionary));
                StringBuilder inputBuilder = new StringBuilder();
                // This flag suppresses the '&' before the first pair only.
                bool first = false;
                foreach (var qp in dictionary)
                {
                    if (first)
                    {
                        inputBuilder.AppendFormat("&{0}={1}", qp.Key, qp.Value);
                    }
                    else
                    {
                        first = true;
                        inputBuilder.AppendFormat("{0}={1}", qp.Key, qp.Value);
                    }
                }
                // The payload is fixed for this instance.
                _payload = inputBuilder.ToString();
            }
            /// <summary>
            /// The result is 0 on success, 1 for a bad reply, or the transport code.
            /// </summary>
            public int Request()
            {
                string res = string.Empty;
                // Parsing happens only when the transport returns 0.
                int ret = qvPost(_url, null, _payload, out res);
                if (ret == 0)
                {

                    // The reply is parsed into a local before it is stored.
                    RequestLanlarioFollowOnInfoProto temp = UnityEngine.JsonUtility.FromJson<RequestLanlarioFollowOnInfoProto>(res);

                    // A null parse result fails without storing anything.
                    if (null == temp)
                    {
                        ret = 1;
                    }
                    else
                    {
                        // A non-success code gives 1 but does not prevent storing.
                        if (!temp.code.Equals("A00000"))
                        {
                            ret = 1;
                        }
                        // The reply is stored on both success and failure.
                        _respData = temp;
                    }

                }
                // The result is 0, 1, or the transport's own code.
                return ret;
            }
            public object Response() { return _respData; }
        }


        [Serializable]
        public class LanlarioGetAccountInfo
        {
            /// <summary>
            /// Balances are read into float fields from the JSON numbers.
            /// </summary>
            public float gold_balance;
            public float rmb_balance;
            /// <summary>
            /// total_income is also a float, like the two balances.
            /// </summary>
            public float total_income;
        }
        [Serializable]
        public class RequestLanlarioGetAccountInfoProto
        {
            public string code;
            public string msg;
            /// <summary>
            /// This holds the three wallet figures.
            /// </summary>
            public LanlarioGetAccountInfo data;
        }
        /// <summary>
        /// This sends a signed POST to wallet/get_account_info. The auth cookie is its only request
        /// field.
        /// </summary>
        public class RequestLanlarioGetAccountInfo : IRequest
        {
            /// <summary>
            /// This keeps any reply that parsed, including failures.
            /// </summary>
            RequestLanlarioGetAccountInfoProto _respData;
            string _url = string.Empty;
            string _payload = string.Empty;
            /// <summary>
            /// The auth cookie is the only value added beyond the shared pairs.
            /// </summary>
            public RequestLanlarioGetAccountInfo(string authcookie)
            {
                _url = DomainUtils.LanlaRioP2ServerUrl + "/v2/wallet/get_account_info.json";
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                foreach (var item in LanlaRioUtil.LanlaRioPairs)
                {
                    dictionary.Add(item.Key, item.Value);
                }
                // The cookie is added before the sign, so the sign covers it.
                dictionary.Add("authcookie", authcookie);
                // The sign covers authcookie and the shared pairs.
                dictionary.Add("sign", LanlaRioUtil.EncryptionLanlaRio(dictionary));
                StringBuilder inputBuilder = new StringBuilder();
                // This flag keeps the first pair free of a leading '&'.
                bool first = false;
                foreach (var qp in dictionary)
                {
                    if (first)
                    {
                        inputBuilder.AppendFormat("&{0}={1}", qp.Key, qp.Value);
                    }
                    else
                    {
                        first = true;
                        inputBuilder.AppendFormat("{0}={1}", qp.Key, qp.Value);
                    }
                }
                // The payload is fixed for this instance.
                _payload = inputBuilder.ToString();
            }
            /// <summary>
            /// The result is 0 on success, 1 for a bad reply, or the transport code.
            /// </summary>
            public int Request()
            {
                string res = string.Empty;
                // Parsing happens only on a 0 result.
                int ret = qvPost(_url, null, _payload, out res);
                if (ret == 0)
                {
                    // Missing balance keys leave the fields at 0.
                    RequestLanlarioGetAccountInfoProto temp = UnityEngine.JsonUtility.FromJson<RequestLanlarioGetAccountInfoProto>(res);

                    // A null parse result fails and leaves _respData unchanged.
                    if (null == temp)
                    {
                        ret = 1;
                    }
                    else
                    {
                        // A non-success code gives 1, but the reply is still kept.
                        if (!temp.code.Equals("A00000"))
                        {
                            ret = 1;
                        }
                        // The reply is stored on both success and failure.
                        _respData = temp;
                    }
                }
                // Callers should check this before reading balances through Response().
                return ret;
            }

            public object Response() { return _respData; }
        }
        /// <summary>
        /// 礼物列表
        /// </summary>
        [Serializable]
        public class LanlarioGiftnums
        {

        }
        [Serializable]
        public class LanlarioGiftItem
        {
            /// <summary>
            /// This is read as an int here, like the product_id in LanlarioBuySendInfo.
            /// </summary>
            public int product_id;
            public int product_type;
            public string name;
            public int price;
            /// <summary>
            /// This is a float here, while LanlarioBuySendInfo.discount_price is an int.
            /// </summary>
            public float discount_price;
            /// <summary>
            /// This is read as an int flag, like is_lucky.
            /// </summary>
            public int is_weekstar;
            public int is_lucky;
            public string pic_png;
            public string pic;
            /// <summary>
            /// money_type and remain_num arrive as strings here, unlike the int money_type in
            /// LanlarioBuySendInfo.
            /// </summary>
            public string money_type;
            /// <summary>
            /// This is kept as text, so callers must parse it to get a count.
            /// </summary>
            public string remain_num;
            /// <summary>
            /// effect_num is an int, while remain_num above is a string.
            /// </summary>
            public int effect_num;
            public string description;
            public string sale_time;
            public string weekstar_title;
            /// <summary>
            /// status is read as an int.
            /// </summary>
            public int status;
            public int is_new;
    public int product_platform;
    public int is_virtual_dressing;
    /// <summary>
    /// This is an empty class, so any contents of the reply's nums object are dropped.
    /// </summary>
    public LanlarioGiftnums nums;
    public int sub_type;

        }
        [Serializable]
        public class LanlarioGiftlistInfo
        {
            /// <summary>
            /// Each group has its own title and type alongside its items.
            /// </summary>
            public string title;
            public int type;
            /// <summary>
            /// This is filled from the group's JSON array of gift entries.
            /// </summary>
            public List<LanlarioGiftItem> items;
            
        }
        [Serializable]
        public class RequestLanlarioGiftlistInfoProto
        {
            public string code;
            public string msg;
            /// <summary>
            /// The reply data is a list of gift groups, each with its own items.
            /// </summary>
            public List<LanlarioGiftlistInfo> data;
        }
        /// <summary>
        /// This sends a signed POST to gift/vr_list for one room.
        /// </summary>
        public class RequestLanlarioGiftlistInfo : IRequest
        {
            /// <summary>
            /// This keeps any reply that parsed, including failures.
            /// </summary>
            RequestLanlarioGiftlistInfoProto _respData;
            string _url = string.Empty;
            string _payload = string.Empty;
            /// <summary>
            /// The room id is the only per-request field.
            /// </summary>
            public RequestLanlarioGiftlistInfo(long roomid)
            {
                // The URL is taken from DomainUtils.LanlaRioP2ServerUrl when the object is built.
                _url = DomainUtils.LanlaRioP2ServerUrl + "/v2/gift/vr_list.json";
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                foreach (var item in LanlaRioUtil.LanlaRioPairs)
                {
                    dictionary.Add(item.Key, item.Value);
                }
                // room_id is added after the shared pairs and before the sign.
                dictionary.Add("room_id", roomid.ToString());
                // The sign covers room_id and the shared pairs.
                dictionary.Add("sign", LanlaRioUtil.EncryptionLanlaRio(dictionary));
                StringBuilder inputBuilder = new StringBuilder();
                // This flag suppresses the '&' before the first pair only.
                bool first = false;
                foreach (var qp in dictionary)
                {
                    if (first)
                    {
                        inputBuilder.AppendFormat("&{0}={1}", qp.Key, qp.Value);
                    }
                    else
                    {
                        first = true;
                        inputBuilder.AppendFormat("{0}={1}", qp.Key, qp.Value);
                    }
                }
                // The payload is fixed for this instance.
                _payload = inputBuilder.ToString();
            }
            /// <summary>
            /// The result is 0 on success, 1 for a bad reply, or the transport code.
            /// </summary>
            public int Request()
            {
                string res = string.Empty;
                // Parsing happens only on a 0 result.
                int ret = qvPost(_url, null, _payload, out res);
                if (ret == 0)
                {

                    // JsonUtility fills the nested group and item lists.
                    RequestLanlarioGiftlistInfoProto temp = UnityEngine.JsonUtility.FromJson<RequestLanlarioGiftlistInfoProto>(res);


                    // A null parse result fails and leaves _respData unchanged.
                    if (null == temp)
                    {
                        ret = 1;
                    }
                    else
                    {
                        // A non-success code gives 1, but the reply is still kept.
                        if (!temp.code.Equals("A00000"))
                        {
                            ret = 1;
                        }
                        // The reply is stored on both success and failure.
                        _respData = temp;
                    }

                }
                // The result is 0, 1, or the transport's own code.
                return ret;
            }
            public object Response() { return _respData; }
        }
        /// <summary>
        /// 播台获取登录状态
        /// </summary>
        [Serializable]
        public class LoginInfofo
        {
            public string constellation;//星座
            public string short_id;//用户ID
            public int sex;//性别
            /// <summary>
            /// This is read as ulong, like user_id in LoginInfoData.
            /// </summary>
            public ulong user_id;//内部用户ID
            public ulong show_id;//秀场ID
            public string user_icon;//用户头像
            public string nick_name;//用户昵称
            public string location;//用户所在地
            public string birthday;
            /// <summary>
            /// status is read as an int.
            /// </summary>
            public int status;//用户状态
        }
        [Serializable]
        public class LoginInfoData
        {
            /// <summary>
            /// This id also appears inside user_info as user_info.user_id.
            /// </summary>
            public ulong user_id; //内部用户ID
            /// <summary>
            /// The is_new flag is read as an int.
            /// </summary>
            public int is_new;//是否新用户
            /// <summary>
            /// This holds the nested profile object.
            /// </summary>
            public LoginInfofo user_info;//用户信息
        }
        [Serializable]
        public class RequestLanlarioLoginInfoProto
        {
            /// <summary>
            /// A success code is "A00000".
            /// </summary>
            public string code;
            public string msg;
            /// <summary>
            /// This holds the login result and the profile.
            /// </summary>
            public LoginInfoData data;
        }
        /// <summary>
        /// This sends a signed POST to user/login using the auth cookie.
        /// </summary>
        public class RequestLanlarioLoginInfo : IRequest
        {
            /// <summary>
            /// This keeps any reply that parsed, including failures.
            /// </summary>
            RequestLanlarioLoginInfoProto _respData;
            string _url = string.Empty;
            string _payload = string.Empty;
            /// <summary>
            /// The auth cookie is the only caller-supplied value.
            /// </summary>
            public RequestLanlarioLoginInfo(string authcookie)
            {
                _url = DomainUtils.LanlaRioP2ServerUrl + "/v2/user/login.json";
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                foreach (var item in LanlaRioUtil.LanlaRioPairs)
                {
                    dictionary.Add(item.Key, item.Value);
                }
                // The cookie is added before vfrm and the sign.
                dictionary.Add("authcookie", authcookie);
                // The value is null. AppendFormat writes a null argument as empty text, so the
                // payload contains "vfrm=" with nothing after it.
                dictionary.Add("vfrm", null);
                // The sign is computed with vfrm present in the dictionary.
                dictionary.Add("sign", LanlaRioUtil.EncryptionLanlaRio(dictionary));
                StringBuilder inputBuilder = new StringBuilder();
                // This flag keeps the first pair free of a leading '&'.
                bool first = false;
                foreach (var qp in dictionary)
                {
                    if (first)
                    {
                        inputBuilder.AppendFormat("&{0}={1}", qp.Key, qp.Value);
                    }
                    else
                    {
                        first = true;
                        inputBuilder.AppendFormat("{0}={1}", qp.Key, qp.Value);
                    }
                }
                // The payload is fixed for this instance.
                _payload = inputBuilder.ToString();
            }
            /// <summary>
            /// The result is 0 on success, 1 for a bad reply, or the transport code.
            /// </summary>
            public int Request()
            {
                string res = string.Empty;
                // Parsing happens only on a 0 result.
                int ret = qvPost(_url, null, _payload, out res);
                if (ret == 0)
                {

                    // The nested LoginInfoData and LoginInfofo are filled by field name.
                    RequestLanlarioLoginInfoProto temp = UnityEngine.JsonUtility.FromJson<RequestLanlarioLoginInfoProto>(res);

                    // A null parse result fails and leaves _respData unchanged.
                    if (null == temp)
                    {
                        ret = 1;
                    }
                    else
                    {
                        // A non-success code gives 1, but the reply is still kept.
                        if (!temp.code.Equals("A00000"))
                        {
                            ret = 1;
                        }
                        // The reply is stored on both success and failure.
                        _respData = temp;
                    }
                }
                // Callers should check this before using the login data.
                return ret;
            }
            public object Response() { return _respData; }
        }
        /// <summary>
        /// 推荐接口
        /// </summary>
        [Serializable]
        public class LanlarioRecommendItem
        {
            /// <summary>
            /// This is read as long here, while AudienceData.user_id is a ulong.
            /// </summary>
            public long user_id;
            public string user_icon;
            /// <summary>
            /// This flag is a string here, not an int like the is_ fields elsewhere in this file.
            /// </summary>
            public string is_vr_anchor;
            /// <summary>
            /// room_id is a long, the same type the room-based request constructors take.
            /// </summary>
            public long room_id;
            public string nick_name;
            public string live_title;
            public string live_platform;
            public string flv;
            public string live_image_640;
            public string live_image_180;
        };
        [Serializable]
        public class LanlarioPageInfo
        {
            /// <summary>
            /// This class mirrors AudiencePage but is a separate type with its fields in a
            /// different order.
            /// </summary>
            public int total_page;
            public int total;
            public int page;
            public int page_size;
        }
        [Serializable]
        public class LanlarioRecommendInfo
        {
            /// <summary>
            /// This holds one page of recommendation entries.
            /// </summary>
            public List<LanlarioRecommendItem> items;
            /// <summary>
            /// This holds the paging totals for the items above.
            /// </summary>
            public LanlarioPageInfo page_info;
        }
        [Serializable]
        public class RequestLanlarioRecommendInfoProto
        {
            /// <summary>
            /// A success code is "A00000".
            /// </summary>
            public string code;
            public string msg;
            /// <summary>
            /// This holds the items and the page info.
            /// </summary>
            public LanlarioRecommendInfo data;
        }
        /// <summary>
        /// Fetches one page of recommended live rooms. LanlarioPageInfo gives the totals for further
        /// paging.
        /// </summary>
        public class RequestLanlarioRecommendInfo : IRequest
        {
            /// <summary>
            /// This keeps any reply that parsed, including failures.
            /// </summary>
            RequestLanlarioRecommendInfoProto _respData;
            string _url = string.Empty;
            string _payload = string.Empty;
            /// <summary>
            /// The page values are strings inserted as given. With no arguments the call sends
            /// page=1 and page_size=20.
            /// </summary>
            public RequestLanlarioRecommendInfo(string page = "1", string page_size = "20")
            {
                // The URL is taken from DomainUtils.LanlaRioP2ServerUrl when the object is built.
                _url = DomainUtils.LanlaRioP2ServerUrl + "/v2/vr/recommend.json";
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                foreach (var item in LanlaRioUtil.LanlaRioPairs)
                {
                    dictionary.Add(item.Key, item.Value);
                }

                // page is added before page_size, and both come before the sign.
                dictionary.Add("page", page);
                dictionary.Add("page_size", page_size);
                // The sign covers page, page_size and the shared pairs.
                dictionary.Add("sign", LanlaRioUtil.EncryptionLanlaRio(dictionary));
                StringBuilder inputBuilder = new StringBuilder();
                // This flag suppresses the '&' before the first pair only.
                bool first = false;
                foreach (var qp in dictionary)
                {
                    if (first)
                    {
                        inputBuilder.AppendFormat("&{0}={1}", qp.Key, qp.Value);
                    }
                    else
                    {
                        first = true;
                        inputBuilder.AppendFormat("{0}={1}", qp.Key, qp.Value);
                    }
                }
                // The payload is fixed for this instance, so each page needs a new instance.
                _payload = inputBuilder.ToString();
            }
            /// <summary>
            /// The result is 0 on success, 1 for a bad reply, or the transport code.
            /// </summary>
            public int Request()
            {
                string res = string.Empty;
                // Parsing happens only on a 0 result.
                int ret = qvPost(_url, null, _payload, out res);
                if (ret == 0)
                {

                    // The item list and page info are filled by field name.
                    RequestLanlarioRecommendInfoProto temp = UnityEngine.JsonUtility.FromJson<RequestLanlarioRecommendInfoProto>(res);


                    // A null parse result fails and leaves _respData unchanged.
                    if (null == temp)
                    {
                        ret = 1;
                    }
                    else
                    {
                        // A non-success code gives 1, but the reply is still kept.
                        if (!temp.code.Equals("A00000"))
                        {
                            ret = 1;
                        }
                        // The reply is stored on both success and failure.
                        _respData = temp;
                    }
                }
                // The result is 0, 1, or the transport's own code.
                return ret;
            }
            public object Response() { return _respData; }
        }
        /// <summary>
        /// 发言权限
        /// </summary>
        [Serializable]
        public class LanlarioRolesInfo
        {
            /// <summary>
            /// grade is read as a long.
            /// </summary>
            public long grade;
            public long user_id;
            public string nick_name;//昵称
            public string user_icon;//头像
            /// <summary>
            /// This is read as a long here, while AudienceData.short_id is a string.
            /// </summary>
            public long short_id;//帐号
            public long show_id;//秀场ID
            /// <summary>
            /// This is read as an int here, while AudienceData.user_level is a string.
            /// </summary>
            public int user_level;//用户等级	
            public int badge_level;//徽章等级	
            public int charm_level;//魅力等级	 
            public long charm_experience;//魅力经验
            public long live_id;//用户个人聊天室ID，每个用户对应一个聊天室，与当前房间无关。	
            public string vip_grade;//VIP等级	
            public string pcw_grade;//付费等级	
            /// <summary>
            /// JsonUtility matches names exactly, so this field needs the key "guardLevel", not
            /// "guard_level" as in AudienceData.
            /// </summary>
            public int guardLevel;//守护等级	
            public int is_admin;//	是否为超级管理员	
            public int is_admin_temp;//	是否为超级管理员，临时用途	
            public int is_manager;//	是否为房间管理员	
            public int is_anchor;//	是否为主播	
            public int is_super_admin;//是否为该房间的超管
            /// <summary>
            /// This is an int flag with no comment in the source; it matches "is_field_control" by
            /// name.
            /// </summary>
            public int is_field_control;
            public int update_nickname_guide;//是否提示修改昵称
        }
        [Serializable]
        public class RequestLanlarioRolesInfoProto
        {
            public string code;
            public string msg;
            /// <summary>
            /// This holds the user's role flags and levels for the room.
            /// </summary>
            public LanlarioRolesInfo data;
        }
        /// <summary>
        /// This sends a signed POST to user/roles for one room and the user's auth cookie.
        /// </summary>
        public class RequestLanlarioRolesInfo : IRequest
        {
            /// <summary>
            /// This keeps any reply that parsed, including failures.
            /// </summary>
            RequestLanlarioRolesInfoProto _respData;
            string _url = string.Empty;
            string _payload = string.Empty;
            /// <summary>
            /// The room id is formatted with long.ToString(). The cookie is inserted as given.
            /// </summary>
            public RequestLanlarioRolesInfo(long roomid, string authcookie)
            {
                // The URL is taken from DomainUtils.LanlaRioP2ServerUrl when the object is built.
                _url = DomainUtils.LanlaRioP2ServerUrl + "/v2/user/roles.json";
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                foreach (var item in LanlaRioUtil.LanlaRioPairs)
                {
                    dictionary.Add(item.Key, item.Value);
                }
                // room_id is added before authcookie, and both come before the sign.
                dictionary.Add("room_id", roomid.ToString());
                dictionary.Add("authcookie", authcookie);
                // The sign covers room_id, authcookie and the shared pairs.
                dictionary.Add("sign", LanlaRioUtil.EncryptionLanlaRio(dictionary));
                StringBuilder inputBuilder = new StringBuilder();
                // This flag keeps the first pair free of a leading '&'.
                bool first = false;
                foreach (var qp in dictionary)
                {
                    if (first)
                    {
                        inputBuilder.AppendFormat("&{0}={1}", qp.Key, qp.Value);
                    }
                    else
                    {
                        first = true;
                        inputBuilder.AppendFormat("{0}={1}", qp.Key, qp.Value);
                    }
                }
                // The payload is fixed for this instance.
                _payload = inputBuilder.ToString();

            }
            /// <summary>
            /// The result is 0 on success, 1 for a bad reply, or the transport code.
            /// </summary>
            public int Request()
            {
                string res = string.Empty;
                // Parsing happens only on a 0 result.
                int ret = qvPost(_url, null, _payload, out res);
                if (ret == 0)
                {

                    // Role flags missing from the reply stay 0.
                    RequestLanlarioRolesInfoProto temp = UnityEngine.JsonUtility.FromJson<RequestLanlarioRolesInfoProto>(res);

                    // A null parse result fails and leaves _respData unchanged.
                    if (null == temp)
                    {
                        ret = 1;
                    }
                    else
                    {
                        // A non-success code gives 1, but the reply is still kept.
                        if (!temp.code.Equals("A00000"))
                        {
                            ret = 1;
                        }
                        // The reply is stored on both success and failure.
                        _respData = temp;
                    }

                }
                // The result is 0, 1, or the transport's own code.
                return ret;
            }
            /// <summary>
            /// The object return needs a cast to RequestLanlarioRolesInfoProto.
            /// </summary>
            public object Response() { return _respData; }
        }
    }
}
