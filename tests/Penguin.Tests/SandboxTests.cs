using System;
using System.Collections.Generic;
using System.IO;
using Penguin.DM;
using Player;
using SelmeVel;
using Server;
using UnityEngine;
using Xunit;

namespace Penguin.Tests
{
    /// <summary>
    /// The developers' sandbox scenes, each started on its own as the Player starts it (--scene NAME).
    /// </summary>
    [Collection("Engine")]
    public class SandboxTests : IDisposable
    {
        private readonly GameServer server;
        private readonly List<string> lines = new List<string>();
        private readonly Device device;

        public SandboxTests()
        {
            Environment.SetEnvironmentVariable("PENGUIN_DATA", Path.Combine(Path.GetTempPath(), "penguin-sandbox-test"));
            EngineHost.Reset();
            State.Set((StateObject)null);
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
        public void TheLoginSandboxsButtonLogsANewUserInAndShowsTheirId()
        {
            Assert.True(this.device.Start("Sandbox"));
            Assert.Equal("-1", TextAt("/EntryPoint/UserIdTextFrame/UserIdText"));
            this.device.Tap("/EntryPoint/LoginBtton");
            for (var i = 0; i < 3000 && !Auth.IsLoggedIn; i++)
            {
                this.device.Execute("frames 1");
                System.Threading.Thread.Sleep(2);
            }
            Assert.True(Auth.IsLoggedIn, string.Join(" | ", this.lines));
            Assert.Equal(this.server.Api.User.UserId.ToString(), TextAt("/EntryPoint/UserIdTextFrame/UserIdText"));
        }

        [Fact]
        public void TheMusicListSandboxListsItsSongsThroughTheListViewsCellProvider()
        {
            Assert.True(this.device.Start("SandboxMusicList"));
            this.device.Execute("frames 3");
            // the list views lay out their cells (the three songs at least), each showing its song name
            var cells = UnityEngine.Object.FindObjectsOfType<Penguin.Sandbox.MusicList.Cell>();
            Assert.True(cells.Length >= 3);
            Assert.All(cells, c => Assert.Equal("楽曲名カタカナ", c.GetComponentInChildren<UnityEngine.UI.Text>().text));
        }

        private static string TextAt(string path)
        {
            return GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text;
        }
    }
}
