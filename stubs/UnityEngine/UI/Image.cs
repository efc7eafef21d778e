// Stands in for Unity's UnityEngine.UI.Image: shows a sprite (blank here) with fill settings.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private Type m_Type;

        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        public Sprite sprite
        {
            get { return this.m_Sprite; }
            set
            {
                this.m_Sprite = value;
                this.SetAllDirty();
            }
        }

        public Type type
        {
            get { return this.m_Type; }
            set
            {
                this.m_Type = value;
                this.SetVerticesDirty();
            }
        }

        public override Texture mainTexture
        {
            get { return this.m_Sprite == null ? null : this.m_Sprite.texture; }
        }
    }
}
