using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Penguin.DM;
using Penguin.DM.SelmeVelDM;
using Penguin.View.Common.Card;
using Penguin.View.Idol;
using Player;
using SelmeVel;
using SelmeVel.Structure;
using Server;
using UnityEngine;
using Xunit;

namespace Penguin.Tests
{
    /// <summary>
    /// Idol: the device boots Intro -> Title against the stand-in server started in this process, a user past the
    /// tutorial who has two idols logs in (as IdolTests does) and goes to the Idol scene to change the favourite idol.
    /// </summary>
    [Collection("Engine")]
    public class IdolTests : IDisposable
    {
        private readonly GameServer server;
        private readonly List<string> lines = new List<string>();
        private readonly Device device;

        public IdolTests()
        {
            Environment.SetEnvironmentVariable("PENGUIN_DATA", Path.Combine(Path.GetTempPath(), "penguin-idol-test"));
            EngineHost.Reset();
            // a fresh start, as Intro's restart has it: no dialog of an earlier test left on the dialog stacks
            Penguin.View.Common.Dialog.Base.CloseAll();
            State.Set((StateObject)null);
            this.server = new GameServer(GameServer.FreePort(), ServerKeys.DefaultStartupKey);
            this.server.Start();
            PlayerPrefs.DeleteAll();
            this.device = new Device(this.lines.Add) { RealTime = false };
            this.device.Configure(this.server.Url);
            // the config read from this device's settings, as at a first start (a restarted Intro keeps an earlier test's)
            SelmeVel.Config.Initialize();
        }

        public void Dispose()
        {
            DMHttpApi.Logout();
            Sqlite.CloseAll();
            this.server.Stop();
        }

        [Fact]
        public void TheUserPicksAnotherIdolAndMakesHerTheFavourite()
        {
            LogInToTheIdolScene(1001, 2001);
            var select = RunUntilShown<IdolSelect>();
            var name = Penguin.DM.IdolTopDM.GetIdol(2).Name;
            // the second group's row starts with the idol 2
            var picked = select.transform.Find("Group2/Idol1");
            Assert.Equal(name, picked.Find("IdolTopNameFrame/IdolTopName").GetComponent<Penguin.Extends.LocalizedText>().text);
            Assert.Equal(1, UserDM.FavoriteIdol.IdolId);

            // the user picks the other idol: her top opens, and its favourite button sets her as the favourite
            this.device.Tap(PathOf(picked.transform.Find("Button")));
            var top = RunUntilShown<IdolTop>();
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
            var favorite = top.GetComponentInChildren<SelectBoard>().transform.Find("FavoriteButton").GetComponent<Penguin.Extends.SimpleButton>();
            Assert.True(favorite.Clickable);
            this.device.Tap(PathOf(favorite.transform));
            RunUntil(() => UserDM.FavoriteIdol.IdolId == 2 && !favorite.Clickable);
            Assert.Equal(2L, this.server.Api.User.Status["favorite_idol_id"]);
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
        }

        /// <summary>Boots to the title, logs a user past the tutorial holding the given cards (the idol 1 her favourite) in, and loads the Idol scene.</summary>
        private void LogInToTheIdolScene(params long[] cardMasterIds)
        {
            PastTheTutorial.LogIn(this.device, this.server, RunUntil, cardMasterIds, null);
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.Idol);
        }

        private T RunUntilShown<T>() where T : Penguin.View.SubSceneBase
        {
            T found = null;
            RunUntil(() => (found = UnityEngine.Object.FindObjectOfType<T>()) != null && found.gameObject.activeInHierarchy
                && !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition);
            return found;
        }

        private void RunUntil(Func<bool> done)
        {
            for (var i = 0; i < 3000 && !done(); i++)
            {
                this.device.Execute("frames 1");
                System.Threading.Thread.Sleep(2);
            }
            Assert.True(done(), "not within 3000 frames: " + string.Join(" | ", this.lines));
        }

        private static string PathOf(Transform t)
        {
            return t.parent == null ? "/" + t.name : PathOf(t.parent) + "/" + t.name;
        }
    }
}
