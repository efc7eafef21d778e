// Stands in for Unity's UnityEngine.UI.Image: shows a sprite (blank here) with fill settings.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private Type m_Type;
        [SerializeField]
        private float m_FillAmount = 1f;

        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        public enum FillMethod
        {
            Horizontal = 0,
            Vertical = 1,
            Radial90 = 2,
            Radial180 = 3,
            Radial360 = 4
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

        public Sprite overrideSprite
        {
            get { return this.m_Sprite; }
            set { this.sprite = value; }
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

        public FillMethod fillMethod { get; set; }

        public int fillOrigin { get; set; }

        public bool fillClockwise { get; set; } = true;

        public bool preserveAspect { get; set; }

        public float fillAmount
        {
            get { return this.m_FillAmount; }
            set
            {
                this.m_FillAmount = Mathf.Clamp01(value);
                this.SetVerticesDirty();
            }
        }

        public override Texture mainTexture
        {
            get { return this.m_Sprite == null ? null : this.m_Sprite.texture; }
        }

        public override void SetNativeSize()
        {
            if (this.m_Sprite != null)
            {
                this.rectTransform.sizeDelta = new Vector2(this.m_Sprite.rect.width, this.m_Sprite.rect.height);
            }
        }
    }
}
