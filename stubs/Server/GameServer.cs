// Stand-in for the game server (not the real one): an HTTP listener on 127.0.0.1 that speaks the client's
// protocol (notes/net.md §2). A call is POST {path}?p=a[&mv=][&id=][&u=][&t=] with the body [json,"hmac"];
// the answer is [server_time,"master_version",0|1,json,"hmac"] with no trailing newline. The HMAC key is the
// startup key, the user's common key (Login) or the session key, as ApiHandlers.KeyFor says. A call it cannot
// verify is answered 401; an unknown path 404; the other statuses of net.md come from the settings below
// (503 maintenance, 410 forced update, 403 the user's caution until /user/updateCaution, NextStatus once).
// Master data: a GET of /static/{mv}/{name} is answered by the partial method ServeStatic, which the master
// part writes in its own file; the master version every answer carries is GameServer.MasterVersion. A GET of
// /pack/{name} (the address /asset/getPackUrl gives) answers the blank asset pack.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Server
{
    public partial class GameServer
    {
        /// <summary>The master version that every answer carries.</summary>
        public static string MasterVersion = "1";

        private readonly HttpListener listener = new HttpListener();
        private readonly object gate = new object();

        public GameServer(int port, string startupKey)
        {
            this.Port = port;
            this.Url = "http://127.0.0.1:" + port;
            this.Keys = new ServerKeys(startupKey);
            this.Api = new ApiHandlers(this.Keys);
            // the asset packs' addresses (PackageManager's download): each pack under /pack/ of this server
            this.Api.Handlers["/asset/getPackUrl"] = req => Answer.Ok(new Dictionary<string, object> {
                { "url_list", ((List<object>)req["pack_names"]).Select(name => (object)(this.Url + "/pack/" + name)).ToList() },
            });
            this.listener.Prefixes.Add(this.Url + "/");
        }

        public int Port { get; private set; }

        public string Url { get; private set; }

        public ServerKeys Keys { get; private set; }

        public ApiHandlers Api { get; private set; }

        /// <summary>When set, every call is answered 503 with this maintenance text.</summary>
        public string MaintenanceText { get; set; }

        /// <summary>When set, every call is answered 410 (forced app update) pointing at this store page.</summary>
        public string StoreHomeUrl { get; set; }

        /// <summary>When set, the next call is answered once with this status and no body (470 resend, 475 clear cache, 5xx retry).</summary>
        public int? NextStatus { get; set; }

        /// <summary>A port that nothing listens on now.</summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Start()
        {
            this.listener.Start();
            var thread = new Thread(this.Loop);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            this.listener.Close();
        }

        private void Loop()
        {
            while (this.listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = this.listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                lock (this.gate)
                {
                    try
                    {
                        this.Handle(context);
                    }
                    catch (Exception e) when (this.listener.IsListening)
                    {
                        Console.WriteLine("[server] " + context.Request.RawUrl + ": " + e);
                        Write(context.Response, 500, null);
                    }
                    catch (Exception)
                    {
                        // stopped while answering: the answer has nowhere to go
                    }
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath;
            Console.WriteLine("[server] " + request.HttpMethod + " " + request.RawUrl);

            if (request.HttpMethod == "GET" && path.StartsWith("/static/"))
            {
                var parts = path.Substring("/static/".Length).Split(new[] { '/' }, 2);
                byte[] file = null;
                if (parts.Length == 2)
                {
                    this.ServeStatic(parts[0], parts[1], ref file);
                }
                Write(context.Response, file == null ? 404 : 200, file);
                return;
            }
            if (request.HttpMethod == "GET" && path.StartsWith("/pack/"))
            {
                // a pack of the asset database: blank, as the server holds no art
                Write(context.Response, 200, null);
                return;
            }

            byte[] body;
            using (var memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }

            // [json,"hmac"]: the json is everything between '[' and ',"' + 40 hex + '"]'
            var requestPath = request.RawUrl;
            var key = this.Api.KeyFor(path, request.QueryString["u"]);
            if (key == null || body.Length < 45 || body[0] != (byte)'[')
            {
                Write(context.Response, 401, null);
                return;
            }
            var json = new byte[body.Length - 45];
            Array.Copy(body, 1, json, 0, json.Length);
            var signature = Encoding.ASCII.GetString(body, body.Length - 42, 40);
            if (signature != ServerKeys.Sign(key, requestPath, json))
            {
                Write(context.Response, 401, null);
                return;
            }

            if (this.NextStatus != null)
            {
                var status = this.NextStatus.Value;
                this.NextStatus = null;
                Write(context.Response, status, null);
                return;
            }
            if (this.MaintenanceText != null)
            {
                Write(context.Response, 503, Encoding.UTF8.GetBytes(JsonText.Write(new Dictionary<string, object> { { "url", string.Empty }, { "ja", this.MaintenanceText } })));
                return;
            }
            if (this.StoreHomeUrl != null)
            {
                context.Response.Headers["X-PGAPP-STORE-HOME-URL"] = this.StoreHomeUrl;
                Write(context.Response, 410, null);
                return;
            }
            if (this.Api.User != null && this.Api.User.CautionType != null && path != "/user/updateCaution")
            {
                Write(context.Response, 403, Encoding.UTF8.GetBytes(JsonText.Write(new Dictionary<string, object> { { "caution_type", this.Api.User.CautionType.Value } })));
                return;
            }

            var answer = this.Api.Handle(path, (Dictionary<string, object>)JsonText.Parse(Encoding.UTF8.GetString(json)));
            if (answer == null)
            {
                Write(context.Response, 404, null);
                return;
            }

            var x = string.Format("{0},{1},{2},{3}",
                DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                JsonText.Write(MasterVersion),
                answer.ResultType,
                JsonText.Write(answer.Body));
            var xBytes = Encoding.UTF8.GetBytes(x);
            var reply = Encoding.UTF8.GetBytes("[" + x + ",\"" + ServerKeys.Sign(key, requestPath, xBytes) + "\"]");
            context.Response.Headers["X-PGAPP-MD-EP"] = this.Url;
            Write(context.Response, 200, reply);
        }

        /// <summary>The master data file {name} of version {masterVersion}; left null, the answer is 404.</summary>
        partial void ServeStatic(string masterVersion, string name, ref byte[] file);

        private static void Write(HttpListenerResponse response, int status, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = "application/json";
            body = body ?? new byte[0];
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }
    }
}
