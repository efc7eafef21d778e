// Stands in for Unity's UnityEngine.UI.RawImage: shows a texture (blank here).
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [SerializeField]
        private Texture m_Texture;
        [SerializeField]
        private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get { return this.m_Texture; }
            set
            {
                this.m_Texture = value;
                this.SetVerticesDirty();
            }
        }

        public Rect uvRect
        {
            get { return this.m_UVRect; }
            set
            {
                this.m_UVRect = value;
                this.SetVerticesDirty();
            }
        }

        public override Texture mainTexture
        {
            get { return this.m_Texture; }
        }

        public override void SetNativeSize()
        {
            if (this.m_Texture != null)
            {
                this.rectTransform.sizeDelta = new Vector2(this.m_Texture.width, this.m_Texture.height);
            }
        }
    }
}
