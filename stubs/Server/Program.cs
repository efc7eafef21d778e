// Stand-in for the game's server (not the real one): a plain HTTP listener on 127.0.0.1 that speaks the client's
// protocol. Usage: dotnet run --project stubs/Server -- --port N [--startup-key KEY]
// It prints the PlayerPrefs settings that point the client at it (SERVER, STARTUP, RSA_PUBLIC_KEY).
using System;
using System.Threading;

namespace Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var port = 8080;
            var startupKey = ServerKeys.DefaultStartupKey;
            for (var i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[i + 1]);
                }
                if (args[i] == "--startup-key")
                {
                    startupKey = args[i + 1];
                }
            }

            var server = new GameServer(port, startupKey);
            server.Api.NewUsersPastTutorial = Array.IndexOf(args, "--past-tutorial") >= 0;
            server.Start();
            Console.WriteLine("listening on " + server.Url + "/");
            Console.WriteLine("SERVER=" + server.Url);
            Console.WriteLine("STARTUP=" + startupKey);
            Console.WriteLine("RSA_PUBLIC_KEY=" + ServerKeys.PublicKey);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
