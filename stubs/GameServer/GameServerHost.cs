// Stand-in for the game's server: the HTTP side. Listens on 127.0.0.1 only and routes
// /android/<name>.php to the game API (Api.cs), /cdn/<path> to files under the CDN folder and
// /logs/<path> to the kept error logs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
    public sealed partial class GameServerHost : IDisposable
    {
        private HttpListener listener;
        private readonly object sync = new object();
        private string cdnDir;
        private string stateFile;

        public string BaseUrl { get; private set; }
        public string ApiUrl => BaseUrl + "android/";
        public string CdnUrl => BaseUrl + "cdn/";
        public string LogUrl => BaseUrl + "logs/";

        /// <summary>Server time = this machine's clock + this offset (seconds).</summary>
        public long TimeOffsetSeconds { get; set; }
        public long ServerTime => DateTimeOffset.UtcNow.ToUnixTimeSeconds() + TimeOffsetSeconds;

        /// <summary>The served configuration (config.json); may be changed or replaced at run time.</summary>
        public JsonObject Config { get; set; }

        /// <summary>Accounts, cloud saves, arena, CD keys used and logs received; saved to the state file on each change.</summary>
        public ServerState State { get; private set; }

        /// <summary>Endpoint names (e.g. "getNoticeNew2", "gettime", "downloadDocument") whose reply signature is sent wrong.</summary>
        public ISet<string> BadSigns { get; } = new HashSet<string>();

        /// <summary>Gets one line per request when set.</summary>
        public Action<string> Log { get; set; }

        public static string DefaultConfigFile => Path.Combine(AppContext.BaseDirectory, "config.json");

        public static GameServerHost Start(int port, string configFile, string cdnDir, string stateFile)
        {
            var host = new GameServerHost();
            var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            host.Config = JsonNode.Parse(File.ReadAllText(configFile ?? DefaultConfigFile), null, options).AsObject();
            host.cdnDir = cdnDir == null ? null : Path.GetFullPath(cdnDir).TrimEnd(Path.DirectorySeparatorChar);
            host.stateFile = stateFile;
            host.State = ServerState.Load(stateFile);
            long offset;
            if (long.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_TIME_OFFSET"), out offset))
            {
                host.TimeOffsetSeconds = offset;
            }
            int usedPort;
            host.listener = Listen(port, out usedPort);
            host.BaseUrl = "http://127.0.0.1:" + usedPort + "/";
            Task.Run(host.Loop);
            return host;
        }

        private static HttpListener Listen(int port, out int usedPort)
        {
            for (int i = 0; ; i++)
            {
                usedPort = port;
                if (port == 0)
                {
                    var probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    usedPort = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                }
                var l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + usedPort + "/");
                try
                {
                    l.Start();
                    return l;
                }
                catch (HttpListenerException) when (port == 0 && i < 10)
                {
                    l.Close();
                }
            }
        }

        private async Task Loop()
        {
            HttpListener l = listener;
            while (l.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = await l.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            var rq = ctx.Request;
            int status = 200;
            string type = "text/plain; charset=utf-8";
            byte[] body;
            string raw = rq.RawUrl;
            try
            {
                int q = raw.IndexOf('?');
                string path = Uri.UnescapeDataString(q < 0 ? raw : raw.Substring(0, q));
                string query = q < 0 ? string.Empty : raw.Substring(q + 1);
                if (path.StartsWith("/android/"))
                {
                    string name = path.Substring("/android/".Length);
                    if (name.EndsWith(".php"))
                    {
                        name = name.Substring(0, name.Length - 4);
                    }
                    var r = new Req(query, ReadBody(rq), rq.ContentType);
                    string reply;
                    lock (sync)
                    {
                        reply = Api(name, r);
                    }
                    if (reply == null)
                    {
                        status = 404;
                        reply = "not found";
                    }
                    body = Encoding.UTF8.GetBytes(reply);
                }
                else if (path.StartsWith("/cdn/"))
                {
                    body = CdnFile(path.Substring("/cdn/".Length));
                    type = "application/octet-stream";
                    if (body == null)
                    {
                        status = 404;
                        type = "text/plain; charset=utf-8";
                        body = Encoding.UTF8.GetBytes("not found");
                    }
                }
                else if (path.StartsWith("/logs/"))
                {
                    lock (sync)
                    {
                        KeepErrorLog(path.Substring("/logs/".Length), new Req(query, string.Empty, null));
                    }
                    body = Encoding.UTF8.GetBytes("ok");
                }
                else
                {
                    status = 404;
                    body = Encoding.UTF8.GetBytes("not found");
                }
            }
            catch (Exception e)
            {
                status = 500;
                body = Encoding.UTF8.GetBytes(e.Message);
            }
            Log?.Invoke(rq.HttpMethod + " " + raw + " -> " + status);
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = type;
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        private static string ReadBody(HttpListenerRequest rq)
        {
            if (!rq.HasEntityBody)
            {
                return string.Empty;
            }
            using (var reader = new StreamReader(rq.InputStream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>Bytes of cdnDir/rel, or null when missing or outside cdnDir.</summary>
        private byte[] CdnFile(string rel)
        {
            if (cdnDir == null)
            {
                return null;
            }
            string full = Path.GetFullPath(Path.Combine(cdnDir, rel));
            if (!full.StartsWith(cdnDir + Path.DirectorySeparatorChar) || !File.Exists(full))
            {
                return null;
            }
            return File.ReadAllBytes(full);
        }

        private void Save()
        {
            State.Save(stateFile);
        }

        public void Dispose()
        {
            if (listener == null)
            {
                return;
            }
            try
            {
                listener.Stop();
                listener.Close();
            }
            catch (Exception)
            {
            }
            listener = null;
        }
    }
}
