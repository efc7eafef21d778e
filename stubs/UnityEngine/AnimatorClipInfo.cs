// Stands in for Unity's UnityEngine.AnimatorClipInfo: a clip playing in an Animator layer.
namespace UnityEngine
{
    public struct AnimatorClipInfo
    {
        internal AnimatorClipInfo(AnimationClip clip)
        {
            this.clip = clip;
        }

        public AnimationClip clip { get; private set; }
    }
}
