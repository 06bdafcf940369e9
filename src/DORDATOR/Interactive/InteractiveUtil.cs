/*
 * Builds the shared query pairs and the time-based signature sent with interactive requests. A
 * static constructor loads the signing values s1 and s2 and fills one process-wide dictionary of
 * pairs (qyid, app_v, app_k, platform_id, lang, dev_os, dev_ua, psp_uid, src). psp_uid is
 * overwritten from the login service each time the pairs are read or serialized, so it follows the
 * current login. EncryptionInteractive writes the pairs out as a query string, and
 * HeaderInteractive produces the T timestamp and sign fields.
 */
using DORDATOR.Interactive;

using ValleTra;
using static ValleTra.DordatorVideo;

using UnityEngine;

using System.IO;
using System.Text;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using System.Collections.Generic;

namespace DORDATOR.Interactive
{
    public class InteractiveUtil
    {
        // 秘钥 ---
        public static long s1;
        /// <summary>
        /// s1 and s2 are set once by the static constructor and feed every sign made by GetMd5Str1.
        /// </summary>
        public static string s2;
        public static string language = "zh_CN";

        /// <summary>
        /// Appends every pair as key=value joined by '&amp;', in the dictionary's enumeration
        /// order, with no '&amp;' before the first pair. If postBuilder already holds text, no
        /// separator is added between that text and the first pair. Values are appended as they
        /// are, without URL encoding.
        /// </summary>
        public static void EncryptionInteractive(ref StringBuilder postBuilder)
        {
            RefreshUid();
            bool IsStart = false;
            foreach (KeyValuePair<string, string> item in InteractivePairs)
            {
                if (IsStart)
                {
                    postBuilder.AppendFormat("&{0}={1}", item.Key, item.Value);
                }
                else
                {
                    IsStart = true;
                    postBuilder.AppendFormat("{0}={1}", item.Key, item.Value);
                }
            }
        }

        /// <summary>
        /// A single instance shared by all callers. GetInteractivePairs returns this same
        /// dictionary, so changes made through it affect later query strings and signs.
        /// </summary>
        static Dictionary<string, string> InteractivePairs;
        public static Dictionary<string, string> GetInteractivePairs { get { RefreshUid(); return InteractivePairs; } }

        private static void RefreshUid()
        {
            InteractivePairs["psp_uid"] = VRServiceManager.GetLoginService().GetPassportUser().GetUserUid();
        }

        /// <summary>
        /// Returns a new dictionary each call: T is Unix time in seconds as text, sign is its hash,
        /// then keyValues is copied in. A keyValues entry named T or sign makes Add throw
        /// ArgumentException.
        /// </summary>
        public static Dictionary<string, string> HeaderInteractive(Dictionary<string, string> keyValues = null)
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();
            long timeSpan = DateUtil.TimeSecondsFrom1970();
            postData.Add("T", timeSpan.ToString());
            postData.Add("sign", GetMd5Str1(timeSpan));
            if (keyValues != null)
            {
                foreach (KeyValuePair<string, string> item in keyValues)
                {
                    postData.Add(item.Key, item.Value);
                }
            }
            return postData;
        }

        private static string GetMd5Str1(long timeSpan)
        {
            // The sign text is timeSpan*s1 followed by s2, app_k and app_v. For timeSpan 1000 and
            // s1 7, the text starts with 7000.
            long s = timeSpan * s1;
            string temp = string.Format("{0}{1}{2}{3}", s, s2, InteractivePairs["app_k"], InteractivePairs["app_v"]);
            StringBuilder sb = new StringBuilder();
            MD5 md5 = MD5.Create();
            byte[] t = md5.ComputeHash(Encoding.UTF8.GetBytes(temp));
            for (int i = 0; i < t.Length; i++)
            {
                sb.Append(t[i].ToString("X2"));
            }
            // The 16-byte hash becomes 32 hex characters: uppercase through X2, then lowered.
            return sb.ToString().ToLower();
        }

        /// <summary>
        /// Runs once, on first use of the class, and reads the login service at that point. psp_uid
        /// is read again each time the pairs are used.
        /// </summary>
        static InteractiveUtil()
        {
            // The static constructor runs before any static member is first used, so s1 and s2 are
            // always set before a sign is made.
            s1 = ValleTra.DordatorVideo.GetIvgVideoSigned_s1();
            s2 = ValleTra.DordatorVideo.GetIvgVideoSigned_s2();

            var pairs = new Dictionary<string, string>();
            pairs.Add("qyid", VRServiceManager.GetSystemInfoService().Qyid);
            pairs.Add("app_v", VRServiceManager.GetSystemInfoService().LiteAppVersionName);
            pairs.Add("app_k", "iqiyi_vr");
            pairs.Add("platform_id", "1088");
            pairs.Add("lang", "zh_CN");
            pairs.Add("dev_os", string.Empty);
            pairs.Add("dev_ua", PlatformManager.GetLongYuan_p1());
            pairs.Add("psp_uid", VRServiceManager.GetLoginService().GetPassportUser().GetUserUid());
            pairs.Add("src", "vr");
            InteractivePairs = pairs;
        }
    }
}
