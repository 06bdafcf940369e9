/*
 * Drives a phone-binding flow as a chain of asynchronous requests whose outcomes reach the caller
 * only through the stored delegates. EnvCheck asks for the verification environment, retrying once
 * with a recheck request, and CheckVerify turns the returned auth_type into a VerifyType and keeps
 * the token. GetNewPhoneSMS then submits the phone change. When the reply carries auth_type 1, it
 * switches to the returned token and session id and runs WhiteBox setup, verify page and SMS send
 * on the Login pool; GetMailVerify runs the same setup for email. VerifyToken checks the entered
 * code and Bind submits the change as the final step.
 */
using System;

namespace ValleTra.YKUI
{
    public class BindPhone
    {
        private const string m_LogTag = "BindPhone";
        private const string m_DefaultAreaCode = "86";
        /// <summary>
        /// Starting value of m_NoCryptToken, sent with verify requests until the setup in _GetSMS
        /// or _GetMail empties that field.
        /// </summary>
        private const string m_InnetNoCrypt = "abc123";
        // hint
        private const string m_UnknownErrorHint = "未知错误";
        private const string m_UnSupportVerifyHint = "未支持的验证方式";
        private const string m_BindedHint = "你已经成功绑定手机号，无需验证";
        private const string m_EnvFailedHint = "环境监测失败";
        // default Dynamic key
        private const string m_DefaultPubKey = "MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQCfyy01w1BXvMX8hc0ooyaCcXv2A0fsqDjcEXZ8\n" +
                                               "AQJSHU00iG9YoYyLwmS0G9eE+dEFomOI2a+mrh9JYpw2Y26oGFZFA8Dtly5Go4nXeFT/pEeSwWIN\n" +
                                               "cXQ5Y9WCMTkQ+RN5WJ0UPvWt+soqP3Z5FJdMJTWA4lwIyoN3c4d9dWcpkQIDAQAB";

        /// <summary>
        /// Set by CheckVerify only when the environment check returns data; GetNewPhoneSMS refuses
        /// to start while it is still null.
        /// </summary>
        private DordatorVideo.EnvCheckData m_checkData = null;
        private string m_phoneNumber;
        private string m_areaCode;
        /// <summary>
        /// Token sent with every change-phone and verify request. CheckVerify and GetNewPhoneSMS
        /// set it from the check data, and ChPhoneCallBackForSMS replaces it with the token from an
        /// auth_type 1 reply.
        /// </summary>
        private string m_VerifyToken;

        private BindPhone.OnEnvComplete m_EnvComplete;
        private BindPhone.OnVerifyCodeSent m_NewPhoneSMSSent;
        private BindPhone.OnBindPhone m_BindPhone;
        public delegate void OnVerifyResult(bool result, string msg, bool btoast);
        private BindPhone.OnVerifyResult m_VerifyResult;
        /// <summary>
        /// Outcome handed to OnEnvComplete: CheckVerify maps auth_type 0 to NONE and 5 to EMAIL,
        /// and missing data or any other auth_type to FAIL.
        /// </summary>
        public enum VerifyType
        {
            NONE = 0,       // No verification
            EMAIL,          // Email
            SMS,            // Message
            FAIL            // Failed to get verification information(include no bind phone or api error)
        }
        /// <summary>
        /// Details passed with OnEnvComplete: CheckVerify fills e for EMAIL, and the failure paths
        /// fill msg.
        /// </summary>
        public class VerifyInfo
        {
            public string msg = string.Empty;      // message
            public string p = string.Empty;        // phone about verify token
            public string e = string.Empty;        // email about verify token
            public string ac = string.Empty;       // area code about verify token
        }

        // cb called when env check complete
        public delegate void OnEnvComplete(BindPhone.VerifyType vt, BindPhone.VerifyInfo info, bool btoast);

        // cb called when get sms code or email code result
        public delegate void OnVerifyCodeSent(bool result, string msg, bool btoast);

        // cb called when bind result 
        public delegate void OnBindPhone(bool result, string msg, bool btoast);

        /// <summary>
        /// The stored number and area code are read by the change-phone and SMS requests, so this
        /// should be called before GetNewPhoneSMS or Bind; without it those requests send null.
        /// </summary>
        public void SetBindPhonePara(string phone, string areacode = m_DefaultAreaCode)
        {
            m_phoneNumber = phone;
            m_areaCode    = areacode;
        }
        /*
         * start bind phone process
         * cb will return env check result
         */
        private string m_SessionID = string.Empty;
        /// <summary>
        /// Clears the session id so the first change-phone request goes out without one. The
        /// request is created inside an action registered for the Update event, and its result
        /// flows through EnvCheckCB, possibly EnvReCheckCB, into CheckVerify, which calls cb.
        /// </summary>
        public void EnvCheck(BindPhone.OnEnvComplete cb)
        {
            m_EnvComplete = cb;
            m_SessionID = string.Empty;    // clear session id
            // check tvapi vali first
            Action<System.Object> action = (obj) =>
            {
                DordatorVideo.RequestEnvCheckEx rece = new DordatorVideo.RequestEnvCheckEx();
                rece.Request(EnvCheckCB, null);
            };
            // check tvapi vali
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, action, null, false);
        }

        /*
         * start get new phone sms
         */
        private string m_CryptVersion = string.Empty;       // verify crypt version (for get verify pagge and send sms)
        // No crypt token for invoke some verify api
        // this field must be equal for login and get sms
        private string m_NoCryptToken = m_InnetNoCrypt;
        private string m_EncDecKey = string.Empty;
        /// <summary>
        /// Needs a prior EnvCheck that returned data; without m_checkData it only logs and returns,
        /// so cb is never called. It resets the token to the check data token because an earlier
        /// auth_type 1 reply may have replaced it.
        /// </summary>
        public void GetNewPhoneSMS(BindPhone.OnVerifyCodeSent cb)
        {
            m_SessionID = string.Empty;    // clear session id
            m_NewPhoneSMSSent = cb;
            if (m_checkData == null)
            {
                DordatorLog.LogInfo(m_LogTag, "GetNewPhoneSMS need call EnvCheck first...");
                return;
            }
            m_VerifyToken = m_checkData.token;
            GetBindPhoneSMS();
        }
        /// <summary>
        /// Unlike GetNewPhoneSMS, this keeps the current token and session id and goes straight to
        /// the pool task. It shares m_NewPhoneSMSSent with the SMS path, so whichever of the two
        /// ran last owns the delegate.
        /// </summary>
        public void GetMailVerify(BindPhone.OnVerifyCodeSent cb)
        {
            m_NewPhoneSMSSent = cb;
            GetMail();
        }
        /// <summary>
        /// The entered code becomes the task parameter of _VerifyToken on the Login pool, and cb
        /// receives the outcome from that task.
        /// </summary>
        public void VerifyToken(string sms, BindPhone.OnVerifyResult cb)
        {
            m_VerifyResult = cb;
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.Login, _VerifyToken, null, "BindPhone.VerifyToken", sms);
        }
        /*
         * start bind process
         */
        public void Bind(BindPhone.OnBindPhone cb)
        {
            // Submits the change-phone request again with the current token and session id;
            // ChPhoneCallBack reports the outcome to cb.
            m_BindPhone = cb;
            BindPhoneProccess();
        }
        private System.Object _VerifyToken(System.Object param)
        {
            string code = (string)param;

            // call interface
            DordatorVideo.RequestVerifyTokenEx rvte = new DordatorVideo.RequestVerifyTokenEx(code, m_VerifyToken, string.Empty, m_CryptVersion, m_NoCryptToken);
            // The request carries the token and crypt values prepared by the last _GetSMS or
            // _GetMail setup, or the starting no-crypt token if neither ran.
            int result = rvte.Request();
            DordatorVideo.VerifyToken verifytoken = rvte.GetData();

            // Fails when the result is 11 or 25 or the body lacks code A00000. A nonzero result
            // other than those two still counts as success if the body has A00000.
            if (result == 11 ||
                result == 25 ||
                verifytoken == null || verifytoken.code != "A00000")
            { 
                string hint = string.Empty;
                if (result == 11 ||
                    result == 25)
                {
                    // Results 11 and 25 get one fixed hint literal; any other failure uses the
                    // server msg, falling back to m_UnknownErrorHint.
                    hint = "网络异常，请检查";
                }
                else
                {
                    hint = (verifytoken == null || String.IsNullOrEmpty(verifytoken.msg)) ? m_UnknownErrorHint : verifytoken.msg;
                }
                DordatorLog.LogInfo(m_LogTag, "error RequestVerifyTokenEx failed " + ((verifytoken == null) ? "unknown" : verifytoken.code));
                if (m_VerifyResult != null)
                {
                    // The last argument is true only when the hint equals the literal set for
                    // results 11 and 25, so a server msg with that same text also sets it.
                    m_VerifyResult(false, hint, hint == "网络异常，请检查"? true : false);
                }
                return null;        // EXIT
            }

            if (m_VerifyResult != null)
            {
                m_VerifyResult(true, string.Empty, false);
            }
            return null;
        }

        /*
         * check browser and http interface env 
         */
        private void EnvCheckCB(int result, DordatorVideo.RequestEnvCheckEx rece, System.Object para)
        {
            // A nonzero result gets one more attempt through the recheck request, and EnvReCheckCB
            // does not retry again.
            if (result != 0)
            {
                DordatorLog.LogInfo(m_LogTag, "error envcheck failed " + result);
                // check again
                DordatorVideo.RequestEnvReCheckEx rerce = new DordatorVideo.RequestEnvReCheckEx();
                rerce.Request(EnvReCheckCB, null);
            }
            else
            {
                // CheckVerify still reports FAIL when this successful response has null data,
                // using the response msg.
                CheckVerify(rece.GetData().data, rece.GetData().msg, m_phoneNumber);
            }
        }
        // recheck cb
        private void EnvReCheckCB(int result, DordatorVideo.RequestEnvReCheckEx rece, System.Object para)
        {
            if (result != 0)
            {
                DordatorLog.LogInfo(m_LogTag, "error envrecheck failed " + result);
                // all failed
                string hint = m_EnvFailedHint;
                DordatorVideo.EnvReCheck erc = rece.GetData();
                if (erc != null && !string.IsNullOrEmpty(erc.msg))
                {
                    hint = erc.msg;
                }
                VerifyInfo vi = new VerifyInfo();
                vi.msg = hint;
                m_EnvComplete(VerifyType.FAIL, vi, false);
            }
            else
            {
                CheckVerify(rece.GetData().data, rece.GetData().msg, m_phoneNumber);
            }
        }
        private void CheckVerify(DordatorVideo.EnvCheckData ec, string msg, string phone)
        {
            // No check data means FAIL, and m_checkData keeps its previous value.
            if (ec == null)
            {
                // get failed
                VerifyInfo vi = new VerifyInfo();
                vi.msg = msg;
                m_EnvComplete(VerifyType.FAIL, vi, false);
                return;
            }
            // Kept for GetNewPhoneSMS, which takes its token again before each SMS attempt.
            m_checkData = ec;
            m_VerifyToken = ec.token;
            // auth_type 0 needs no verification, and 5 reports the address in vi.e for email. Any
            // other value, e.g. 3, reports FAIL with m_UnSupportVerifyHint followed by (3).
            if (ec.auth_type == 0)
            {
                // no verify
                if (m_EnvComplete != null)
                {
                    m_EnvComplete(VerifyType.NONE, new VerifyInfo(), false);
                }
            }
            else if (ec.auth_type == 5)
            {
                DordatorLog.LogInfo(m_LogTag, "RequestBindPhone you need to verify email...");
                if (m_EnvComplete != null)
                {
                    VerifyInfo vi = new VerifyInfo();
                    vi.e = ec.e;
                    m_EnvComplete(VerifyType.EMAIL, vi, false);
                }
            }
            else
            {
                VerifyInfo vi = new VerifyInfo();
                vi.msg = string.Format("{0}({1})", m_UnSupportVerifyHint, ec.auth_type);
                m_EnvComplete(VerifyType.FAIL, vi, false);
            }
        }

        private void GetBindPhoneSMS()
        {
            var action = new Action<System.Object>(
                (obj) =>
                {
                    // The session id is empty on this first attempt because GetNewPhoneSMS cleared
                    // it.
                    DordatorVideo.RequestChPhoneEx rss = new DordatorVideo.RequestChPhoneEx(m_VerifyToken, m_phoneNumber, m_areaCode, m_SessionID);
                    rss.Request(ChPhoneCallBackForSMS, null);
                }
            );
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, action, null, false);
        }
        private void ChPhoneCallBackForSMS(int result, DordatorVideo.RequestChPhoneEx rss, System.Object userData)
        {
            // sms callback
            if (result != 0)
            {
                // A nonzero result is the route to SMS: only a reply carrying auth_type 1 starts
                // the SMS flow, and any other nonzero reply goes to cb as a failure.
                bool bsmssend = false;

                // check result
                DordatorLog.LogInfo(m_LogTag, "error RequestChPhoneEx failed " + result);
                DordatorVideo.ChPhone rssd = null;
                if (rss != null)
                {
                    rssd = rss.GetData();
                }
                // got verify info when bind phone 
                if (rssd != null && rssd.data != null && rssd.data.data != null &&
                    rssd.data.data.auth_type == 1)
                {
                    // set something
                    m_VerifyToken = rssd.data.data.token;
                    // This session id and the token set just above are sent by Bind's later
                    // change-phone request; the token is also what _GetSMS and VerifyToken send.
                    m_SessionID   = rssd.data.session_id;
                    GetSMS();
                    // Marks that _GetSMS now owns the report, so cb is not called here.
                    bsmssend = true;
                }

                if (!bsmssend && m_NewPhoneSMSSent != null)
                {
                    string hint = string.Empty;
                    if (result == 11 ||
                        result == 25)
                    {
                        hint = "网络异常，请检查";
                    }
                    else
                    {
                        hint = (rssd == null || String.IsNullOrEmpty(rssd.msg)) ? m_UnknownErrorHint : rssd.msg;
                    }
                    m_NewPhoneSMSSent(false, hint, hint == "网络异常，请检查"? true : false);
                }
            }
            else
            {
                // Result 0 means the change went through with no verification, yet cb receives
                // false with m_BindedHint.
                m_NewPhoneSMSSent(false, m_BindedHint, false);
            }
        }
        // just bind for we may do not verify now
        private void BindPhoneProccess()
        {
            var action = new Action<System.Object>(
                (obj) =>
                {
                    // Uses the token and session id the SMS step left, or the CheckVerify token
                    // and an empty session if no SMS step ran.
                    DordatorVideo.RequestChPhoneEx rss = new DordatorVideo.RequestChPhoneEx(m_VerifyToken, m_phoneNumber, m_areaCode, m_SessionID);
                    rss.Request(ChPhoneCallBack, null);
                }
            );
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, action, null, false);
        }
        // do not need sms auth, final action
        private void ChPhoneCallBack(int result, DordatorVideo.RequestChPhoneEx rss, System.Object userData)
        {
            // final callback
            if (result != 0)
            {
                // check result
                DordatorLog.LogInfo(m_LogTag, "error RequestChPhoneEx failed " + result);
                DordatorVideo.ChPhone rssd = null;
                if (rss != null)
                {
                    rssd = rss.GetData();
                }
                // Same hint rule as in _VerifyToken: results 11 and 25 get the fixed literal,
                // others the server msg or m_UnknownErrorHint.
                string hint = string.Empty;
                if (result == 11 ||
                    result == 25)
                {
                    hint = "网络异常，请检查";
                }
                else
                {
                    hint = (rssd == null || String.IsNullOrEmpty(rssd.msg)) ? m_UnknownErrorHint : rssd.msg;
                }
                if (m_BindPhone != null)
                {
                    m_BindPhone(false, hint, hint == "网络异常，请检查"? true : false);
                }
            }
            else
            {
                if (m_BindPhone != null)
                {
                    // Here result 0 is success, while ChPhoneCallBackForSMS reports the same
                    // result as a failure.
                    m_BindPhone(true, string.Empty, false);
                }
            }
        }
        private void GetSMS()
        {
            // The task takes no parameter and reads phone, area code and token from the fields
            // instead.
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.Login, _GetSMS, null, "BindPhone.GetSMS", null);
        }
        // get sms
        private System.Object _GetSMS(System.Object param)
        {
            // Logs the phone number being verified.
            DordatorLog.LogInfo(m_LogTag, "RequestBindPhone phone=" + m_phoneNumber);

            // init Dynamic key
            string errHint = string.Empty;
            // An exception from the key request or the WhiteBox calls becomes errHint through its
            // message and ends the task like other setup failures.
            try
            {
                // init Dynamic key
                string dynamicKey = m_DefaultPubKey;
                // The built-in key is kept unless this request returns 0 with a non-empty key.
                DordatorVideo.RequestDynamicqVeriKey rdqk = new DordatorVideo.RequestDynamicqVeriKey();
                int re = rdqk.Request();
                if (re == 0)
                {
                    DordatorVideo.DynamicqVeriKey dqvk = rdqk.Response();
                    if (dqvk != null && dqvk.data != null && !String.IsNullOrEmpty(dqvk.data.key))
                    {
                        dynamicKey = dqvk.data.key;
                    }
                }
                // generateSecure
                string genSecure = VerifyEncAndDec.generateSecure(dynamicKey);
                // initialize the evn
                DordatorVideo.RequestVerifyInitSBox rvis = new DordatorVideo.RequestVerifyInitSBox(genSecure, "web", "false");
                // The value generateSecure derives from the chosen key is sent with the fixed
                // arguments; the reply's sign, sid and sr then initialise the WhiteBox.
                re = rvis.Request();
                DordatorVideo.VerifyInitSBox vibd = rvis.GetData();
                if (re == 0 && vibd != null &&
                    vibd.data != null)
                {
                    // Only a 0 result with data gets here; every other case sets errHint and skips
                    // init.
                    VerifyEncAndDec.init(vibd.data.sign, vibd.data.sid, vibd.data.sr);
                }
                else if (re == 11 ||
                         re == 25)
                {
                    errHint = "网络异常，请检查";
                }
                else
                { 
                    errHint = (vibd == null || String.IsNullOrEmpty(vibd.msg)) ? m_UnknownErrorHint : vibd.msg;
                }
                // These two lines run even after the init failed above. From here on, verify
                // requests send an empty no-crypt token and the version read from the WhiteBox.
                m_NoCryptToken = string.Empty;
                m_CryptVersion = VerifyEncAndDec.getCryptVersion();
            } 
            catch (Exception exp)
            {
                errHint = exp.Message;
            }
            // A setup failure reports through m_NewPhoneSMSSent and stops before the verify page.
            if (errHint != string.Empty)
            {
                DordatorLog.LogInfo(m_LogTag, "error init verify failed " + errHint);
                if (m_NewPhoneSMSSent != null)
                {
                    m_NewPhoneSMSSent(false, errHint, errHint == "网络异常，请检查"? true : false);
                }
                return null;
            }
            // get verify page
            DordatorVideo.RequestVerifyInitPageEx rvie = new DordatorVideo.RequestVerifyInitPageEx(m_VerifyToken, string.Empty, m_CryptVersion, m_NoCryptToken);
            // The verify page has to succeed before the SMS is sent. Both steps pass the token and
            // crypt values set above and fail on result 11 or 25 or a code other than A00000.
            int result = rvie.Request();
            DordatorVideo.VerifyInitPage data = rvie.GetData();
            if (result == 11 ||
                result == 25 || 
                data == null || data.code != "A00000")
            { 
                if (result == 11 ||
                    result == 25)
                {
                    errHint = "网络异常，请检查";
                }
                else
                {
                    errHint = (data == null || String.IsNullOrEmpty(data.msg)) ? m_UnknownErrorHint : data.msg;
                }
                DordatorLog.LogInfo(m_LogTag, "error RequestVerifyInitPageEx failed " + ((data == null) ? "unknown" : data.code));
                if (m_NewPhoneSMSSent != null)
                {
                    m_NewPhoneSMSSent(false, errHint, errHint == "网络异常，请检查"? true : false);
                }
                return null;        // EXIT
            }

            // send sms
            DordatorVideo.RequestVerifySendSmsEx rvsms = new DordatorVideo.RequestVerifySendSmsEx(m_phoneNumber, m_areaCode, m_VerifyToken, string.Empty, m_CryptVersion, m_NoCryptToken);
            // The SMS goes to m_phoneNumber with m_areaCode, the values given to SetBindPhonePara.
            result = rvsms.Request();
            DordatorVideo.VerifySendSms smsd = rvsms.GetData();
            if (result == 11 ||
                result == 25 ||
                smsd == null || smsd.code != "A00000")
            { 
                if (result == 11 ||
                    result == 25)
                {
                    errHint = "网络异常，请检查";
                }
                else
                {
                    errHint = (smsd == null || String.IsNullOrEmpty(smsd.msg)) ? m_UnknownErrorHint : smsd.msg;
                }
                DordatorLog.LogInfo(m_LogTag, "error RequestVerifySendSmsEx failed " + ((smsd == null) ? "unknown" : smsd.code));
                if (m_NewPhoneSMSSent != null)
                {
                    m_NewPhoneSMSSent(false, errHint, errHint == "网络异常，请检查"? true : false);
                }
                return null;        // EXIT
            }

            // Success is reported only after setup, verify page and SMS send have all passed.
            if (m_NewPhoneSMSSent != null)
            {
                m_NewPhoneSMSSent(true, string.Empty, false);
            }
            return null;
        }
        // get mail
        private void GetMail()
        {
            // _GetMail repeats the setup of _GetSMS and differs only in the final request.
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.Login, _GetMail, null, "BindPhone.GetMail", null);
        }
        private System.Object _GetMail(System.Object param)
        {
            // init Dynamic key
            string errHint = string.Empty;
            // Same setup as _GetSMS: key fetch with the built-in fallback, WhiteBox init, then the
            // crypt fields are reset.
            try
            {
                // init Dynamic key
                string dynamicKey = m_DefaultPubKey;
                DordatorVideo.RequestDynamicqVeriKey rdqk = new DordatorVideo.RequestDynamicqVeriKey();
                int re = rdqk.Request();
                if (re == 0)
                {
                    DordatorVideo.DynamicqVeriKey dqvk = rdqk.Response();
                    if (dqvk != null && dqvk.data != null && !String.IsNullOrEmpty(dqvk.data.key))
                    {
                        dynamicKey = dqvk.data.key;
                    }
                }
                // generateSecure
                string genSecure = VerifyEncAndDec.generateSecure(dynamicKey);
                // initialize the evn
                DordatorVideo.RequestVerifyInitSBox rvis = new DordatorVideo.RequestVerifyInitSBox(genSecure, "web", "false");
                // Any result other than 0 with data sets errHint, and 11 or 25 get the fixed
                // literal.
                re = rvis.Request();
                DordatorVideo.VerifyInitSBox vibd = rvis.GetData();
                if (re == 0 && vibd != null &&
                    vibd.data != null)
                {
                    VerifyEncAndDec.init(vibd.data.sign, vibd.data.sid, vibd.data.sr);
                }
                else if (re == 11 ||
                         re == 25)
                {
                    errHint = "网络异常，请检查";
                }
                else
                {
                    errHint = (vibd == null || String.IsNullOrEmpty(vibd.msg)) ? m_UnknownErrorHint : vibd.msg;
                }
                // As in _GetSMS, these run even after a failed init.
                m_NoCryptToken = string.Empty;
                m_CryptVersion = VerifyEncAndDec.getCryptVersion();
            }
            catch (Exception exp)
            {
                errHint = exp.Message;
            }
            // A setup failure reports through the shared delegate and stops before the verify
            // page.
            if (errHint != string.Empty)
            {
                DordatorLog.LogInfo(m_LogTag, "error init verify failed " + errHint);
                if (m_NewPhoneSMSSent != null)
                {
                    m_NewPhoneSMSSent(false, errHint, errHint == "网络异常，请检查"? true : false);
                }
                return null;
            }
            // get verify page
            DordatorVideo.RequestVerifyInitPageEx rvie = new DordatorVideo.RequestVerifyInitPageEx(m_VerifyToken, string.Empty, m_CryptVersion, m_NoCryptToken);
            int result = rvie.Request();
            DordatorVideo.VerifyInitPage data = rvie.GetData();
            if (result == 11 ||
                result == 25 || 
                data == null || data.code != "A00000")
            { 
                if (result == 11 ||
                    result == 25)
                {
                    errHint = "网络异常，请检查";
                }
                else
                {
                    errHint = (data == null || String.IsNullOrEmpty(data.msg)) ? m_UnknownErrorHint : data.msg;
                }
                DordatorLog.LogInfo(m_LogTag, "error RequestVerifyInitPageEx failed " + ((data == null) ? "unknown" : data.code));
                if (m_NewPhoneSMSSent != null)
                {
                    m_NewPhoneSMSSent(false, errHint, errHint == "网络异常，请检查"? true : false);
                }
                return null;        // EXIT
            }

            // send email
            DordatorVideo.RequestVerifySendMailEx rvsms = new DordatorVideo.RequestVerifySendMailEx(m_VerifyToken, string.Empty, m_CryptVersion, m_NoCryptToken);
            // The mail request sends only the token and crypt values, no address, and needs code
            // A00000 in its body to succeed.
            result = rvsms.Request();
            DordatorVideo.VerifySendMail mail = rvsms.GetData();
            if (result == 11 ||
                result == 25 || 
                mail == null || mail.code != "A00000")
            {
                if (result == 11 ||
                    result == 25)
                {
                    errHint = "网络异常，请检查";
                }
                else
                {
                    errHint = (mail == null || String.IsNullOrEmpty(mail.msg)) ? m_UnknownErrorHint : mail.msg;
                }
                DordatorLog.LogInfo(m_LogTag, "error RequestVerifySendMailEx failed " + ((mail == null) ? "unknown" : mail.code));
                if (m_NewPhoneSMSSent != null)
                {
                    m_NewPhoneSMSSent(false, errHint, errHint == "网络异常，请检查"? true : false);
                }
                return null;        // EXIT
            }

            // Reports success through the delegate also used for SMS, with no way for the caller
            // to tell the two apart.
            if (m_NewPhoneSMSSent != null)
            {
                m_NewPhoneSMSSent(true, string.Empty, false);
            }
            return null;
        }
    }
}
