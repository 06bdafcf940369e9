/*
 * Wraps a set of HTTP calls as classes that build their whole request in the constructor and send
 * it in Request. All but the task-list call copy the shared pairs from LanlaRioUtil.LanlaRioPairs,
 * add their own fields, append a sign computed from everything added so far, and join the pairs
 * into a key=value&key=value body for qvPost. The task-list call instead sends two headers through
 * qvGet to DomainUtils.VrServerUrl. Request returns 0 only when the transport call returned 0, the
 * body parsed and its code matched the expected literal; otherwise it returns the transport code
 * or 1. Each parsed reply is kept for Response, and the Serializable classes mirror the JSON
 * bodies for JsonUtility.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.Events;

namespace ValleTra
{
    // 奇秀相关请求类型定义部分
    public partial class DordatorVideo
    {
        /// <summary>
        /// 获取房间信息
        /// </summary>
        [Serializable]
        public class Anchorinfo
        {
            /// <summary>
            /// JsonUtility matches JSON keys to public field names exactly, so renaming a field
            /// here or in any reply class below leaves it at its default after parsing instead of
            /// failing.
            /// </summary>
            public string user_id;
            public string nick_name;
            public string user_icon;
            public int follow_num;
            public int online_vip_num;
            public int total_num;
            public int visitor_num;
        }

        /// <summary>
        /// Holds the data object of the room-info reply; anchor_info is parsed as a nested object
        /// only because Anchorinfo is itself Serializable.
        /// </summary>
        [Serializable]
        public class RoomInfoData
        {
            public int is_live;
            public string rmtp;
            public string notice_msg;
            public Anchorinfo anchor_info;
            public int live_platform;
        }

        /// <summary>
        /// Top-level shape of the room-info reply: code is checked in Request, msg is carried along
        /// for the caller, and data holds the room fields.
        /// </summary>
        [Serializable]
        public class RequestLanlarioRoomInfoProto
        {
            public string code;
            public string msg;
            public RoomInfoData data;
        }

        /// <summary>
        /// Builds the signed body for one room id in the constructor, so Request can be called
        /// again on the same instance and re-sends exactly the same payload.
        /// </summary>
        public class RequestLanlarioRoomInfo : IRequest
        {
            /// <summary>
            /// Replaced only when a body parses to an object, so after a later transport failure
            /// Response still returns the reply from the earlier call.
            /// </summary>
            private RequestLanlarioRoomInfoProto _respData;
            private String _url = string.Empty;
            private String _payload = string.Empty;
            public RequestLanlarioRoomInfo(long roomid)
            {

                // The endpoint is fixed per class; only the host part comes from DomainUtils.
                _url = DomainUtils.LanlaRioP2ServerUrl + "/v2/vr/get_room_info.json";

                // The shared pairs go in first; Dictionary.Add throws ArgumentException if one of
                // them already uses a key added below, such as room_id or from_platform.
                Dictionary<String, String> requestParam = new Dictionary<String, String>();
                foreach (var param in DORDATOR.LanlaRio.LanlaRioUtil.LanlaRioPairs)
                {
                    requestParam.Add(param.Key, param.Value);
                }
                requestParam.Add("room_id", roomid.ToString());
                // from_platform is the only platform field this file adds to a signed body; the
                // task-list call sends the same value as a header instead.
                requestParam.Add("from_platform", PlatformManager.GetLongYuan_p1());
                // sign is added last and computed over the dictionary as it stands, so it covers
                // every pair above; a pair added after this line would be sent but not covered by
                // the sign.
                requestParam.Add("sign", DORDATOR.LanlaRio.LanlaRioUtil.EncryptionLanlaRio(requestParam));
                StringBuilder builder = new StringBuilder();
                // first starts false so only the first pair goes in without a leading ampersand,
                // e.g. pairs a=1 and room_id=5 become a=1&room_id=5.
                System.Boolean first = false;
                /** 请求参数 */
                foreach (KeyValuePair<string, string> pair in requestParam)
                {
                    if (first)
                    {
                        builder.AppendFormat("&{0}={1}", pair.Key, pair.Value);
                    }
                    else
                    {
                        first = true;
                        builder.AppendFormat("{0}={1}", pair.Key, pair.Value);
                    }
                }

                // The body is kept as a single string; nothing about it changes between Request
                // calls.
                _payload = builder.ToString();
            }

            public int Request()
            {
                string buf = string.Empty;
                // Headers are null for this POST; only a zero result means there is a body worth
                // parsing, and any other value is passed back to the caller unchanged.
                int code = qvPost(_url, null, _payload, out buf);
                if (code == 0)
                {
                    RequestLanlarioRoomInfoProto respData = JsonUtility.FromJson<RequestLanlarioRoomInfoProto>(buf);
                    if (respData == null)
                    {
                        // A null parse is reported as 1, the same value as a server-side
                        // rejection, so the return code alone can't tell the two apart.
                        code = 1;
                    }
                    else
                    {
                        // Any code other than the literal A00000 counts as failure, yet the reply
                        // is still stored below so Response can expose its code and msg.
                        if (!respData.code.Equals("A00000"))
                        {
                            code = 1;
                        }
                        _respData = respData;
                    }
                }
                // Zero here means transport, parsing and the server code all succeeded.
                return code;
            }

            /// <summary>
            /// This is null until a Request call has parsed a body. The caller casts it to
            /// RequestLanlarioRoomInfoProto.
            /// </summary>
            public object Response()
            {
                return _respData;
            }
        }
        /// <summary>
        /// 发送聊天消息--/v2/action/say.json
        /// </summary>
        [Serializable]
        public class LanlarioSayActionType
        {
            /// <summary>
            /// actionType is read as a long from each alert action's action object.
            /// </summary>
            public long actionType;
        }

        [Serializable]
        public class LanlarioSayAlertActions
        {
            public string title;
            public LanlarioSayActionType action;
        }

        [Serializable]
        public class LanlarioSayInfo
        {
            public string content;
            public int is_pushed;
            /// <summary>
            /// alertActions is a list of title and action pairs nested inside the say reply's data.
            /// </summary>
            public List<LanlarioSayAlertActions> alertActions;
        }

        [Serializable]
        public class RequestLanlarioSayInfoProto
        {
            public string code;
            public string msg;
            public LanlarioSayInfo data;
        }

        /// <summary>
        /// Posts the text content to a room on behalf of the user identified by authcookie.
        /// </summary>
        public class RequestLanlarioSayInfo : IRequest
        {
            private RequestLanlarioSayInfoProto _respData;
            private String _url = string.Empty;
            private String _payload = string.Empty;
            public RequestLanlarioSayInfo(string authcookie, long roomid, string content)
            {

                _url = DomainUtils.LanlaRioP2ServerUrl + "/v2/action/say.json";

                Dictionary<String, String> requestParam = new Dictionary<String, String>();
                foreach (var param in DORDATOR.LanlaRio.LanlaRioUtil.LanlaRioPairs)
                {
                    requestParam.Add(param.Key, param.Value);
                }
                requestParam.Add("room_id", roomid.ToString());
                // content is free text from the caller, which is why this class escapes values
                // when building the body below.
                requestParam.Add("content", content);
                requestParam.Add("authcookie", authcookie);
                // As in the other signed calls, sign is computed before any escaping, so it covers
                // the raw values while the body carries their escaped form.
                requestParam.Add("sign", DORDATOR.LanlaRio.LanlaRioUtil.EncryptionLanlaRio(requestParam));
                StringBuilder builder = new StringBuilder();
                System.Boolean first = false;
                /** 请求参数 */
                foreach (KeyValuePair<string, string> pair in requestParam)
                {
                    if (first)
                    {
                        // Uri.EscapeDataString turns characters such as &, = and spaces in a value
                        // into %XX sequences so they can't split the body into extra pairs, and ??
                        // turns a null value into an empty one; keys are appended unescaped.
                        builder.AppendFormat("&{0}={1}", pair.Key, Uri.EscapeDataString(pair.Value ?? string.Empty));
                    }
                    else
                    {
                        first = true;
                        builder.AppendFormat("{0}={1}", pair.Key, Uri.EscapeDataString(pair.Value ?? string.Empty));
                    }
                }

                _payload = builder.ToString();
            }

            public int Request()
            {
                string buf = string.Empty;
                // Same transport call and status handling as the room-info request; only the reply
                // type differs.
                int code = qvPost(_url, null, _payload, out buf);
                if (code == 0)
                {
                    RequestLanlarioSayInfoProto respData = JsonUtility.FromJson<RequestLanlarioSayInfoProto>(buf);
                    if (respData == null)
                    {
                        code = 1;
                    }
                    else
                    {
                        // A reply whose code isn't A00000 is stored anyway, so the caller can read
                        // msg and any alertActions from Response after a rejection.
                        if (!respData.code.Equals("A00000"))
                        {
                            code = 1;
                        }
                        _respData = respData;
                    }
                }
                return code;
            }

            public object Response()
            {
                return _respData;
            }
        }

        /// <summary>
        /// 赠送礼物
        /// </summary>
        [Serializable]
        public class LanlarioSendGiftInfo
        {
            /// <summary>
            /// remain_num is the only field read from the gift reply's data.
            /// </summary>
            public int remain_num;
        }

        [Serializable]
        public class RequestLanlarioSendGiftInfoProto
        {
            public string code;
            public string msg;
            public LanlarioSendGiftInfo data;
        }

        public class RequestLanlarioSendGiftInfo : IRequest
        {
            private RequestLanlarioSendGiftInfoProto _respData;
            private String _url = string.Empty;
            private String _payload = string.Empty;
            /// <summary>
            /// Sends num units of product_id to the user to_uid in roomid, on behalf of the user
            /// identified by authcookie.
            /// </summary>
            public RequestLanlarioSendGiftInfo(long roomid, long to_uid, string authcookie,  string product_id, int num)
            {

                _url = DomainUtils.LanlaRioP2ServerUrl + "/v2/bags/send_gift.json";

                Dictionary<String, String> requestParam = new Dictionary<String, String>();
                foreach (var param in DORDATOR.LanlaRio.LanlaRioUtil.LanlaRioPairs)
                {
                    requestParam.Add(param.Key, param.Value);
                }
                requestParam.Add("room_id", roomid.ToString());
                requestParam.Add("to_uid", to_uid.ToString());
                // product_id is already a string and is added as given; roomid, to_uid and num go
                // through ToString.
                requestParam.Add("product_id", product_id);
                requestParam.Add("num", num.ToString());
                requestParam.Add("authcookie", authcookie);
                // sign covers room_id, to_uid, product_id, num and authcookie along with the
                // shared pairs.
                requestParam.Add("sign", DORDATOR.LanlaRio.LanlaRioUtil.EncryptionLanlaRio(requestParam));
                StringBuilder builder = new StringBuilder();
                System.Boolean first = false;
                /** 请求参数 */
                foreach (KeyValuePair<string, string> pair in requestParam)
                {
                    if (first)
                    {
                        builder.AppendFormat("&{0}={1}", pair.Key, pair.Value);
                    }
                    else
                    {
                        first = true;
                        builder.AppendFormat("{0}={1}", pair.Key, pair.Value);
                    }
                }

                _payload = builder.ToString();
            }

            public int Request()
            {
                string buf = string.Empty;
                int code = qvPost(_url, null, _payload, out buf);
                // Logs the raw reply at error level on every call, before the transport code is
                // checked, so it also logs when the post returned nonzero.
                Debug.LogError(buf);
                if (code == 0)
                {
                    RequestLanlarioSendGiftInfoProto respData = JsonUtility.FromJson<RequestLanlarioSendGiftInfoProto>(buf);
                    if (respData == null)
                    {
                        code = 1;
                    }
                    else
                    {
                        if (!respData.code.Equals("A00000"))
                        {
                            code = 1;
                        }
                        // The stored reply carries remain_num in data for the caller to read
                        // through Response.
                        _respData = respData;
                    }
                }
                return code;
            }

            public object Response()
            {
                return _respData;
            }
        }

        /// <summary>
        /// 赠送星星
        /// </summary>
        [Serializable]
        public class RequestLanlarioSendStarInfoProto
        {
            public string code;
            public string msg;
            /// <summary>
            /// Unlike the other replies, data here is a bare integer instead of a nested object.
            /// </summary>
            public int data;
        }

        public class RequestLanlarioSendStarInfo : IRequest
        {
            private RequestLanlarioSendStarInfoProto _respData;
            private String _url = string.Empty;
            private String _payload = string.Empty;
            /// <summary>
            /// Sends num stars to userId in roomid; the argument order differs from the gift
            /// request, with num first and authcookie last.
            /// </summary>
            public RequestLanlarioSendStarInfo(int num, long roomid, long userId, string authcookie)
            {
                _url = DomainUtils.LanlaRioP2ServerUrl + "/v2/star/send.json";

                Dictionary<String, String> requestParam = new Dictionary<String, String>();
                foreach (var param in DORDATOR.LanlaRio.LanlaRioUtil.LanlaRioPairs)
                {
                    requestParam.Add(param.Key, param.Value);
                }
                requestParam.Add("authcookie", authcookie);
                // ip is added with a null value, so the sign is computed with that null present,
                // and AppendFormat formats null as an empty string, so the body carries ip= with
                // nothing after it.
                requestParam.Add("ip", null);
                requestParam.Add("num", num.ToString());
                requestParam.Add("room_id", roomid.ToString());
                requestParam.Add("to_uid", userId.ToString());
                // The sign covers the five call-specific pairs above, including ip.
                requestParam.Add("sign", DORDATOR.LanlaRio.LanlaRioUtil.EncryptionLanlaRio(requestParam));
                StringBuilder builder = new StringBuilder();
                System.Boolean first = false;
                /** 请求参数 */
                foreach (KeyValuePair<string, string> pair in requestParam)
                {
                    if (first)
                    {
                        builder.AppendFormat("&{0}={1}", pair.Key, pair.Value);
                    }
                    else
                    {
                        first = true;
                        builder.AppendFormat("{0}={1}", pair.Key, pair.Value);
                    }
                }

                _payload = builder.ToString();
            }

            public int Request()
            {
                string buf = string.Empty;
                // Status handling matches the other POST calls in this file.
                int code = qvPost(_url, null, _payload, out buf);
                if (code == 0)
                {
                    RequestLanlarioSendStarInfoProto respData = JsonUtility.FromJson<RequestLanlarioSendStarInfoProto>(buf);
                    if (respData == null)
                    {
                        code = 1;
                    }
                    else
                    {
                        if (!respData.code.Equals("A00000"))
                        {
                            code = 1;
                        }
                        _respData = respData;
                    }
                }
                return code;
            }

            public object Response()
            {
                return _respData;
            }
        }

        /// <summary>
        /// 获取星星数量
        /// </summary>
        [Serializable]
        public class LanlarioStarInfo
        {
            /// <summary>
            /// star_limit_num and star_num are both read as plain ints from the star-info data
            /// object.
            /// </summary>
            public int star_limit_num;
            public int star_num;
        }

        [Serializable]
        public class RequestLanlarioStarInfoProto
        {
            public string code;
            public string msg;
            public LanlarioStarInfo data;
        }

        public class RequestLanlarioStarInfo : IRequest
        {
            private RequestLanlarioStarInfoProto _respData;
            private String _url = string.Empty;
            private String _payload = string.Empty;
            /// <summary>
            /// Needs only authcookie besides the shared pairs, so the sign covers those pairs plus
            /// authcookie.
            /// </summary>
            public RequestLanlarioStarInfo(string authcookie)
            {

                _url = DomainUtils.LanlaRioP2ServerUrl + "/v2/star/get_user_stat.json";

                Dictionary<String, String> requestParam = new Dictionary<String, String>();
                foreach (var param in DORDATOR.LanlaRio.LanlaRioUtil.LanlaRioPairs)
                {
                    requestParam.Add(param.Key, param.Value);
                }
                requestParam.Add("authcookie", authcookie);
                // sign is the last pair, so in the body it comes after authcookie.
                requestParam.Add("sign", DORDATOR.LanlaRio.LanlaRioUtil.EncryptionLanlaRio(requestParam));
                StringBuilder builder = new StringBuilder();
                System.Boolean first = false;
                /** 请求参数 */
                foreach (KeyValuePair<string, string> pair in requestParam)
                {
                    if (first)
                    {
                        builder.AppendFormat("&{0}={1}", pair.Key, pair.Value);
                    }
                    else
                    {
                        first = true;
                        builder.AppendFormat("{0}={1}", pair.Key, pair.Value);
                    }
                }

                _payload = builder.ToString();
            }

            public int Request()
            {
                string buf = string.Empty;
                int code = qvPost(_url, null, _payload, out buf);
                if (code == 0)
                {
                    RequestLanlarioStarInfoProto respData = JsonUtility.FromJson<RequestLanlarioStarInfoProto>(buf);
                    if (respData == null)
                    {
                        code = 1;
                    }
                    else
                    {
                        if (!respData.code.Equals("A00000"))
                        {
                            code = 1;
                        }
                        // Stored even when the code check failed, matching the other calls.
                        _respData = respData;
                    }
                }
                return code;
            }

            public object Response()
            {
                return _respData;
            }
        }

        /// <summary>
        /// 获取任务列表
        /// </summary>
        [Serializable]
        public class LanlarioTaskListInfo
        {
            /// <summary>
            /// taskId, desc and icon are strings while credits, isCompleted and rewardStatus are
            /// read as ints.
            /// </summary>
            public String taskId;
            public String desc;
            public String icon;
            public int credits;
            public int isCompleted;
            public int rewardStatus;
        }

        [Serializable]
        public class RequestLanlarioTaskListInfoProto
        {
            public string code;
            /// <summary>
            /// This reply has no msg field, so any server message is dropped during parsing; data
            /// is a list of tasks.
            /// </summary>
            public List<LanlarioTaskListInfo> data;
        }

        /// <summary>
        /// Goes to DomainUtils.VrServerUrl by GET, sends authCookie and platform as headers instead
        /// of a signed body, and treats N000 rather than A00000 as success.
        /// </summary>
        public class RequestLanlarioTaskListInfo : IRequest
        {
            private RequestLanlarioTaskListInfoProto _respData;
            private String _url = string.Empty;
            /// <summary>
            /// Built once in the constructor and passed to qvGet on every Request.
            /// </summary>
            private Dictionary<String, String> headerDict = new Dictionary<String, String>();
            public RequestLanlarioTaskListInfo(string authcookie)
            {

                _url = DomainUtils.VrServerUrl + "/ivr/novice/tasks";
                string authCookie = authcookie;
                string platform = PlatformManager.GetLongYuan_p1();

                headerDict.Clear();
                // The header name is authCookie with a capital C, while the signed bodies use
                // authcookie.
                headerDict.Add("authCookie", authCookie);
                headerDict.Add("platform", platform);
            }

            public int Request()
            {
                string buf = string.Empty;
                // The headers are passed, and an empty string goes where the POST calls pass their
                // payload.
                int code = qvGet(_url, headerDict, string.Empty, out buf);
                if (code == 0)
                {
                    RequestLanlarioTaskListInfoProto respData = JsonUtility.FromJson<RequestLanlarioTaskListInfoProto>(buf);
                    if (respData == null)
                    {
                        code = 1;
                    }
                    else
                    {
                        // Any code other than N000 makes Request return 1, but the parsed list is
                        // still kept for Response.
                        if (!respData.code.Equals("N000"))
                        {
                            code = 1;
                        }
                        _respData = respData;
                    }
                }
                return code;
            }

            public object Response()
            {
                return _respData;
            }
        }

        /// <summary>
        /// 获取任务奖励
        /// </summary>
        [Serializable]
        public class LanlarioTaskRewardInfo
        {

        }

        /// <summary>
        /// LanlarioTaskRewardInfo has no fields, so JsonUtility reads nothing from data and only
        /// code and msg carry information from this reply.
        /// </summary>
        [Serializable]
        public class RequestLanlarioTaskRewardInfoProto
        {
            public string code;
            public string msg;
            public LanlarioTaskRewardInfo data;
        }

        public class RequestLanlarioTaskRewardInfo : IRequest
        {
            private RequestLanlarioTaskRewardInfoProto _respData;
            private String _url = string.Empty;
            private String _payload = string.Empty;
            /// <summary>
            /// Claims the reward for taskId, the same field name the task-list reply returns, on
            /// behalf of the user identified by authcookie.
            /// </summary>
            public RequestLanlarioTaskRewardInfo(string taskId , string authcookie)
            {

                // This endpoint sits under /v1 while the other signed calls here use /v2.
                _url = DomainUtils.LanlaRioP2ServerUrl + "/v1/task/get_task_reward.json";

                Dictionary<String, String> requestParam = new Dictionary<String, String>();
                foreach (var param in DORDATOR.LanlaRio.LanlaRioUtil.LanlaRioPairs)
                {
                    requestParam.Add(param.Key, param.Value);
                }
                requestParam.Add("task_id", taskId);
                requestParam.Add("authcookie", authcookie);
                // sign covers task_id and authcookie along with the shared pairs.
                requestParam.Add("sign", DORDATOR.LanlaRio.LanlaRioUtil.EncryptionLanlaRio(requestParam));
                StringBuilder builder = new StringBuilder();
                System.Boolean first = false;
                /** 请求参数 */
                foreach (KeyValuePair<string, string> pair in requestParam)
                {
                    if (first)
                    {
                        builder.AppendFormat("&{0}={1}", pair.Key, pair.Value);
                    }
                    else
                    {
                        first = true;
                        builder.AppendFormat("{0}={1}", pair.Key, pair.Value);
                    }
                }

                _payload = builder.ToString();
            }

            public int Request()
            {
                string buf = string.Empty;
                int code = qvPost(_url, null, _payload, out buf);
                if (code == 0)
                {
                    RequestLanlarioTaskRewardInfoProto respData = JsonUtility.FromJson<RequestLanlarioTaskRewardInfoProto>(buf);
                    if (respData == null)
                    {
                        code = 1;
                    }
                    else
                    {
                        if (!respData.code.Equals("A00000"))
                        {
                            code = 1;
                        }
                        // The caller reads code and msg from the stored reply to learn the
                        // outcome.
                        _respData = respData;
                    }
                }
                return code;
            }

            public object Response()
            {
                return _respData;
            }
        }

        /// <summary>
        /// 获取用户账号信息
        /// </summary>
        [Serializable]
        public class LanlarioUserAccountInfo
        {
            /// <summary>
            /// diamond_balance and user_id are longs while bean_balance is an int.
            /// </summary>
            public long diamond_balance;
            public int bean_balance;
            /// <summary>
            /// update_time and add_time are kept as the server's strings and never parsed into
            /// dates here.
            /// </summary>
            public string update_time;
            public long user_id;
            public string add_time;
            public int status;
        }

        [Serializable]
        public class RequestLanlarioUserAccountInfoProto
        {
            public string code;
            public string msg;
            public LanlarioUserAccountInfo data;
        }

        public class RequestLanlarioUserAccountInfo : IRequest
        {
            private RequestLanlarioUserAccountInfoProto _respData;
            private String _url = string.Empty;
            private String _payload = string.Empty;
            public RequestLanlarioUserAccountInfo(string authcookie)
            {

                // Same shared-pairs, authcookie and sign pattern as the star-info request, against
                // a different path.
                _url = DomainUtils.LanlaRioP2ServerUrl + "/v2/user/get_account_info.json";

                Dictionary<String, String> requestParam = new Dictionary<String, String>();
                foreach (var param in DORDATOR.LanlaRio.LanlaRioUtil.LanlaRioPairs)
                {
                    requestParam.Add(param.Key, param.Value);
                }
                requestParam.Add("authcookie", authcookie);
                requestParam.Add("sign", DORDATOR.LanlaRio.LanlaRioUtil.EncryptionLanlaRio(requestParam));
                StringBuilder builder = new StringBuilder();
                System.Boolean first = false;
                /** 请求参数 */
                foreach (KeyValuePair<string, string> pair in requestParam)
                {
                    if (first)
                    {
                        builder.AppendFormat("&{0}={1}", pair.Key, pair.Value);
                    }
                    else
                    {
                        first = true;
                        builder.AppendFormat("{0}={1}", pair.Key, pair.Value);
                    }
                }

                _payload = builder.ToString();
            }

            public int Request()
            {
                string buf = string.Empty;
                int code = qvPost(_url, null, _payload, out buf);
                if (code == 0)
                {
                    RequestLanlarioUserAccountInfoProto respData = JsonUtility.FromJson<RequestLanlarioUserAccountInfoProto>(buf);
                    if (respData == null)
                    {
                        code = 1;
                    }
                    else
                    {
                        if (!respData.code.Equals("A00000"))
                        {
                            code = 1;
                        }
                        // Stored even when the code check failed, matching the other calls.
                        _respData = respData;
                    }
                }
                return code;
            }

            public object Response()
            {
                return _respData;
            }
        }

        /// <summary>
        /// 获取用户档位信息
        /// </summary>
        [Serializable]
        public class LanlarioUserEntityInfo
        {
            /// <summary>
            /// swf, the three entity_pic fields and description are strings passed through as
            /// received.
            /// </summary>
            public string swf;
            public string entity_name;
            public int level;
            public int discount_price;
            public string entity_pic3;
            public string entity_pic2;
            public string description;
            public string expire_time;
            public string entity_pic;
            public int effect_num;
            public string entity_type;
            public string sub_type;
            /// <summary>
            /// price is a float, discount_price an int and sum_price a string, so the three
            /// price-like values come back in different types.
            /// </summary>
            public float price;
            public int product_id;
            public int total_num;
            public string sum_price;
            /// <summary>
            /// nums is a list of strings; nothing in this file converts them to numbers.
            /// </summary>
            public List<string> nums;
        }

        [Serializable]
        public class RequestLanlarioUserEntityInfoProto
        {
            public string code;
            public string msg;
            /// <summary>
            /// data is a list, one entry per entity the user holds.
            /// </summary>
            public List<LanlarioUserEntityInfo> data;
        }

        public class RequestLanlarioUserEntityInfo : IRequest
        {
            private RequestLanlarioUserEntityInfoProto _respData;
            private String _url = string.Empty;
            private String _payload = string.Empty;
            public RequestLanlarioUserEntityInfo(string authcookie)
            {

                // Same shared-pairs, authcookie and sign pattern as the account-info request,
                // against the bags path.
                _url = DomainUtils.LanlaRioP2ServerUrl + "/v2/bags/get_user_entity.json";

                Dictionary<String, String> requestParam = new Dictionary<String, String>();
                foreach (var param in DORDATOR.LanlaRio.LanlaRioUtil.LanlaRioPairs)
                {
                    requestParam.Add(param.Key, param.Value);
                }
                requestParam.Add("authcookie", authcookie);
                requestParam.Add("sign", DORDATOR.LanlaRio.LanlaRioUtil.EncryptionLanlaRio(requestParam));
                StringBuilder builder = new StringBuilder();
                System.Boolean first = false;
                /** 请求参数 */
                foreach (KeyValuePair<string, string> pair in requestParam)
                {
                    if (first)
                    {
                        builder.AppendFormat("&{0}={1}", pair.Key, pair.Value);
                    }
                    else
                    {
                        first = true;
                        builder.AppendFormat("{0}={1}", pair.Key, pair.Value);
                    }
                }

                _payload = builder.ToString();
            }

            public int Request()
            {
                string buf = string.Empty;
                int code = qvPost(_url, null, _payload, out buf);
                if (code == 0)
                {
                    RequestLanlarioUserEntityInfoProto respData = JsonUtility.FromJson<RequestLanlarioUserEntityInfoProto>(buf);
                    if (respData == null)
                    {
                        code = 1;
                    }
                    else
                    {
                        if (!respData.code.Equals("A00000"))
                        {
                            code = 1;
                        }
                        // The caller gets the whole list through Response and must cast it to
                        // RequestLanlarioUserEntityInfoProto.
                        _respData = respData;
                    }
                }
                return code;
            }

            public object Response()
            {
                return _respData;
            }
        }

        /// <summary>
        /// 搜索结果条目
        /// </summary>
        [Serializable]
        public class SearchItem
        {
            /// <summary>
            /// Parsed by exact field name like the reply classes above; no request in this file
            /// produces or reads it.
            /// </summary>
            public int _3dtype;
            public long aiVideo;
            public int chnId;
            public long freetime;
            public long hot;
            public int hotDisplay;
            public string interactMinVer;
            public long introVideo;
            public int is3D;
            public int isDolby;
            public int isDown;
            public int isExcl;
            public int isInteract;
            public int isMemberOnlyDown;
            public int isDordatorPro;
            public int isSubscribe;
            public int isVipOnly;
            public int isVrStandalone;
            public int len;
            public string maxResolution;
            public string name;
            public long offtime;
            public long onlineTime;
            public int order;
            public string panoPic;
            public int panoType;
            public string pic;
            public string promptDesc;
            public long qipuId;
            public int renderingType;
            public string resPic;
            public string score;
            public string subordinateTitle;
            public string time;
            public string trailers;
            public int type;
            public int ugcUploaderId;
            public string verticalPic;
            public string verticalPicBig;
            public string vid;
            public int videoType;
            /// <summary>
            /// The view angles and zoomRate are floats, while most flags in this class are ints.
            /// </summary>
            public float viewAngleX;
            public float viewAngleY;
            public int vrEpProbation;
            public int vrIsPurchase;
            public string vrTags;
            public VrVipInfo vrVip;
            public float zoomRate;
            public int c1;
            public int pos;
            public string site;
            public string recommendDesc;
            public long handVideo;
            public int isEnabledInteraction;
            public int interactionType;
            public string interactionScriptUrl;
            public int isInteractive;
            public int rank;
            public string sourcePingBack;
        }

        /// <summary>
        /// Only Request is part of the contract; Response is declared on each class separately, so
        /// a caller holding an IRequest must cast to the concrete type to read the reply.
        /// </summary>
        public interface IRequest
        {
            int Request();
        }

        /// <summary>
        /// Values are set explicitly and start at 1, so 0, the default for a field of this type,
        /// matches no member.
        /// </summary>
        public enum VIPCashierConfigType
        {
            VrVip = 1,
            SportVip = 2,
            DiamondVip = 3,
            SportPay = 4,
        }
    }
}
