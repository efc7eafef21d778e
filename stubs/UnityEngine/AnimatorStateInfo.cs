// Stands in for Unity's UnityEngine.AnimatorStateInfo: the current state of an Animator layer. Before any state
// is entered the animator stands in its controller's default state, which a blank controller takes to be the
// first state asked for; once a state's clip has ended, it is also the state that holds its end.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string name;
        private readonly Animator animator;

        internal AnimatorStateInfo(string name, float normalizedTime, float length, Animator animator = null)
        {
            this.name = name;
            this.animator = animator;
            this.normalizedTime = normalizedTime;
            this.length = length;
        }

        public float normalizedTime { get; private set; }

        public float length { get; private set; }

        public bool IsName(string name)
        {
            if (this.name.Length == 0 && this.animator != null && !string.IsNullOrEmpty(name))
            {
                this.animator.EnterDefault(name);
                return true;
            }
            // A state whose clip has ended has gone on to the state that holds its end, named after it
            // ("fadeout" -> "fadeoutstay").
            return this.name == name || (this.name.Length > 0 && name.EndsWith("." + this.name))
                || (this.normalizedTime >= 1f && this.name.Length > 0 && name.StartsWith(this.name, System.StringComparison.Ordinal));
        }
    }
}
