// Stand-in for the game's server (not the real one): a plain HTTP listener on 127.0.0.1 that
// speaks the client's protocol. Usage: dotnet run --project stubs/Server -- --port N
using System;
using System.Net;

namespace Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var port = 8080;
            for (var i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[i + 1]);
                }
            }

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("listening on http://127.0.0.1:" + port + "/");
            while (true)
            {
                var context = listener.GetContext();
                context.Response.StatusCode = 404;
                context.Response.Close();
            }
        }
    }
}
