// Stands in for Unity's UnityEngine.UI.RawImage: shows a texture (blank here).
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [SerializeField]
        private Texture m_Texture;

        public Texture texture
        {
            get { return this.m_Texture; }
            set
            {
                this.m_Texture = value;
                this.SetVerticesDirty();
            }
        }

        public override Texture mainTexture
        {
            get { return this.m_Texture; }
        }
    }
}
