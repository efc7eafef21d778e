// Stands in for Jigbox.NovelKit.AdvPlayModeManager: normal or auto play. In auto play a finished text goes on by
// itself after the auto-play wait.
namespace Jigbox.NovelKit
{
    public class AdvPlayModeManager
    {
        public enum PlayMode
        {
            Normal,
            Auto,
        }

        private readonly AdvScenarioStatusManager statusManager;
        private float autoPlayWait = 1f;
        private float waitLeft;

        public AdvPlayModeManager(AdvScenarioStatusManager statusManager)
        {
            this.statusManager = statusManager;
            this.Mode = PlayMode.Normal;
        }

        public PlayMode Mode { get; private set; }

        public bool IsAuto
        {
            get { return this.Mode == PlayMode.Auto; }
        }

        public void SetAutoPlayWait(float wait)
        {
            this.autoPlayWait = wait;
        }

        // Switches to the mode, or back to normal play when already in it.
        public void SwitchMode(PlayMode mode)
        {
            this.Mode = this.Mode == mode ? PlayMode.Normal : mode;
            if (!this.IsAuto)
            {
                this.statusManager.State.WaitRelease(AdvPlayStateManager.PlayState.WaitAuto);
            }
            AdvMainEngine engine = this.statusManager.Engine;
            if (engine != null && engine.UIManager != null)
            {
                engine.UIManager.NoticePlayModeChange(this.Mode);
            }
        }

        // Holds the next command for the auto-play wait.
        public void Wait()
        {
            this.waitLeft = this.autoPlayWait;
            this.statusManager.State.Wait(AdvPlayStateManager.PlayState.WaitAuto);
        }

        internal void Update(float deltaTime)
        {
            if (!this.statusManager.State.IsWait(AdvPlayStateManager.PlayState.WaitAuto))
            {
                return;
            }
            this.waitLeft -= deltaTime;
            if (this.waitLeft <= 0f)
            {
                this.statusManager.State.WaitRelease(AdvPlayStateManager.PlayState.WaitAuto);
            }
        }
    }
}
