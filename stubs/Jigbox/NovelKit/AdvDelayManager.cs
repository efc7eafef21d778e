// Stands in for Jigbox.NovelKit.AdvDelayManager: commands held between "delay<TAB>seconds" and "enddelay"; they
// run when the delay has passed, or at once when the player skips ahead.
using System.Collections.Generic;

namespace Jigbox.NovelKit
{
    public class AdvDelayManager
    {
        private readonly List<AdvCommandBase> commands = new List<AdvCommandBase>();
        private readonly AdvMainEngine engine;
        private float timeLeft;

        public AdvDelayManager(AdvMainEngine engine)
        {
            this.engine = engine;
        }

        public void AddCommand(AdvCommandBase command)
        {
            this.commands.Add(command);
        }

        public void EndAll()
        {
            List<AdvCommandBase> held = new List<AdvCommandBase>(this.commands);
            this.commands.Clear();
            foreach (AdvCommandBase command in held)
            {
                command.Execute(this.engine);
            }
        }

        internal void SetDelay(float time)
        {
            this.timeLeft = time;
        }

        internal void Update(float deltaTime)
        {
            if (this.commands.Count == 0)
            {
                return;
            }
            this.timeLeft -= deltaTime;
            if (this.timeLeft <= 0f)
            {
                this.EndAll();
            }
        }
    }
}
