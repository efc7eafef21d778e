// Stands in for Unity's UnityEngine.Playables.PlayableGraph: an Animator's graph, with one root playable
// that reports the time of the current state.
namespace UnityEngine.Playables
{
    public struct PlayableGraph
    {
        private readonly double time;

        internal PlayableGraph(double time)
        {
            this.time = time;
        }

        public int rootPlayableCount
        {
            get { return 1; }
        }

        public Playable GetRootPlayable(int index)
        {
            return new Playable(this.time);
        }
    }
}
