using System.Collections.Generic;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Penguin.Tests
{
    public class PlayerTests
    {
        [Fact]
        public void RefusesASceneWhoseRootTypeIsNotBuilt()
        {
            System.Environment.SetEnvironmentVariable("PENGUIN_DATA", Path.Combine(Path.GetTempPath(), "penguin-player-test"));
            EngineHost.Reset();
            List<string> lines = new List<string>();
            Device device = new Device(lines.Add);
            SceneList.RootTypes["Unbuilt"] = "Penguin.View.Unbuilt.EntryPoint";
            try
            {
                Assert.False(device.Start("Unbuilt"));
                Assert.Equal("scene Unbuilt refused: its root type Penguin.View.Unbuilt.EntryPoint is not built", Assert.Single(lines));
                Assert.Empty(EngineHost.RootObjects());
            }
            finally
            {
                SceneList.RootTypes.Remove("Unbuilt");
            }
        }
    }
}
