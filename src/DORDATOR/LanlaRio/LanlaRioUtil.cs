using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using ValleTra;

namespace DORDATOR.LanlaRio
{
    /// <summary>
    /// The shared query pairs and the signature of the live show server's requests. The pairs are
    /// read once, on first use of the class.
    /// </summary>
    public class LanlaRioUtil
    {
        public static readonly Dictionary<string, string> LanlaRioPairs = new Dictionary<string, string>
        {
            { "qyid", VRServiceManager.GetSystemInfoService().Qyid },
            { "app_version", VRServiceManager.GetSystemInfoService().AppVersionName },
            { "ptid", PlatformManager.GetPTID() },
        };

        /// <summary>
        /// The sign of a request: the MD5, in lowercase hex, of its pairs sorted by key as
        /// "k=v&amp;k=v" followed by the live show key (none when the native library has none).
        /// </summary>
        public static string EncryptionLanlaRio(Dictionary<string, string> pairs)
        {
            List<string> keys = new List<string>(pairs.Keys);
            keys.Sort(string.CompareOrdinal);
            StringBuilder signText = new StringBuilder();
            foreach (string key in keys)
            {
                if (signText.Length > 0)
                {
                    signText.Append('&');
                }
                signText.AppendFormat("{0}={1}", key, pairs[key]);
            }
            signText.Append(DordatorVideo.GetLanlarioEncryptKey());
            StringBuilder sign = new StringBuilder();
            foreach (byte b in MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(signText.ToString())))
            {
                sign.Append(b.ToString("x2"));
            }
            return sign.ToString();
        }
    }
}
