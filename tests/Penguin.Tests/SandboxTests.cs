using System;
using System.Collections.Generic;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Penguin.Tests
{
    /// <summary>
    /// The developers' sandbox scenes, each started on its own as the Player starts it (--scene NAME).
    /// </summary>
    [Collection("Engine")]
    public class SandboxTests
    {
        private readonly List<string> lines = new List<string>();
        private readonly Device device;

        public SandboxTests()
        {
            Environment.SetEnvironmentVariable("PENGUIN_DATA", Path.Combine(Path.GetTempPath(), "penguin-sandbox-test"));
            EngineHost.Reset();
            PlayerPrefs.DeleteAll();
            this.device = new Device(this.lines.Add) { RealTime = false };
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
    }
}
