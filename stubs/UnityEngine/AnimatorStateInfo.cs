// Stands in for Unity's UnityEngine.AnimatorStateInfo: the current state of an Animator layer.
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
            return this.name == name || (this.name.Length > 0 && name.EndsWith("." + this.name));
        }
    }
}
