// Stands in for Jigbox.NovelKit.AdvMainEngine: the story engine. On Awake it builds its parts (the project's
// subclasses where it has them) and inits its UI and camera managers, once, as their Init is written (the UI
// manager reads the engine from then on: a tap before the scenario starts finds it not playing); LoadScenario reads a scenario text through the loader and parses it (header
// lines "key=count" first, then one command a line); StartScenario runs it: each frame, while no wait state
// holds, the player executes commands; taps on the UI manager go on past click waits; at the end the end
// handler is called.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jigbox.NovelKit
{
    public class AdvMainEngine : MonoBehaviour
    {
        private Action endHandler;

        public AdvSettingDataManager Settings { get; private set; }

        public AdvScenarioStatusManager StatusManager { get; private set; }

        public AdvScenarioPlayer Player { get; private set; }

        public AdvUIManager UIManager { get; private set; }

        public AdvFadeManager FadeManager { get; private set; }

        public AdvCameraManager CameraManager { get; private set; }

        public AdvObjectManager ObjectManager { get; private set; }

        public AdvMovementManager MovementManager { get; private set; }

        public AdvScreenEffectionManager ScreenEffectionManager { get; private set; }

        public AdvLocalizer Localizer { get; private set; }

        public IAdvResourceLoader Loader { get; private set; }

        public IAdvSoundManager SoundManager { get; private set; }

        public bool IsPlaying { get; private set; }

        public void SetSoundManager(IAdvSoundManager soundManager)
        {
            this.SoundManager = soundManager;
        }

        public void SetEndHandler(Action handler)
        {
            this.endHandler = handler;
        }

        public void SetCustomLoader(IAdvResourceLoader loader)
        {
            this.Loader = loader;
        }

        public Dictionary<string, List<AdvCommandBase>> LoadScenario(string path)
        {
            TextAsset asset = null;
            if (this.Loader != null)
            {
                asset = this.Loader.Load<TextAsset>(path, null);
            }
            if (asset == null)
            {
                asset = Resources.Load<TextAsset>(path);
            }
            string[] lines = asset == null ? new string[0] : asset.text.Split('\n');
            return AdvCommandParser.ParseScenario(SkipHeader(lines));
        }

        public void StartScenario(Dictionary<string, List<AdvCommandBase>> scenario)
        {
            this.Player.Start(scenario);
            this.IsPlaying = true;
        }

        public void EndScenario()
        {
            if (!this.IsPlaying)
            {
                return;
            }
            this.IsPlaying = false;
            this.UIManager.HideWindow();
            if (this.endHandler != null)
            {
                this.endHandler();
            }
        }

        private void Awake()
        {
            this.Settings = new AdvSettingDataManager();
            this.Localizer = new AdvLocalizer();
            this.MovementManager = new AdvMovementManager();
            this.ObjectManager = new AdvObjectManager(this);
            this.ScreenEffectionManager = new AdvScreenEffectionManager();
            this.Player = AdvComponents.Create<AdvScenarioPlayer>();
            this.Player.Init(this);
            this.StatusManager = AdvComponents.Create<AdvScenarioStatusManager>();
            this.StatusManager.Engine = this;
            this.StatusManager.Init(this);
            this.CameraManager = AdvComponents.Make<AdvCameraManager>(this.transform, "AdvCameraManager");
            this.FadeManager = AdvComponents.Make<AdvFadeManager>(this.transform, "AdvFadeManager");
            this.UIManager = AdvComponents.Make<AdvUIManager>(this.transform, "AdvUIManager");
            AdvWindowManager windows = AdvComponents.Make<AdvWindowManager>(this.UIManager.transform, "AdvWindowManager");
            AdvBacklogManager backlog = AdvComponents.Make<AdvBacklogManager>(this.UIManager.transform, "AdvBacklogManager");
            this.UIManager.Attach(windows, backlog);
            this.UIManager.Init(this);
            this.CameraManager.Init(this);
        }

        private void Update()
        {
            if (!this.IsPlaying)
            {
                return;
            }
            float deltaTime = Time.deltaTime;
            this.StatusManager.State.Update(deltaTime);
            this.StatusManager.Mode.Update(deltaTime);
            this.Player.DelayManager.Update(deltaTime);
            if (this.StatusManager.State.IsExecute)
            {
                this.Player.Next();
            }
        }

        // The lines after the header: its first line holds "key=count" entries, each counting lines that follow.
        private static string[] SkipHeader(string[] lines)
        {
            if (lines.Length == 0 || lines[0].IndexOf('=') < 0)
            {
                return lines;
            }
            int skip = 1;
            foreach (string part in lines[0].Split(AdvScriptParams.Delimiter, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = part.Split('=');
                int count;
                if (pair.Length == 2 && int.TryParse(pair[1].Trim(), out count))
                {
                    skip += count;
                }
            }
            string[] rest = new string[Math.Max(0, lines.Length - skip)];
            Array.Copy(lines, Math.Min(skip, lines.Length), rest, 0, rest.Length);
            return rest;
        }
    }
}
