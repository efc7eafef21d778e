// Stand-in for the game's server (not the real one): a plain HTTP listener on 127.0.0.1 that speaks the client's
// protocol. Usage: dotnet run --project stubs/Server -- --port N [--startup-key KEY] [--tutorial-complete]
// [--require-activation] [--identity-check] [--appeal-notice TEXT] [--campaign-ends-in SECONDS]
// With --tutorial-complete a user made by Startup is at the tutorial's last step (Complete: the terms read, idol 1
// the favourite with her first card, the episode, the live and Home's guided play done), so that the device goes
// on past the tutorial by hand. --require-activation: a new user must enter the activation code it gives out;
// --identity-check: the identity check is open; --appeal-notice: an appeal notice with the text, which Home shows on
// entering from the title; --campaign-ends-in: the campaign ends so many seconds after the server's start. It prints
// the PlayerPrefs settings that point the client at it (SERVER, STARTUP, RSA_PUBLIC_KEY) and the activation code.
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
            if (Array.IndexOf(args, "--tutorial-complete") >= 0)
            {
                var startup = server.Api.Handlers["/login/startup"];
                server.Api.Handlers["/login/startup"] = req =>
                {
                    var answer = startup(req);
                    server.Api.Handle("/tutorial/setInitialFavoriteIdol", new Dictionary<string, object> { { "idol_id", 1L } });
                    server.Api.User.Status["terms_of_use_version"] = ApiHandlers.TermsOfUseVersion;
                    server.Api.User.Status["tutorial_step"] = 3L;
                    server.Api.User.Status["tutorial_end_at"] = JobHandlers.Now();
                    // the main-play guide's gacha: a ten draw, free (the cards a live's deck needs)
                    server.Api.User.Status["free_sns_coin"] = GachaHandlers.SingleCost * 10L;
                    server.Api.Handle("/gacha/gachaDraw", new Dictionary<string, object> { { "gacha_id", GachaHandlers.TenGachaId } });
                    return answer;
                };
            }
            server.Api.ActivationRequired = Array.IndexOf(args, "--require-activation") >= 0;
            server.Api.IdentityCheckOpen = Array.IndexOf(args, "--identity-check") >= 0;
            var appeal = Array.IndexOf(args, "--appeal-notice");
            if (appeal >= 0)
            {
                server.Api.AppealNotices.Add(new Dictionary<string, object> { { "appeal_notice_id", 1L }, { "title", args[appeal + 1] }, { "content", args[appeal + 1] } });
            }
            var campaignEnd = Array.IndexOf(args, "--campaign-ends-in");
            if (campaignEnd >= 0)
            {
                ((Dictionary<string, object>)LiveHandlers.Campaigns[0])["end_at"] = JobHandlers.Now() + long.Parse(args[campaignEnd + 1]);
            }
            server.Start();
            Console.WriteLine("listening on " + server.Url + "/");
            Console.WriteLine("SERVER=" + server.Url);
            Console.WriteLine("STARTUP=" + startupKey);
            Console.WriteLine("RSA_PUBLIC_KEY=" + ServerKeys.PublicKey);
            Console.WriteLine("activation code: " + string.Join(", ", server.Api.ActiveCodes));
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
