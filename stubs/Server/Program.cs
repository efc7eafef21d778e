// Stand-in for the game's server (not the real one): a plain HTTP listener on 127.0.0.1 that
// speaks the client's protocol. Usage: dotnet run --project stubs/Server -- --port N
using System;
using System.IO;
using System.Net;

namespace Server
{
    public static class Program
    {
        // The master data the server serves; its Version is the master version of every answer.
        public static MasterDataFiles MasterData { get; private set; }

        public static int Main(string[] args)
        {
            var port = 8080;
            string masterdata = null;
            for (var i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[i + 1]);
                }
                if (args[i] == "--masterdata")
                {
                    masterdata = args[i + 1];
                }
            }

            MasterData = new MasterDataFiles(MasterDataFiles.FindSqlDirectory(masterdata),
                Path.Combine(Path.GetTempPath(), "penguin-server-" + port));

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("listening on http://127.0.0.1:" + port + "/ (master version " + MasterData.Version + ")");
            while (true)
            {
                var context = listener.GetContext();
                if (context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath.StartsWith("/static/"))
                {
                    MasterData.Answer(context);
                    continue;
                }
                context.Response.StatusCode = 404;
                context.Response.Close();
            }
        }
    }
}
