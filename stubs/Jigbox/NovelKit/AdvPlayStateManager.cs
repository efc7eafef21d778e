// Stands in for Jigbox.NovelKit.AdvPlayStateManager: the wait states of the scenario as bits (click, sound,
// auto-play timer, time, choice); the engine runs the next command only while no state waits. Reserved states
// take effect when the shown text ends.
namespace Jigbox.NovelKit
{
    public class AdvPlayStateManager
    {
        public static class PlayState
        {
            public const int None = 0;
            public const int Select = 1;
            public const int WaitClick = 2;
            public const int WaitSound = 4;
            public const int WaitAuto = 8;
            public const int WaitTime = 16;
        }

        protected AdvScenarioStatusManager statusManager;

        protected int state;

        protected int reservationState;

        private float waitTimeLeft;

        public AdvPlayStateManager(AdvScenarioStatusManager statusManager)
        {
            this.statusManager = statusManager;
        }

        public bool IsExecute
        {
            get { return this.state == PlayState.None; }
        }

        public bool IsWait(int state, bool isReservation = false)
        {
            return ((isReservation ? this.reservationState : this.state) & state) != 0;
        }

        public void Wait(int state, bool isReservation = false)
        {
            if (isReservation)
            {
                this.reservationState |= state;
            }
            else
            {
                this.state |= state;
            }
        }

        public virtual void WaitRelease(int state, bool isReservation = false)
        {
            if (isReservation)
            {
                this.reservationState &= ~state;
            }
            else
            {
                this.state &= ~state;
            }
        }

        public void WaitTime(float time)
        {
            this.waitTimeLeft = time;
            this.Wait(PlayState.WaitTime);
        }

        public void OnEndSound()
        {
            this.WaitRelease(PlayState.WaitSound);
            this.WaitRelease(PlayState.WaitSound, true);
        }

        internal void ApplyReservation()
        {
            this.state |= this.reservationState;
            this.reservationState = PlayState.None;
        }

        internal void Update(float deltaTime)
        {
            if (this.IsWait(PlayState.WaitTime))
            {
                this.waitTimeLeft -= deltaTime;
                if (this.waitTimeLeft <= 0f)
                {
                    this.WaitRelease(PlayState.WaitTime);
                }
            }
        }
    }
}
