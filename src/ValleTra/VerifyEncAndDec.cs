/*
 * Forwards static calls through JNICallUtili to the Java class com.dordator.vr.whitebox.WhiteBox.
 * Initialize loads that class into m_WhiteBox, and every other method passes that handle, so it
 * has to run first. Each method calls the Java static method of the same purpose and returns the
 * value written back into a local that starts as false or an empty string.
 */
using UnityEngine;

namespace ValleTra
{
    public class VerifyEncAndDec
    {
        static AndroidJavaClass m_WhiteBox = null;
        public static void Initialize()
        {
            // The null check makes repeated Initialize calls keep the first class handle.
            if (null == m_WhiteBox)
            {
                m_WhiteBox = JNICallUtili.GetClass("com.dordator.vr.whitebox.WhiteBox");
            }
        }

        public static bool init(string sign, string sid, string sr)
        {
            bool boRe = false;
            JNICallUtili.CallStaticMethod<bool>(ref boRe, m_WhiteBox, "init", new object[] { sign, sid, sr });
            return boRe;
        }

        public static string generateSecure(string rsaPublicKey)
        {
            string ret = string.Empty;
            JNICallUtili.CallStaticMethod<string>(ref ret, m_WhiteBox, "generateSecure", new object[] { rsaPublicKey });
            return ret;
        }

        public static string crypt(bool isEncryptOrDecrypt, string srcData)
        {
            string ret = string.Empty;
            // True calls the Java encrypt method and false calls decrypt, each with srcData as the
            // only argument.
            if (isEncryptOrDecrypt)
            {
                JNICallUtili.CallStaticMethod<string>(ref ret, m_WhiteBox, "encrypt", new object[] { srcData });
            }
            else
            {
                JNICallUtili.CallStaticMethod<string>(ref ret, m_WhiteBox, "decrypt", new object[] { srcData });
            }
            return ret;
        }

        public static string getCryptVersion()
        {
            string ret = string.Empty;
            JNICallUtili.CallStaticMethod<string>(ref ret, m_WhiteBox, "getCryptVersion", new object[] { });
            return ret;
        }
    }
}
