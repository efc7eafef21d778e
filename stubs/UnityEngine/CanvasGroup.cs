// Stands in for Unity's UnityEngine.CanvasGroup: alpha and input switches for a UI subtree.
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

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;

        public bool ignoreParentGroups { get; set; }
    }
}
