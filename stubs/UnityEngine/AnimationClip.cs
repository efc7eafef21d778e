// Stands in for Unity's UnityEngine.AnimationClip: a clip asset; here each lasts Animator.StateLength.
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length
        {
            get { return Animator.StateLength; }
        }
    }
}
