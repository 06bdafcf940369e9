// Stand-in for the engine's UnityEngine.Networking web requests (UnityWebRequest, its handlers, UnityWebRequestTexture).
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace UnityEngine.Networking
{
    /// <summary>
    /// SendWebRequest hands the transfer to WebFetch. The first result property read after the
    /// worker finishes copies the bytes into the download handler. Nothing streams, so progress
    /// jumps straight from 0 to 1.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        readonly CancellationTokenSource m_Abort = new CancellationTokenSource();
        WebResult m_Result;
        bool m_Finished;

        readonly string m_Url, m_Method;

        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public UnityWebRequest(string url, string method)
        {
            m_Url = url;
            m_Method = method;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public void SetRequestHeader(string name, string value) => m_Headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            m_Result = WebFetch.Start(m_Url, m_Method, uploadHandler?.m_Data, m_Headers, timeout, m_Abort.Token);
            return new UnityWebRequestAsyncOperation(this);
        }

        [Obsolete("Use SendWebRequest.")]
        public UnityWebRequestAsyncOperation Send() => SendWebRequest();

        /// <summary>Moves a finished transfer's results in; true once the request is done.</summary>
        internal bool Poll()
        {
            if (m_Finished) return true;
            if (m_Result == null || !m_Result.done) return false;
            downloadHandler?.Receive(m_Result.data ?? Array.Empty<byte>());
            m_Finished = true;
            return true;
        }

        public bool isNetworkError => Poll() && m_Result.networkError;
        public bool isHttpError => Poll() && !m_Result.networkError && m_Result.code >= 400;
        public string error => Poll() ? m_Result.error : null;
        public long responseCode => Poll() ? m_Result.code : 0;
        public ulong downloadedBytes => Poll() ? (ulong)(m_Result.data?.Length ?? 0) : 0;
        public float downloadProgress => Poll() ? 1f : m_Result == null ? -1f : 0f;

        /// <summary>
        /// This only cancels a transfer still running. Unlike the engine, it does not dispose the
        /// upload or download handlers.
        /// </summary>
        public void Dispose() => m_Abort.Cancel();
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly UnityWebRequest m_Request;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            m_Request = request;
        }

        protected internal override void Poll()
        {
            if (m_Request.Poll()) Complete();
        }
    }

    public class UploadHandler
    {
        internal byte[] m_Data;
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            m_Data = data;
        }
    }

    public class DownloadHandler
    {
        byte[] m_Data;
        public byte[] data => m_Data;
        public string text => m_Data == null ? null : Encoding.UTF8.GetString(m_Data);
        internal virtual void Receive(byte[] bytes) => m_Data = bytes;
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D m_Texture;

        internal override void Receive(byte[] bytes)
        {
            base.Receive(bytes);
            var tex = new Texture2D(2, 2);
            m_Texture = bytes.Length > 0 && tex.LoadImage(bytes) ? tex : null;
        }

        public static Texture2D GetContent(UnityWebRequest www) => (www.Poll() ? www.downloadHandler as DownloadHandlerTexture : null)?.m_Texture;
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
    }
}
