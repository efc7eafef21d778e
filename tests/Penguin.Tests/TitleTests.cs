using System;
using System.Collections.Generic;
using System.IO;
using Penguin.DM;
using Penguin.View.Title;
using Player;
using SelmeVel;
using Server;
using UnityEngine;
using Xunit;

namespace Penguin.Tests
{
    /// <summary>
    /// Start and log in: the device starts at Intro against the stand-in server started in this process; a new
    /// user is asked to start new or recover, starts new, logs in, and the TutorialChecker asks for the terms of
    /// use; agreeing to them and choosing the first of the favourite idols go to the server.
    /// </summary>
    [Collection("Engine")]
    public class TitleTests : IDisposable
    {
        private readonly GameServer server;
        private readonly List<string> lines = new List<string>();
        private readonly Device device;

        public TitleTests()
        {
            Environment.SetEnvironmentVariable("PENGUIN_DATA", Path.Combine(Path.GetTempPath(), "penguin-title-test"));
            EngineHost.Reset();
            this.server = new GameServer(GameServer.FreePort(), ServerKeys.DefaultStartupKey);
            this.server.Start();
            PlayerPrefs.DeleteAll();
            this.device = new Device(this.lines.Add) { RealTime = false };
            this.device.Configure(this.server.Url);
        }

        public void Dispose()
        {
            DMHttpApi.Logout();
            Sqlite.CloseAll();
            this.server.Stop();
        }

        [Fact]
        public void ANewUserStartsNewLogsInAndIsAskedForTheTermsThenTheFavouriteIdol()
        {
            Assert.True(this.device.Start("Intro"));
            var select = RunUntilFound<UserDataRecoverySelectDialog>();
            Assert.Null(this.server.Api.User);

            this.device.Tap(PathOf(select.transform.Find("NewUserButton")));
            var terms = RunUntilFound<TermsOfUseDialogItem>().GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            Assert.NotNull(this.server.Api.User);
            Assert.Equal(1, this.server.Api.User.AuthCount);

            RunUntil(() => terms.transform.localScale == Vector3.one);
            this.device.Tap(PathOf(terms.transform.Find("YesButton")));
            var idols = RunUntilFound<FavoriteIdolSelect>();
            Assert.True(TitleDM.IsReadLatestTermsOfUse());

            this.device.Tap(PathOf(idols.transform.Find("Cells0")));
            this.device.Tap(PathOf(idols.transform.Find("YesButton")));
            RunUntil(() => TitleDM.IsSetFavoriteIdol());
            RunUntilFound<NotifyRecommendDialogItem>();
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
            Assert.Equal(1001, State.Inst.FavoriteIdolCardId);
        }

        private T RunUntilFound<T>() where T : UnityEngine.Object
        {
            T found = null;
            RunUntil(() => (found = UnityEngine.Object.FindObjectOfType<T>()) != null);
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
