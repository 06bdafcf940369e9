// Stand-in for the engine's native web transport behind UnityWebRequest and WWW: real HTTP on a worker, local files from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>What one request got back; filled on a worker thread, read once <see cref="done"/> is set.</summary>
    internal sealed class WebResult
    {
        /// <summary>
        /// Runs each request as a thread-pool task that fills a WebResult and sets done only after
        /// every other field is written, while callers poll done from the frame loop. This replaces
        /// the engine's native transport. Plain paths and file URLs are read from disk, and http(s)
        /// requests go to the server named by the environment variable. When that variable is unset
        /// they fail as a network error, and any exception inside the task is reported the same
        /// way.
        /// </summary>
        public long code;
        public byte[] data;
        public string error;
        public bool networkError;
        public string statusLine;
        public readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public volatile bool done;
    }

    /// <summary>
    /// Sends requests. http(s) URLs keep their path and query and go through HttpClient to the base that
    /// STANDIN_SERVER_URL names; without it set nothing is sent and the request fails as a network error.
    /// file:// URLs and plain paths read the disk.
    /// </summary>
    internal static class WebFetch
    {
        public const string ServerVariable = "STANDIN_SERVER_URL";
        static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true, UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan };

        /// <summary>The URL actually fetched: an http(s) URL moved onto STANDIN_SERVER_URL (null when that is not set).</summary>
        public static string Redirect(string url)
        {
            string target = Environment.GetEnvironmentVariable(ServerVariable);
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                return url;
            // Only the path and query of the requested URL are kept. For example, a request for
            // some host's /api?id=1 with the variable set to a base ending in "/" goes to that
            // base with its trailing slashes trimmed, then /api?id=1.
            return string.IsNullOrEmpty(target) ? null : target.TrimEnd('/') + uri.PathAndQuery;
        }

        static string LocalPath(string url)
        {
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                string p = Uri.UnescapeDataString(url.Substring(5));
                // file:///a, file:////a and file://a/b all name /a...; collapse the leading slashes to one.
                return "/" + p.TrimStart('/');
            }
            return url.Contains("://") ? null : url;
        }

        public static WebResult Start(string url, string method, byte[] body, Dictionary<string, string> headers, int timeoutSeconds, CancellationToken abort = default)
        {
            var result = new WebResult();
            Task.Run(async () =>
            {
                try
                {
                    string path = LocalPath(url ?? "");
                    if (path != null)
                        ReadFile(path, result);
                    else
                        await Fetch(url, method, body, headers, timeoutSeconds, abort, result);
                }
                catch (Exception e)
                {
                    result.networkError = true;
                    result.error = e.Message;
                }
                result.done = true;
            });
            return result;
        }

        static void ReadFile(string path, WebResult result)
        {
            if (!File.Exists(path))
            {
                result.networkError = true;
                result.error = "Cannot connect to destination host";
                return;
            }
            result.data = File.ReadAllBytes(path);
            result.code = 200;
            result.statusLine = "HTTP/1.1 200 OK";
        }

        static async Task Fetch(string url, string method, byte[] body, Dictionary<string, string> headers, int timeoutSeconds, CancellationToken abort, WebResult result)
        {
            string target = Redirect(url);
            if (target == null)
            {
                result.networkError = true;
                result.error = "Cannot resolve destination host";
                return;
            }
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(abort);
            if (timeoutSeconds > 0) cts.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
            using var req = new HttpRequestMessage(new HttpMethod(method ?? "GET"), target);
            if (body != null)
                req.Content = new ByteArrayContent(body);
            if (headers != null)
                foreach (var kv in headers)
                {
                    if (!req.Headers.TryAddWithoutValidation(kv.Key, kv.Value))
                    {
                        req.Content ??= new ByteArrayContent(Array.Empty<byte>());
                        req.Content.Headers.Remove(kv.Key);
                        req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                    }
                }
            HttpResponseMessage resp;
            try
            {
                resp = await s_Client.SendAsync(req, cts.Token);
            }
            catch (OperationCanceledException)
            {
                result.networkError = true;
                result.error = abort.IsCancellationRequested ? "Request aborted" : "Request timeout";
                return;
            }
            catch (HttpRequestException)
            {
                result.networkError = true;
                result.error = "Cannot connect to destination host";
                return;
            }
            using (resp)
            {
                result.code = (int)resp.StatusCode;
                result.statusLine = string.Format("HTTP/{0} {1} {2}", resp.Version, result.code, resp.ReasonPhrase);
                foreach (var h in resp.Headers) result.headers[h.Key] = string.Join(", ", h.Value);
                foreach (var h in resp.Content.Headers) result.headers[h.Key] = string.Join(", ", h.Value);
                result.data = await resp.Content.ReadAsByteArrayAsync(cts.Token);
                if (result.code >= 400)
                    result.error = string.Format("HTTP/{0} {1} {2}", resp.Version, result.code, resp.ReasonPhrase);
            }
        }
    }
}
