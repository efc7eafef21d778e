// Stands in for Unity's UnityEngine.CanvasGroup: the alpha of a UI subtree.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        private float alphaValue = 1f;

        public float alpha
        {
            get { return this.alphaValue; }
            set { this.alphaValue = Mathf.Clamp01(value); }
        }
    }
}
