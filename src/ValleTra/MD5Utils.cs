using System;
using System.Security.Cryptography;

namespace ValleTra
{
    public static class MD5Utils
    {
        /// <summary>
        /// MD5 of the bytes, as lower-case hex.
        /// </summary>
        public static string GetMD5(byte[] data)
        {
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }
}
