// Stands in for Jigbox.NovelKit.AdvScenarioPlayer: runs the parsed scenario, scene by scene, command after
// command, until a command stops (a wait) or the scenario ends; if/else/endif choose the branch, commands
// inside a delay are held by the DelayManager.
using System.Collections.Generic;

namespace Jigbox.NovelKit
{
    public class AdvScenarioPlayer
    {
        protected AdvMainEngine engine;

        protected AdvScenarioStatusManager statusManager;

        protected Dictionary<string, List<AdvCommandBase>> scenarioCommands = new Dictionary<string, List<AdvCommandBase>>();

        protected bool isEnd;

        protected bool isDelay;

        public AdvDelayManager DelayManager { get; private set; }

        public string CurrentScene { get; protected set; }

        public int CommandIndex { get; protected set; }

        // Runs commands until the next click wait or the end.
        public virtual void ExecuteToWaitClick()
        {
            while (!this.isEnd && !this.statusManager.State.IsWait(AdvPlayStateManager.PlayState.WaitClick))
            {
                int index = this.CommandIndex;
                string scene = this.CurrentScene;
                this.ExecuteNextCommand(true);
                if (!this.engine.IsPlaying || (index == this.CommandIndex && scene == this.CurrentScene))
                {
                    break;
                }
            }
        }

        protected virtual void ExecuteNextCommand(bool isComplement = false)
        {
            this.engine.MovementManager.EndAll();
            this.DelayManager.EndAll();
            if (this.isEnd)
            {
                this.engine.EndScenario();
                return;
            }
            List<AdvCommandBase> commands = this.scenarioCommands[this.CurrentScene];
            bool isNextExecute = commands.Count > 0;
            bool isThen = true;
            while (isNextExecute)
            {
                AdvCommandBase command = commands[this.CommandIndex];
                this.CommandIndex++;
                switch (command.Type)
                {
                    case AdvCommandBase.CommandType.If:
                        isThen = command.Execute(this.engine);
                        break;
                    case AdvCommandBase.CommandType.Else:
                        isThen = !isThen;
                        break;
                    case AdvCommandBase.CommandType.EndIf:
                        isThen = true;
                        break;
                    default:
                        if (!isThen)
                        {
                            break;
                        }
                        if (this.isDelay && command.Type != AdvCommandBase.CommandType.EndDelay)
                        {
                            this.DelayManager.AddCommand(command);
                        }
                        else if (isComplement && command is IAdvCommandControlComplement)
                        {
                            ((IAdvCommandControlComplement)command).ExecuteByComplement(this.engine);
                        }
                        else
                        {
                            isNextExecute = command.Execute(this.engine);
                        }
                        break;
                }
                if (commands != this.scenarioCommands[this.CurrentScene])
                {
                    return;
                }
                if (this.CommandIndex >= commands.Count)
                {
                    if (isNextExecute)
                    {
                        this.engine.EndScenario();
                    }
                    else
                    {
                        this.isEnd = true;
                    }
                    break;
                }
            }
        }

        internal void Init(AdvMainEngine engine)
        {
            this.engine = engine;
            this.DelayManager = new AdvDelayManager(engine);
        }

        internal void Start(Dictionary<string, List<AdvCommandBase>> scenario)
        {
            this.statusManager = this.engine.StatusManager;
            this.scenarioCommands = scenario;
            this.CurrentScene = string.Empty;
            this.CommandIndex = 0;
            // a scenario without any command (a blank text) ends at once, as an empty scene does (JumpScene)
            this.isEnd = true;
            foreach (List<AdvCommandBase> commands in scenario.Values)
            {
                this.isEnd &= commands.Count == 0;
            }
            this.isDelay = false;
        }

        internal void Next()
        {
            this.ExecuteNextCommand(false);
        }

        internal void SetDelay(bool delay, float time)
        {
            this.isDelay = delay;
            if (delay)
            {
                this.DelayManager.SetDelay(time);
            }
        }

        internal bool JumpScene(string scene)
        {
            if (!this.scenarioCommands.ContainsKey(scene))
            {
                return false;
            }
            this.CurrentScene = scene;
            this.CommandIndex = 0;
            this.isEnd = this.scenarioCommands[scene].Count == 0;
            return true;
        }
    }
}
