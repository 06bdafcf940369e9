// Stand-in for the engine's legacy WWW and WWWForm: a yieldable request over the same transport as UnityWebRequest.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>
    /// The constructor starts the transfer through WebFetch, as POST whenever body data is given. A
    /// coroutine that yields this object waits until the worker sets done.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly WebResult m_Result;
        readonly CancellationTokenSource m_Abort = new CancellationTokenSource();
        Dictionary<string, string> m_Headers;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var h = headers != null ? new Dictionary<string, string>(headers) : new Dictionary<string, string>();
            if (postData != null && !h.ContainsKey("Content-Type"))
                h["Content-Type"] = "application/x-www-form-urlencoded";
            m_Result = WebFetch.Start(url, postData != null ? "POST" : "GET", postData, h, 0, m_Abort.Token);
        }

        public static string EscapeURL(string s) => EscapeURL(s, Encoding.UTF8);

        /// <summary>Form-style escaping as the engine does it: spaces become '+', the rest %xx (lower case).</summary>
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            if (s == "") return "";
            var sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                char c = (char)b;
                if (c == ' ') sb.Append('+');
                else if (b < 128 && (char.IsLetterOrDigit(c) || "-_.*".IndexOf(c) >= 0)) sb.Append(c);
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        public override bool keepWaiting => !m_Result.done;

        public string error
        {
            get
            {
                if (!m_Result.done) return null;
                if (m_Result.networkError) return m_Result.error;
                // The legacy class reports an HTTP failure as its status code and reason alone.
                return m_Result.code >= 400 ? m_Result.statusLine.Substring(m_Result.statusLine.IndexOf(' ') + 1) : null;
            }
        }

        public byte[] bytes => m_Result.done ? m_Result.data ?? Array.Empty<byte>() : Array.Empty<byte>();
        public string text => Encoding.UTF8.GetString(bytes);

        /// <summary>The response headers, with the status line under "STATUS" as the engine gives it.</summary>
        public Dictionary<string, string> responseHeaders
        {
            get
            {
                if (!m_Result.done) return new Dictionary<string, string>();
                if (m_Headers == null)
                {
                    m_Headers = new Dictionary<string, string>(m_Result.headers, StringComparer.OrdinalIgnoreCase);
                    if (m_Result.statusLine != null) m_Headers["STATUS"] = m_Result.statusLine;
                }
                return m_Headers;
            }
        }

        public void Dispose() => m_Abort.Cancel();
    }

    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Fields are only stored. Unlike the engine's WWWForm, this class has no data or headers
        /// to hand to WWW, so a form cannot be sent with it here.
        /// </summary>
        public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }
}
