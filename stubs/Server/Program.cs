// Stand-in for the game's server (not the real one): a plain HTTP listener on 127.0.0.1 that speaks the client's
// protocol. Usage: dotnet run --project stubs/Server -- --port N [--startup-key KEY]
// It prints the PlayerPrefs settings that point the client at it (SERVER, STARTUP, RSA_PUBLIC_KEY).
using System;
using System.Collections.Generic;
using System.Threading;

namespace Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var port = 8080;
            var startupKey = ServerKeys.DefaultStartupKey;
            var pastTutorial = Array.IndexOf(args, "--past-tutorial") >= 0;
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
            if (pastTutorial)
            {
                var login = server.Api.Handlers["/login/login"];
                server.Api.Handlers["/login/login"] = req =>
                {
                    if (server.Api.User.Status.ContainsKey("favorite_idol_id"))
                    {
                        server.Api.User.Status["tutorial_step"] = 4L;
                        server.Api.User.Status["tutorial_end_at"] = 1L;
                        var diff = new UserModelDiff(server.Api.User);
                        var deck = new Dictionary<string, object>(diff.Get(UserModelDiff.Decks, (long)server.Api.User.Status["main_deck_id"]));
                        var cards = MasterTables.Select("SELECT id FROM m_card ORDER BY id");
                        for (var slot = 1; slot <= 7; slot++)
                        {
                            if (deck["user_card_id_" + slot] == null)
                            {
                                deck["user_card_id_" + slot] = CardHandlers.GiveCard(diff, (long)cards[(slot - 1) % cards.Count]["id"]);
                            }
                        }
                        diff.Set(UserModelDiff.Decks, (long)deck["deck_id"], deck);
                    }
                    return login(req);
                };
            }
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
