// Stand-in for the servers the program calls: answers each path with a data file, on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Standin
{
    /// <summary>
    /// Answers GET and POST for a path /a/b/c with data/a/b/c when that file exists, else with
    /// data/a/b/c.json; 404 when neither (an id it holds no file for has no answer). A file
    /// data/a/b/c.k=v.json answers first when the query holds k=v (a later page of a list, say).
    /// "{{server}}" in a json answer becomes this server's address, so the URLs in the data point back here, "{{now}}" the current time in Unix seconds and "{{today}}" the date (yyyy-MM-dd).
    /// </summary>
    public class StandinServer : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        readonly string _dataDir;
        public string Url { get; }
        /// <summary>Each request received: its path and query, and its body.</summary>
        public readonly System.Collections.Concurrent.ConcurrentQueue<KeyValuePair<string, string>> Received = new System.Collections.Concurrent.ConcurrentQueue<KeyValuePair<string, string>>();
        readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> _answers = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();

        /// <summary>Answers the path with this json instead of its data file (e.g. a refusal, for a test); null goes back to the file.</summary>
        public void SetAnswer(string path, string json)
        {
            if (json == null) _answers.TryRemove(path, out _);
            else _answers[path] = json;
        }

        public StandinServer(int port = 0, string dataDir = null)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port;
            _dataDir = dataDir ?? Path.Combine(AppContext.BaseDirectory, "ServerData");
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            new Thread(Loop) { IsBackground = true, Name = "StandinServer" }.Start();
        }

        void Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = _listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(ctx));
            }
        }

        void Answer(HttpListenerContext ctx)
        {
            try
            {
                string posted;
                using (var body = new StreamReader(ctx.Request.InputStream)) posted = body.ReadToEnd();
                Received.Enqueue(new KeyValuePair<string, string>(ctx.Request.Url.PathAndQuery, posted));
                // A form posted in the body picks an answer by its fields as a query does.
                var fields = System.Web.HttpUtility.ParseQueryString(posted);
                fields.Add(ctx.Request.QueryString);
                string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
                string file = Find(path, fields);
                var resp = ctx.Response;
                if (_answers.TryGetValue(path, out string answer))
                {
                    byte[] data = Encoding.UTF8.GetBytes(answer);
                    resp.ContentType = "application/json; charset=utf-8";
                    resp.ContentLength64 = data.Length;
                    resp.OutputStream.Write(data, 0, data.Length);
                }
                else if (file == null)
                {
                    resp.StatusCode = 404;
                    resp.ContentLength64 = 0;
                }
                else
                {
                    byte[] data = File.ReadAllBytes(file);
                    if (file.EndsWith(".json"))
                    {
                        resp.ContentType = "application/json; charset=utf-8";
                        data = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(data).Replace("{{server}}", Url)
                            .Replace("{{now}}", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString())
                            .Replace("{{today}}", DateTime.Now.ToString("yyyy-MM-dd")));
                    }
                    resp.ContentLength64 = data.Length;
                    resp.OutputStream.Write(data, 0, data.Length);
                }
                resp.Close();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("StandinServer: " + e.Message);
            }
        }

        string Find(string path, System.Collections.Specialized.NameValueCollection query)
        {
            string rel = path.Trim('/', ' ');
            if (rel.Contains("..")) return null;
            foreach (string key in query.AllKeys)
            {
                string byQuery = Path.Combine(_dataDir, rel + "." + key + "=" + query[key] + ".json");
                if (key != null && !byQuery.Contains("..") && File.Exists(byQuery)) return byQuery;
            }
            string exact = Path.Combine(_dataDir, rel);
            if (rel.Length > 0 && File.Exists(exact)) return exact;
            string json = Path.Combine(_dataDir, rel + ".json");
            return rel.Length > 0 && File.Exists(json) ? json : null;
        }

        public void Dispose()
        {
            _listener.Close();
        }

        /// <summary>
        /// dotnet run --project stubs/Server [-- port]: the port comes from the argument, else from
        /// STANDIN_SERVER_URL, else 5055. Runs until stopped (Ctrl+C).
        /// </summary>
        public static void Main(string[] args)
        {
            int port = 5055;
            string env = Environment.GetEnvironmentVariable("STANDIN_SERVER_URL");
            if (args.Length > 0) port = int.Parse(args[0]);
            else if (!string.IsNullOrEmpty(env)) port = new Uri(env).Port;
            using (var server = new StandinServer(port))
            {
                Console.WriteLine("Server stand-in at " + server.Url);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
