using Newtonsoft.Json;
using ValleTra;
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.Networking;

namespace DORDATOR
{
    /// <summary>
    /// Serializes and encrypts phone-binding requests, and decrypts their responses when needed.
    /// </summary>
    public class BindPhoneUtil
    {
        /// <summary>
        /// JsonUtility serializes only public fields of a Serializable class, so every field sent
        /// must stay public.
        /// </summary>
        [Serializable]
        public class RequestPost
        {
            public string cellphoneNumber;  // 手机号
            public string t;        // 时间戳
            public string token;    // 手机token － 子请求登录
            public string clientVersion;  // 版本号
            public string platform;    // 设备平台
            public string cryptVersion; // 暂定2.1
            public string agentType;    // 平台ID
            public string areaCode;
            public string secondToken;  // 子操作token
            public string width;// 竖屏发送长， 横屏发送宽 设备分辨率
            public string height;   // 竖屏发送宽， 横屏发送长
            public string noCryptToken;
            public string riskLevel;
            public string dfp;
            public string captchaType;
            public string qd_sc;// getcode接口需要传验证码分配服务的标识
            public string extend;// 子操作码，0：默认登录；1：操作密保手机；2：中断；3：tv码；4：验证码登录；5：验证码验证；6：申诉；8:临时帐号绑定或升级；9：修改密码
            public string lang;
            public string uid;
            public string qc5;
            public string ptid;
            /// <summary>
            /// 设备ID
            /// </summary>
            public string deviceId;
        }
        /// <summary>
        /// Before request.
        /// </summary>
        /// <returns>The request.</returns>
        /// <param name="rp">Rp.</param>
        public static string BeforeRequest(object rp)
        {
            // If encryption throws, the exception is passed on to the caller and no plain JSON is
            // returned.
            string result = JsonUtility.ToJson(rp);

            try
            {
                result = VerifyEncAndDec.crypt(true, result);
            }
            catch (Exception)
            {
                throw;
            }

            return result;
        }

        /// <summary>
        /// A response that already parses as JSON is returned as is. Anything else is decrypted,
        /// and if decryption throws, the raw text is returned.
        /// </summary>
        public static string BeforeParse(string response)
        {

            try
            {
                if (!JsonUtil.IsValid(response))
                {
                    response = VerifyEncAndDec.crypt(false, response);
                }
                
            }catch(Exception)
            {
                
            }

            return response;
        }
    }
}
