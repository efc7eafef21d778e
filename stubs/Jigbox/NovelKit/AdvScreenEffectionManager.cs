// Stands in for the NovelKit screen effection manager: turns the scenario's screen effects on and off.
using System.Collections.Generic;

namespace Jigbox.NovelKit
{
    public class AdvScreenEffectionManager
    {
        private readonly List<AdvObjectScreenEffection> effections = new List<AdvObjectScreenEffection>();
        private bool enable = true;

        public bool Enable
        {
            get { return this.enable; }
            set
            {
                this.enable = value;
                foreach (AdvObjectScreenEffection effection in this.effections)
                {
                    if (effection != null)
                    {
                        effection.enabled = value;
                        if (!value)
                        {
                            effection.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        internal void Add(AdvObjectScreenEffection effection)
        {
            this.effections.Add(effection);
        }
    }
}
