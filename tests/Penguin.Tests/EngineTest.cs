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
    /// What every scene test starts from: a fresh device (its own data folder and settings) on the engine, a
    /// stand-in server of its own, and no dialog, login or story tool of an earlier test left behind; and the
    /// frames run until what a test waits for shows.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly GameServer server;
        protected readonly List<string> lines = new List<string>();
        protected readonly Device device;

        protected EngineTest(string dataFolder)
        {
            Environment.SetEnvironmentVariable("PENGUIN_DATA", Path.Combine(Path.GetTempPath(), dataFolder));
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
            // the asset loads in flight end first (as Intro's restart waits for them): an engine reset would leave them
            // counted and their paths' loaders waiting for ever
            for (var i = 0; i < 6000 && Penguin.Loader.AssetLoader.IsLoading; i++)
            {
                this.device.Execute("frames 1");
            }
            // no dialog left on the dialog stacks, and the Story scene no longer the story tool's, for the next test
            Penguin.View.Common.Dialog.Base.CloseAll();
            Penguin.View.Story.StorySubScene.IsStoryTool = false;
            DMHttpApi.Logout();
            Sqlite.CloseAll();
            this.server.Stop();
            // a changed setting is left to no later test
            PlayerPrefs.DeleteAll();
        }

        protected T RunUntilFound<T>() where T : UnityEngine.Object
        {
            T found = null;
            RunUntil(() => (found = UnityEngine.Object.FindObjectOfType<T>()) != null);
            return found;
        }

        protected T RunUntilShown<T>() where T : Penguin.View.SubSceneBase
        {
            T found = null;
            RunUntil(() => (found = UnityEngine.Object.FindObjectOfType<T>()) != null && found.gameObject.activeInHierarchy
                && !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition);
            return found;
        }

        protected void RunUntilIdle()
        {
            RunUntil(() => !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition && !Penguin.Loader.AssetLoader.IsLoading);
        }

        protected void RunUntil(Func<bool> done)
        {
            for (var i = 0; i < 6000 && !done(); i++)
            {
                this.device.Execute("frames 1");
                System.Threading.Thread.Sleep(2);
            }
            Assert.True(done(), "not within 6000 frames: " + string.Join(" | ", this.lines.GetRange(Math.Max(0, this.lines.Count - 20), Math.Min(20, this.lines.Count))));
        }
    }
}
