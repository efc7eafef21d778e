// Stands in for Jigbox.NovelKit.AdvScenarioStatusManager: holds the scenario's wait states and play mode.
namespace Jigbox.NovelKit
{
    public class AdvScenarioStatusManager
    {
        protected AdvDelayManager delayManager;

        public AdvPlayStateManager State { get; protected set; }

        public AdvPlayModeManager Mode { get; protected set; }

        internal AdvMainEngine Engine { get; set; }

        public virtual void Init(AdvMainEngine engine)
        {
            this.delayManager = engine.Player.DelayManager;
            this.State = new AdvPlayStateManager(this);
            this.Mode = new AdvPlayModeManager(this);
            this.Mode.SetAutoPlayWait(engine.Settings.EngineSetting.AutoPlayWait);
        }
    }
}
