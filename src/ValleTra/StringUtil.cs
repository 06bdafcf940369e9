using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.UI;

namespace ValleTra
{
    /// <summary>
    /// String helpers: joining, validity checks, native strings, MD5, and cutting text to a width
    /// or a length.
    /// </summary>
    public static class StringUtil
    {
        // Gap shown between the end of a looping text and its next start.
        private const string LoopGap = "    ";

        /// <summary>
        /// Joins the values; a null value is written as "null".
        /// </summary>
        public static string JonitWithNull(params object[] values)
        {
            if (values == null)
            {
                return "null";
            }
            StringBuilder builder = new StringBuilder();
            foreach (object value in values)
            {
                builder.Append(value == null ? "null" : value.ToString());
            }
            return builder.ToString();
        }

        public static bool IsEmpty(string str)
        {
            return string.IsNullOrEmpty(str);
        }

        /// <summary>
        /// True when the string holds something other than white space.
        /// </summary>
        public static bool IsValid(this string str)
        {
            return !string.IsNullOrWhiteSpace(str);
        }

        public static bool IsNotValid(string str)
        {
            return !IsValid(str);
        }

        /// <summary>
        /// Copies a native UTF-8 string; a null pointer gives an empty string.
        /// </summary>
        public static string GetString(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
            {
                return string.Empty;
            }
            return Marshal.PtrToStringUTF8(ptr);
        }

        /// <summary>
        /// MD5 of the UTF-8 bytes, as upper-case hex.
        /// </summary>
        public static string GetMd5Str(string str)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? string.Empty));
                return BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }

        /// <summary>
        /// Width of the string in the text's font size: a wide (non-ASCII) character takes the
        /// full size, an ASCII one half of it.
        /// </summary>
        public static int CalculateLengthOfText(string str, Text text)
        {
            int width = 0;
            if (string.IsNullOrEmpty(str))
            {
                return width;
            }
            foreach (char c in str)
            {
                width += CharWidth(c, text);
            }
            return width;
        }

        /// <summary>
        /// The longest start of the string that fits in maxWidth.
        /// </summary>
        public static string StripLength(string str, int maxWidth, Text text)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            int width = 0;
            for (int i = 0; i < str.Length; i++)
            {
                width += CharWidth(str[i], text);
                if (width > maxWidth)
                {
                    return str.Substring(0, i);
                }
            }
            return str;
        }

        private static int CharWidth(char c, Text text)
        {
            int size = text.fontSize;
            return c < 128 ? size / 2 : size;
        }

        public static bool IsOutOfBound(string str, int maxLength)
        {
            return str != null && str.Length > maxLength;
        }

        /// <summary>
        /// Cuts the string to maxLength characters, with "..." after a cut when addEllipsis.
        /// </summary>
        public static string TrimString(string str, int maxLength, bool addEllipsis)
        {
            if (!IsOutOfBound(str, maxLength))
            {
                return str;
            }
            return str.Substring(0, maxLength) + (addEllipsis ? "..." : string.Empty);
        }

        /// <summary>
        /// maxLength characters of the string read as a loop (with a gap after its end), starting
        /// at offset.
        /// </summary>
        public static string GetLoopedSubString(string str, int offset, int maxLength)
        {
            string loop = str + LoopGap;
            int start = offset % loop.Length;
            StringBuilder builder = new StringBuilder(maxLength);
            for (int i = 0; i < maxLength; i++)
            {
                builder.Append(loop[(start + i) % loop.Length]);
            }
            return builder.ToString();
        }
    }
}
