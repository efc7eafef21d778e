// Stands in for Unity's UnityEngine.Playables.Playable: a node of a playable graph with its local time.
namespace UnityEngine.Playables
{
    public struct Playable
    {
        internal Playable(double time)
        {
            this.time = time;
        }

        public double time { get; private set; }
    }
}
