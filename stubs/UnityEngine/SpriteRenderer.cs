// Stands in for Unity's UnityEngine.SpriteRenderer: shows a sprite with a tint (nothing is drawn).
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        private Sprite spriteValue;

        // a blank scene object's renderer shows the blank sprite its designer gave it
        public Sprite sprite
        {
            get
            {
                if (this.spriteValue == null && this.gameObject.placeholder)
                {
                    this.spriteValue = new Sprite();
                }
                return this.spriteValue;
            }
            set { this.spriteValue = value; }
        }

        public Color color { get; set; } = Color.white;
    }
}
