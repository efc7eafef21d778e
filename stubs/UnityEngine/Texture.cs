// Stands in for Unity's UnityEngine.Texture: a blank image of a given size (art is blank here).
namespace UnityEngine
{
    public abstract class Texture : Object
    {
        internal int widthValue = 1;
        internal int heightValue = 1;

        public virtual int width
        {
            get { return this.widthValue; }
            set { this.widthValue = value; }
        }

        public virtual int height
        {
            get { return this.heightValue; }
            set { this.heightValue = value; }
        }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        public TextureWrapMode wrapMode { get; set; }
    }
}
