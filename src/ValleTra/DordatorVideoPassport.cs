/*
 * Builds the HTTP requests of the passport, VIP, sport, boss, VR and security servers as nested
 * classes of DordatorVideo. Each constructor sets _url, sets _post for the POST calls, and formats
 * _payload as a query string in which free-text values go through Escape. Callers then run
 * Request(), which fills m_data with the parsed reply. ProtoRequest exposes that reply as _proto,
 * and PassportRequest turns the reply's code into the result. RequestPassportUserInfo makes two
 * more calls through qvGet once the user info succeeds, and merges all three replies into one
 * UserFullInfo.
 */
using System;
using System.Collections.Generic;

namespace ValleTra
{
    public partial class DordatorVideo
    {
        /// <summary>The passport and sport requests whose callers read the reply as _proto.</summary>
        public class ProtoRequest<T> : ProtocolRequest<T> where T : class
        {
            /// <summary>
            /// Only a read-only view of m_data: it shows whatever the last Request() left there.
            /// </summary>
            public T _proto
            {
                get { return m_data; }
            }
        }

        /// <summary>
        /// The passport requests: Request() is 0 only when the reply's code is "A00000"; a refusal
        /// (wrong password, wrong SMS code, expired cookie...) is 1, its reply (code, msg) kept, but
        /// for the refusals the login views read apart: a captcha is needed (38), the account is
        /// not secure (39).
        /// </summary>
        public class PassportRequest<T> : ProtoRequest<T> where T : class
        {
            /// <summary>
            /// Keyed by the reply's code; any code not listed here is turned into 1 by Request().
            /// </summary>
            static readonly Dictionary<string, int> RefusalCodes = new Dictionary<string, int> { { "P00501", 38 }, { "P00502", 39 } };

            public override int Request()
            {
                int res = base.Request();
                // A nonzero result from the base request is returned as it stands, and the reply's
                // code is never read.
                if (res != 0) return res;
                // T must declare a public field named code, because GetField returns null
                // otherwise; "as string" gives null when the field holds no string.
                string code = typeof(T).GetField("code").GetValue(m_data) as string;
                // Worked cases: "A00000" gives 0, "P00501" gives 38, "P00999" gives 1. A null code
                // is looked up as the empty string, because Dictionary.TryGetValue throws on a
                // null key; it is not found, so the result is 1.
                return "A00000".Equals(code) ? 0 : RefusalCodes.TryGetValue(code ?? string.Empty, out int refusal) ? refusal : 1;
            }
        }

        public class RequestSupportAreaCode : PassportRequest<SupportAreaCode>
        {
            public RequestSupportAreaCode()
            {
                _url = DomainUtils.PassportServerUrl + "/apis/phone/get_support_areacode.action";
            }
        }

        public class RequestPhoneNumUsedOrNot : PassportRequest<ResponsePhoneNumUsedOrNotProto>
        {
            public RequestPhoneNumUsedOrNot(string phoneNumber, string areaCode, string agentType, string ptid, string deviceId, string fingerPrint)
            {
                _url = DomainUtils.PassportServerUrl + "/apis/user/check_account.action";
                // agentType and ptid go in unescaped while the other four values are escaped, so
                // the caller must pass them without & or = in them.
                _payload = string.Format("account={0}&area_code={1}&agenttype={2}&ptid={3}&device_id={4}&fingerPrint={5}",
                    Escape(phoneNumber), Escape(areaCode), agentType, ptid, Escape(deviceId), Escape(fingerPrint));
            }
        }

        public class RequestSecureSendCellphoneAuthcodeEx : PassportRequest<SecureSendCellphoneAuthcode>
        {
            public RequestSecureSendCellphoneAuthcodeEx(string areaCode, string cellphoneNumber, string requestType)
            {
                _url = DomainUtils.PassportServerUrl + "/apis/phone/secure_send_cellphone_authcode.action";
                _post = true;
                // The agent type, PTID and QC005 are read when the request is constructed, not
                // when it is sent.
                _payload = string.Format("area_code={0}&cellphoneNumber={1}&requestType={2}&agenttype={3}&ptid={4}&QC005={5}",
                    Escape(areaCode), Escape(cellphoneNumber), requestType, PlatformManager.GetAgentType(), PlatformManager.GetPTID(),
                    DordatorNet.NetUtils.PassportGetQC005());
            }
        }

        public class RequestCellphoneAuthcodeLoginEx : PassportRequest<CellphoneAuthcodeLogin>
        {
            public RequestCellphoneAuthcodeLoginEx(string areaCode, string cellphoneNumber, string requestType, string authCode)
            {
                _url = DomainUtils.PassportServerUrl + "/apis/reglogin/cellphone_authcode_login.action";
                _post = true;
                // Same fields as the send-code request, plus the escaped authCode; the platform
                // values are again read at construction.
                _payload = string.Format("area_code={0}&cellphoneNumber={1}&requestType={2}&authCode={3}&agenttype={4}&ptid={5}&QC005={6}",
                    Escape(areaCode), Escape(cellphoneNumber), requestType, Escape(authCode), PlatformManager.GetAgentType(),
                    PlatformManager.GetPTID(), DordatorNet.NetUtils.PassportGetQC005());
            }
        }

        public class RequestPassportUserLogin : PassportRequest<UserInfoProto>
        {
            public RequestPassportUserLogin(string agentType, string deviceId, string dfp, string email, string passwd, string qc005, string vcode)
            {
                _url = DomainUtils.PassportServerUrl + "/apis/reglogin/login.action";
                _post = true;
                // passwd is escaped and sent in the POST payload; agentType and qc005 are inserted
                // unescaped.
                _payload = string.Format("agenttype={0}&device_id={1}&dfp={2}&email={3}&passwd={4}&QC005={5}&vcode={6}",
                    agentType, Escape(deviceId), Escape(dfp), Escape(email), Escape(passwd), qc005, Escape(vcode));
            }
        }

        public class RequestPassportUserAuthcookieRenew : PassportRequest<UserAuthcookieRenewProto>
        {
            public RequestPassportUserAuthcookieRenew(string agentType, string authCookie, string deviceId, string dfp, string envInfo, string ptid)
            {
                _url = DomainUtils.PassportServerUrl + "/apis/user/authcookie_renew.action";
                _post = true;
                // Only authCookie, deviceId, dfp and envInfo are escaped; agentType and ptid are
                // taken as given.
                _payload = string.Format("agenttype={0}&authcookie={1}&device_id={2}&dfp={3}&envinfo={4}&ptid={5}",
                    agentType, Escape(authCookie), Escape(deviceId), Escape(dfp), Escape(envInfo), ptid);
            }
        }

        public class RequestPassportUserLogout : PassportRequest<UserLogoutProto>
        {
            public RequestPassportUserLogout(string agentType, string authCookie)
            {
                _url = DomainUtils.PassportServerUrl + "/apis/user/logout.action";
                _post = true;
                _payload = string.Format("agenttype={0}&authcookie={1}", agentType, Escape(authCookie));
            }
        }

        /// <summary>
        /// The user's account and VIP state: the passport user info, then the VIP info of the VIP
        /// server and the sport rights cards of the sport server. Returns 0 when the user info came
        /// back with code "A00000"; userFi then holds all three (the VIP and sport parts stay null
        /// when their reply fails).
        /// </summary>
        public class RequestPassportUserInfo : ProtocolRequest<UserInfoProto>
        {
            /// <summary>
            /// _vipPayload also serves the sport call, so there is no separate sport payload.
            /// </summary>
            private readonly string _vipUrl;
            private readonly string _vipPayload;
            private readonly string _sportUrl;
            /// <summary>
            /// Replaced by a new object on each successful Request(); a failed Request() returns
            /// before this point and leaves the previous value.
            /// </summary>
            public UserFullInfo userFi;

            public RequestPassportUserInfo(string agentType, string authCookie, string deviceId, string ptid)
            {
                _url = DomainUtils.PassportServerUrl + "/apis/user/info.action";
                _payload = string.Format("agenttype={0}&authcookie={1}&device_id={2}&ptid={3}", agentType, Escape(authCookie), Escape(deviceId), ptid);
                _vipUrl = DomainUtils.BossVipServerUrl + "/external/vip_users.action";
                _vipPayload = string.Format("P00001={0}&platform={1}", Escape(authCookie), ptid);
                _sportUrl = DomainUtils.SportServerUrl + "/sport/card/list";
            }

            public override int Request()
            {
                int res = base.Request();
                // The code is checked here rather than through PassportRequest, so "P00501" and
                // "P00502" give 1 here, not 38 or 39.
                if (res == 0 && !"A00000".Equals(m_data.code))
                {
                    res = 1;
                }
                if (res != 0)
                {
                    return res;
                }
                userFi = new UserFullInfo();
                // A reply without data still succeeds, with userinfo left null.
                userFi.userinfo = m_data.data == null ? null : m_data.data.userinfo;
                string vipResponse;
                // If qvGet returns nonzero, the VIP part is skipped and its four fields stay
                // unset; the user info result is still returned.
                if (qvGet(_vipUrl, null, _vipPayload, out vipResponse) == 0)
                {
                    // The engine's JsonUtility, as the model is written for: its deadline is a ulong.
                    VipInfoProto vip = null;
                    try
                    {
                        // JsonUtility throws ArgumentException on malformed JSON; the catch below
                        // keeps vip null in that case, so the VIP fields are skipped.
                        vip = UnityEngine.JsonUtility.FromJson<VipInfoProto>(vipResponse);
                    }
                    catch (ArgumentException)
                    {
                    }
                    // A reply that parses but has no data object also leaves the VIP fields unset.
                    if (vip != null && vip.data != null)
                    {
                        userFi.vip_info = vip.data.vip_info;
                        userFi.vip_vr_vinfo = vip.data.vip_vr_vinfo;
                        userFi.sport_vip = vip.data.sport_vip;
                        userFi.ad_sport_vip = vip.data.ad_sport_vip;
                    }
                }
                string sportResponse;
                // The sport card list is requested with the VIP payload (auth cookie and PTID),
                // whether or not the VIP call worked.
                if (qvGet(_sportUrl, null, _vipPayload, out sportResponse) == 0)
                {
                    ResponseSportCardListProto cards = null;
                    try
                    {
                        cards = UnityEngine.JsonUtility.FromJson<ResponseSportCardListProto>(sportResponse);
                    }
                    catch (ArgumentException)
                    {
                    }
                    // resCode is compared as the string "200"; any other value, or a parse
                    // failure, leaves sportResData unset.
                    if (cards != null && "200".Equals(cards.resCode))
                    {
                        userFi.sportResData = cards.resData;
                    }
                }
                // Always 0 here: neither the VIP call nor the sport call can turn the result into
                // a failure.
                return res;
            }
        }

        /// <summary>
        /// ProtoRequest adds no code check, so Request() gives the base result and the caller must
        /// read the reply's own status from _proto.
        /// </summary>
        public class RequestSportTicketCount : ProtoRequest<SportGetAvailableTicketCntProto>
        {
            public RequestSportTicketCount(string uid, string qpid)
            {
                _url = DomainUtils.SportServerUrl + "/sport/ticket/count";
                _payload = string.Format("uid={0}&qpid={1}", Escape(uid), Escape(qpid));
            }
        }

        public class RequestSportTicketExchange : ProtoRequest<SportTicketExchangeProto>
        {
            public RequestSportTicketExchange(string uid, string qpid)
            {
                _url = DomainUtils.SportServerUrl + "/sport/ticket/exchange";
                _post = true;
                _payload = string.Format("uid={0}&qpid={1}", Escape(uid), Escape(qpid));
            }
        }

        public class RequestSportConsumeInfo : ProtoRequest<SportConsumeInfoProto>
        {
            public RequestSportConsumeInfo(string uid, string qpid)
            {
                _url = DomainUtils.SportServerUrl + "/sport/consume/info";
                _payload = string.Format("uid={0}&qpid={1}", Escape(uid), Escape(qpid));
            }
        }

        public class RequestVideoPrice : ProtocolRequest<VideoPurchaseProto>
        {
            public RequestVideoPrice(string authCookie, string qpid, string ptid)
            {
                _url = DomainUtils.BossServerUrl + "/services/video/price.action";
                _payload = string.Format("P00001={0}&qpid={1}&platform={2}", Escape(authCookie), Escape(qpid), ptid);
            }

            /// <summary>
            /// Declared with new, so it hides the inherited Response() and runs only when called
            /// through a RequestVideoPrice reference.
            /// </summary>
            public new object Response()
            {
                return m_data;
            }
        }

        /// <summary>Grants the sport VIP days of the account; Response() is the granted day count.</summary>
        public class RequestGrantSportVip : ProtocolRequest<GrantSportVip>
        {
            public RequestGrantSportVip(string authCookie)
            {
                _url = DomainUtils.SportServerUrl + "/sport/vip/grant";
                _post = true;
                _payload = string.Format("P00001={0}", Escape(authCookie));
            }

            public new object Response()
            {
                // Gives 0 when no reply was parsed; otherwise the reply's data is boxed, e.g. a
                // data of 7 returns 7.
                return m_data == null ? 0 : m_data.data;
            }
        }

        public class RequestVodCountEx : RequestVodCount
        {
            /// <summary>
            /// Each instance sends "vrapp", a fresh GUID in 32 hex digits without dashes, the
            /// numeric uid, and the auth cookie read from the login service at construction.
            /// </summary>
            public RequestVodCountEx(string version, string area)
                : base("vrapp", Guid.NewGuid().ToString("N"), UserUid(), VRServiceManager.GetLoginService().GetAuthCookie(), version, area)
            {
            }

            private static long UserUid()
            {
                long uid;
                // A null or non-numeric uid makes TryParse fail, so uid stays 0 and 0 is sent.
                long.TryParse(VRServiceManager.GetLoginService().GetPassportUser().GetUserUid(), out uid);
                return uid;
            }
        }

        public class RequestUseVodCouponEx : ProtocolRequest<UseVodCoupon>
        {
            public RequestUseVodCouponEx(long qpId)
            {
                _url = DomainUtils.BossServerUrl + "/services/useVodCoupon.action";
                _post = true;
                // qpId is written as a decimal number; the auth cookie and PTID are read at
                // construction.
                _payload = string.Format("P00001={0}&aid={1}&platform={2}", Escape(VRServiceManager.GetLoginService().GetAuthCookie()), qpId, PlatformManager.GetPTID());
            }
        }

        public class RequestDynamicqAgreement : ProtocolRequest<DynamicqAgreement>
        {
            public RequestDynamicqAgreement()
            {
                _url = DomainUtils.VrServerUrl + "/ivr/dynamicq/agreement";
            }
        }

        /// <summary>The key the phone binding encrypts with; without an answer the caller keeps its default key.</summary>
        public class RequestDynamicqVeriKey : ProtocolRequest<DynamicqVeriKey>
        {
            public RequestDynamicqVeriKey()
            {
                _url = DomainUtils.VrServerUrl + "/ivr/dynamicq/verikey";
            }
        }

        public class RequestVerifyInitSBox : ProtocolRequest<VerifyInitSBox>
        {
            public RequestVerifyInitSBox(string secure, string platform, string isNew)
            {
                _url = DomainUtils.SecurityServerUrl + "/apis/secure/init_sbox.action";
                _post = true;
                // Only secure is escaped; platform and isNew are inserted as given.
                _payload = string.Format("secure={0}&platform={1}&isNew={2}", Escape(secure), platform, isNew);
            }
        }

        public class RequestPublishDanmu : ProtocolRequest<DanmuResp>
        {
            /// <summary>The colour goes as six hex digits, e.g. white as "ffffff".</summary>
            public RequestPublishDanmu(string authCookie, string tvid, string content, UnityEngine.Color color, int playTimeSecond, string imei, string ptid)
            {
                _url = DomainUtils.VrServerUrl + "/ivr/danmu/publish";
                _post = true;
                // Each channel in 0..1 is scaled to 0..255 and truncated, and alpha is dropped:
                // (1, 0.5, 0) becomes 255, 127 and 0, written as "ff7f00". A channel above 1 would
                // give more than two digits.
                string rgb = string.Format("{0:x2}{1:x2}{2:x2}", (int)(color.r * 255), (int)(color.g * 255), (int)(color.b * 255));
                // playTimeSecond is sent as a whole number, and the colour as the six-digit string
                // built above.
                _payload = string.Format("authCookie={0}&tvid={1}&content={2}&color={3}&playTime={4}&imei={5}&ptid={6}",
                    Escape(authCookie), Escape(tvid), Escape(content), rgb, playTimeSecond, Escape(imei), ptid);
            }
        }
    }
}
