// Stands in for Unity's UnityEngine.AnimatorStateInfo: the current state of an Animator layer; once its clip
// has ended, also the state that holds its end.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string name;

        internal AnimatorStateInfo(string name, float normalizedTime, float length)
        {
            this.name = name;
            this.normalizedTime = normalizedTime;
            this.length = length;
        }

        public float normalizedTime { get; private set; }

        public float length { get; private set; }

        public bool IsName(string name)
        {
            // A state whose clip has ended has gone on to the state that holds its end, named after it
            // ("fadeout" -> "fadeoutstay").
            return this.name == name || (this.name.Length > 0 && name.EndsWith("." + this.name))
                || (this.normalizedTime >= 1f && this.name.Length > 0 && name.StartsWith(this.name, System.StringComparison.Ordinal));
        }
    }
}
