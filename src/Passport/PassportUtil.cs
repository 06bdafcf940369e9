/*
 * Static helpers for the passport layer: Android Java calls for device signing and data
 * encryption, local RSA and AES routines, session reset and set, and VIP checks on the logged-in
 * user. The VIP checks and the player SDK login all read the passport user from the login service.
 * UniPlayerSDKLogin turns the user's memberships into a space-separated list of type/status pairs
 * and passes it to the player library with the uid and cookie. Both SDK login and logout then push
 * the current API key and auth cookie to the player, using empty strings in place of nulls.
 */
using System;
using System.Text;
using UnityEngine;
using System.Security.Cryptography;
using ValleTra;

namespace Passport
{


    public class PassportUtil
    {
        /// <summary>
        /// Calls the static Java method getQdsc with the current Unity activity and the input
        /// string, and returns its string result; this needs the Android runtime with the Unity
        /// player activity loaded.
        /// </summary>
        public static string GetQdsc(string str)
        {
            string ret = string.Empty;
            AndroidJavaClass qdsc = new AndroidJavaClass("com.dordator.Protect");
            if (qdsc != null)
            {
                AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
                ret = qdsc.CallStatic<string>("getQdsc", activity, str);
            }
            return ret;
        }

        private static String RSAEncrypt(string value)
        {
            // Uses the passport RSA public key supplied by DordatorVideo.
            return RSAEncrypt(DordatorVideo.GetPassportRsaPublicKey(), value);
        }

        /// <summary>
        /// key_xml is an RSA key in .NET XML form. Encrypt with false selects PKCS#1 v1.5 padding,
        /// so the UTF-8 input may be at most the key length minus 11 bytes (117 bytes for a
        /// 1024-bit key), or Encrypt throws.
        /// </summary>
        public static string RSAEncrypt(string key_xml, string value)
        {
            //创建RSA实例
            RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
            //导入XML类型的公钥字符串
            RSA.FromXmlString(key_xml);
            byte[] buffer = Encoding.UTF8.GetBytes(value);
            //加密
            byte[] buffer_E = RSA.Encrypt(buffer, false);
            //使用base64对buffer_E进行编码
            return Convert.ToBase64String(buffer_E);

        }

        /// <summary>
        /// Signs the UTF-8 bytes of content with SHA-1 and returns the signature as Base64; the XML
        /// key must include the private parameters, or signing fails.
        /// </summary>
        public static string RSASign(string pri_key_xml, string content)
        {
            RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
            RSA.FromXmlString(pri_key_xml);
            SHA1 sh = new SHA1CryptoServiceProvider();
            //这里的原文需要先转成字节数组
            byte[] buffer = Encoding.UTF8.GetBytes(content);
            //SignData方法签名，结果转换为base64格式的字符串
            byte[] signvalue = RSA.SignData(buffer, sh);
            string out_signvalue = Convert.ToBase64String(signvalue);
            return out_signvalue;
        }

        /// <summary>
        /// aes加密
        /// </summary>
        /// <param name="key">密钥</param>
        /// <param name="content">明文</param>
        /// <returns>十六进制密文</returns>
        public static string Aes2HexStr(string key, string content)
        {
            byte[] targetByte = Encoding.UTF8.GetBytes(content);
            // The key is the UTF-8 bytes of the key string, so it must come to 16, 24 or 32 bytes.
            // ECB mode takes no IV, and PKCS7 pads to the 16-byte block, so 5 bytes of content
            // give 16 cipher bytes.
            RijndaelManaged aes = new RijndaelManaged()
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };
            ICryptoTransform transform = aes.CreateEncryptor();
            byte[] result = transform.TransformFinalBlock(targetByte, 0, targetByte.Length);
            // BitConverter gives uppercase pairs such as "0A-FF"; removing the dashes leaves
            // "0AFF", two hex characters per byte.
            return BitConverter.ToString(result).Replace("-", string.Empty);
        }

        //加密
        public static string EncryptData(string data)
        {
            string ret = string.Empty;
            AndroidJavaClass loginService = new AndroidJavaClass("com.dordator.vr.service.login.LoginService");
            if (loginService != null)
            {
                // The encryption itself runs in the Java LoginService, not in this class.
                ret = loginService.CallStatic<string>("encryptData", data);
            }
            return ret;
        }


        public static string TextKeyModifier(string post)
        {
            return post;
        }

        public static StringBuilder TextKeyModifier(StringBuilder postBuilder)
        {
            return postBuilder;
        }

        public static string NewSession()
        {
            // The QC005 value is reset before it is read, so the returned session is the value
            // after the reset.
            DordatorNet.NetUtils.PassportResetQC005();
            return DordatorNet.NetUtils.PassportGetQC005();
        }

        public static void SetSession(string session)
        {
            DordatorNet.NetUtils.PassportSetQC005(session);
        }

        public static Boolean IsVipUser()
        {
            return VRServiceManager.GetLoginService().GetPassportUser().IsVRVip();
        }

        public static Boolean IsSportVipUser()
        {
            // True if the user holds either sport tier.
            return VRServiceManager.GetLoginService().GetPassportUser().IsSportNormalVip() ||
                VRServiceManager.GetLoginService().GetPassportUser().IsSportSuperVip();
        }

        public static EnumVipStatus VipStatus()
        {
            return VRServiceManager.GetLoginService().GetPassportUser().GetVRVipStatus();
        }

        public static Boolean IsVipUserAndVipValid()
        {
            // Needs both VR VIP membership and a Valid status; a VR VIP user with any other status
            // gives false.
            return IsVipUser() && VipStatus() == EnumVipStatus.Valid;
        }

        /// <summary>
        /// 登录播放器sdk
        /// </summary>
        public static void UniPlayerSDKLogin()
        {
            if (VRServiceManager.GetLoginService().IsLogin())
            {
                PassportUser user = VRServiceManager.GetLoginService().GetPassportUser();
                // 登录播放器SDK
                string uid = user.GetUserUid();
                string authCookie = user.GetAuthCookie();
                // vipsCount counts the appended pairs, so a space goes in only between pairs. A VR
                // VIP who is also a sport super VIP gives "vrType vrStatus superType superStatus"
                // with a count of 2.
                int vipsCount = 0;
                StringBuilder vipsString = new StringBuilder();
                if (user.IsVRVip())
                {
                    vipsString.AppendFormat("{0} {1}", (int)EnumVipType.VRVip, (int)user.GetVRVipStatus());
                    vipsCount += 1;
                }
                if (user.IsSportNormalVip())
                {
                    if (vipsCount > 0)
                    {
                        vipsString.Append(" ");
                    }
                    vipsString.AppendFormat("{0} {1}", (int)EnumVipType.SportNormalVip, (int)user.GetSportNormalVipStatus());
                    vipsCount += 1;
                }
                if (user.IsSportSuperVip())
                {
                    if (vipsCount > 0)
                    {
                        vipsString.Append(" ");
                    }
                    vipsString.AppendFormat("{0} {1}", (int)EnumVipType.SportSuperVip, (int)user.GetSportSuperVipStatus());
                    vipsCount += 1;
                }
                if (user.IsBaseVip())
                {
                    if (vipsCount > 0)
                    {
                        vipsString.Append(" ");
                    }
                    // The base VIP pair takes its type from the user, not from a fixed EnumVipType
                    // value.
                    vipsString.AppendFormat("{0} {1}", (int)user.GetBaseVipType(), (int)user.GetBaseVipStatus());
                    vipsCount += 1;
                }
                string vipsStr = vipsString.ToString();

                LibDordatorPlayer.PlayerLogin(0, uid, authCookie, vipsCount, vipsStr);
            }

            // This runs whether or not the user is logged in, so the player always gets the
            // current key and cookie.
            string apiKey = VrApi.GetVrApi().ApiKey ?? string.Empty;
            string playerAuthCookie = VRServiceManager.GetLoginService().GetAuthCookie() ?? string.Empty;
            LibDordatorPlayer.PlayerUpdateApiKeyAndAuthCookie(0, apiKey, playerAuthCookie);
        }

        public static void UniPlayerSDKLogout()
        {
            // After logout the key and cookie are sent again, so the player holds the values the
            // login service has now.
            LibDordatorPlayer.PlayerLogout(0);
            string apiKey = VrApi.GetVrApi().ApiKey ?? string.Empty;
            string playerAuthCookie = VRServiceManager.GetLoginService().GetAuthCookie() ?? string.Empty;
            LibDordatorPlayer.PlayerUpdateApiKeyAndAuthCookie(0, apiKey, playerAuthCookie);
        }
    }

}
