// Stands in for Unity's UnityEngine.Sprite: a region of a texture.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Sprite()
        {
            this.texture = new Texture2D(1, 1);
            this.rect = new Rect(0f, 0f, 1f, 1f);
            this.pivot = new Vector2(0.5f, 0.5f);
        }

        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public Vector2 pivot { get; private set; }

        public Vector4 border { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pivot = pivot;
            return s;
        }
    }
}
