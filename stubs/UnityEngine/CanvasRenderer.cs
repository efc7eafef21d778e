// Stands in for Unity's UnityEngine.CanvasRenderer: the per-graphic renderer of a canvas (keeps alpha and colour).
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        private float alpha = 1f;
        private Color color = Color.white;

        public void SetAlpha(float alpha)
        {
            this.alpha = alpha;
        }

        public Color GetColor()
        {
            return this.color;
        }

        public void SetColor(Color color)
        {
            this.color = color;
        }
    }
}
