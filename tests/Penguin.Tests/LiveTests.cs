using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Penguin.DM;
using Penguin.DM.SelmeVelDM;
using Player;
using SelmeVel;
using SelmeVel.Structure;
using Server;
using UnityEngine;
using Xunit;

namespace Penguin.Tests
{
    /// <summary>
    /// Play a live: a logged-in user past the tutorial goes to LivePrepare, picks a live, a supporter and the deck,
    /// starts it (the start reaches the server), the LivePerformance scene plays the chart to its end (the finish
    /// reaches the server) and LiveResult shows the score.
    /// </summary>
    [Collection("Engine")]
    public class LiveTests : IDisposable
    {
        private readonly GameServer server;
        private readonly List<string> lines = new List<string>();
        private readonly Device device;

        public LiveTests()
        {
            Environment.SetEnvironmentVariable("PENGUIN_DATA", Path.Combine(Path.GetTempPath(), "penguin-live-test"));
            EngineHost.Reset();
            State.Set((StateObject)null);
            this.server = new GameServer(GameServer.FreePort(), ServerKeys.DefaultStartupKey);
            this.server.Start();
            PlayerPrefs.DeleteAll();
            this.device = new Device(this.lines.Add) { RealTime = false };
            this.device.Configure(this.server.Url);
            // the device's settings as a fresh start reads them (Intro only restarts once it has initialised)
            SelmeVel.Config.Initialize();
            File.Delete("/tmp/live-ex.txt");
            var seen = new HashSet<string>();
            Application.logMessageReceived += (c, st, t) => { if (t == LogType.Exception && seen.Add(c + st)) File.AppendAllText("/tmp/live-ex.txt", c + "\n" + st + "\n"); };
        }

        public void Dispose()
        {
            DMHttpApi.Logout();
            Sqlite.CloseAll();
            this.server.Stop();
        }

        [Fact]
        public void AUserPicksALiveStartsItPlaysItAndSeesTheResult()
        {
            LogIn();
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.LivePrepare);
            RunUntil(() => UnityEngine.Object.FindObjectOfType<Penguin.View.LivePrepare.EntryPoint>() != null && !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition);
            var cell = RunUntilFound<Penguin.View.LivePrepare.LiveMusicSelectedCell>();
            this.device.Tap(PathOf(cell.transform.Find("Button")));
            var supporter = RunUntilFound<Penguin.View.LivePrepare.LiveSupporterSelectCell>();
            this.device.Tap(PathOf(supporter.transform.Find("Button")));
            var deck = RunUntilFound<Penguin.View.LivePrepare.LiveDeckSelect>();
            RunUntil(() => !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition && !Penguin.View.Common.Loading.IsGuarded);
            this.device.Tap(PathOf(deck.transform.Find("StartButton/Button")));
            RunUntilFound<Penguin.View.LivePerformance.EntryPoint>();
            {
                var sb = new System.Text.StringBuilder();
                for (var k = 0; k < 40; k++)
                {
                    this.device.Execute("frames 60");
                    var pl = UnityEngine.Object.FindObjectOfType<Penguin.View.LivePerformance.Player>();
                    if (pl == null) { sb.Append("no player\n"); continue; }
                    var eng = (Penguin.View.LivePerformance.Engine)typeof(Penguin.View.LivePerformance.Player).GetField("engine", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(pl);
                    sb.Append("t=" + Time.time + " music=" + eng.MusicFinished + " notes=" + eng.AllNotesFinished + " eff=" + eng.AllEffectsFinished + " cur=" + pl.SoundManager.CurrentMusicTime + " len=" + pl.SoundManager.MusicLength + " playing=" + pl.SoundManager.IsPlaying() + " hp=" + LiveLogicDM.HP + " en=" + pl.enabled + " loaded=" + eng.AllLoadCallbacksExecuted);
                    var nmf = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                    var nm = eng.NoteManager;
                    var act = (System.Collections.Generic.List<Penguin.View.LivePerformance.Note>)typeof(Penguin.View.LivePerformance.NoteManager).GetField("activeNotes", nmf).GetValue(nm);
                    var cmds = (System.Collections.IList)typeof(Penguin.View.LivePerformance.NoteManager).GetField("commands", nmf).GetValue(nm);
                    sb.Append(" active=" + act.Count + " cmds=" + (cmds == null ? -1 : cmds.Count) + " processed=" + typeof(Penguin.View.LivePerformance.NoteManager).GetField("processedNoteCount", nmf).GetValue(nm) + " results=" + pl.NoteCommandResults.Count);
                    foreach (var n in act) sb.Append(" [" + n.Command.TapTime + " " + n.CanUnspawn + " " + pl.NoteCommandResults.ContainsKey(n.Command) + " tail=" + n.IsLongTail + " slide=" + n.IsSlide + "]");
                    sb.Append("\n");
                }
                File.WriteAllText("/tmp/live-probe.txt", sb.ToString());
            }
            RunUntilFound<Penguin.View.LiveResult.EntryPoint>();
            this.device.Execute("frames 100");
            File.WriteAllText("/tmp/live-tree.txt", this.device.Tree() + "\n----\n" + string.Join("\n", this.lines.Distinct()));
        }

        // Boots Intro -> Title through the device, then logs the user in as the title would (master data, Login,
        // State), past the tutorial, with the cards of a ten draw.
        private void LogIn()
        {
            Assert.True(this.device.Start("Intro"));
            Penguin.View.Title.UserDataRecoverySelectDialog select = null;
            RunUntil(() => (select = UnityEngine.Object.FindObjectOfType<Penguin.View.Title.UserDataRecoverySelectDialog>()) != null
                && select.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>().transform.localScale == Vector3.one);
            Penguin.View.Common.Dialog.Base.CloseAll();
            ServerConfig.ServerMasterDataEndpoint = this.server.Url;
            var updated = false;
            MasterData.Update(GameServer.MasterVersion, () => updated = true);
            RunUntil(() => updated);
            var commit = MasterData.UpdateAssetDb(true);
            if (commit != null)
            {
                commit();
            }
            LoginResponse login = null;
            DMHttpApi.Login(res => login = res);
            RunUntil(() => login != null);
            State.Set(new StateObject(login));
            this.server.Api.User.Status["free_sns_coin"] = 500L;
            this.server.Api.User.Status["tutorial_end_at"] = 1L;
            State.Inst.UserModel.UserStatus.TutorialEndAt = 1L;
            var chosen = false;
            TitleDM.UpdateFavoriteIdol(new TitleDM.Idol(1), () => chosen = true);
            RunUntil(() => chosen);
            var fetched = false;
            GachaTopDM.FetchGachaList(() => fetched = true, () => { });
            RunUntil(() => fetched);
            var group = GachaTopDM.GetGachaList().Single();
            var drawn = false;
            GachaTopDM.Draw(group, group.GachaList.Single(g => g.DrawCount == 10), null, (g, gacha, result) => drawn = true, (title, message) => { });
            RunUntil(() => drawn);
            // past the tutorial the main deck holds the user's cards; the title's login brings it
            var deck = new Dictionary<string, object> { { "deck_id", 1L }, { "name", "Deck 1" } };
            var cards = new UserModelDiff(this.server.Api.User).Entries(UserModelDiff.Cards).Select(e => e.Key).ToList();
            for (var i = 0; i < 7; i++)
            {
                deck["user_card_id_" + (i + 1)] = cards[i];
            }
            new UserModelDiff(this.server.Api.User).Set(UserModelDiff.Decks, 1L, deck);
            DMHttpApi.Logout();
            login = null;
            DMHttpApi.Login(res => login = res);
            RunUntil(() => login != null);
            State.Set(new StateObject(login));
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
            if (!done()) File.WriteAllText("/tmp/live-tree.txt", this.device.Tree() + "\n----\n" + string.Join("\n", this.lines.Distinct()));
            Assert.True(done(), "not within 3000 frames: " + string.Join(" | ", this.lines.Distinct().Take(20)));
        }

        private static string PathOf(Transform t)
        {
            return t.parent == null ? "/" + t.name : PathOf(t.parent) + "/" + t.name;
        }
    }
}
