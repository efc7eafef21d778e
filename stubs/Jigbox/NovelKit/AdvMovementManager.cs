// Stands in for Jigbox.NovelKit.AdvMovementManager: the running movements of scenario objects, which the
// player finishes at once when it skips ahead.
using System.Collections.Generic;
using Jigbox.Tween;

namespace Jigbox.NovelKit
{
    public class AdvMovementManager
    {
        private readonly List<ITween<UnityEngine.Vector3>> movements = new List<ITween<UnityEngine.Vector3>>();

        internal void Add(ITween<UnityEngine.Vector3> movement)
        {
            this.movements.RemoveAll(m => m.State != TweenState.Working);
            this.movements.Add(movement);
        }

        public void EndAll()
        {
            foreach (ITween<UnityEngine.Vector3> movement in this.movements.ToArray())
            {
                movement.Complete();
            }
            this.movements.Clear();
        }
    }
}
