// Stands in for Unity's UnityEngine.UI.Text: a label; keeps its text and font settings (nothing is drawn).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string m_Text = string.Empty;
        [SerializeField]
        private Font m_Font;
        [SerializeField]
        private int m_FontSize = 14;

        public virtual string text
        {
            get { return this.m_Text; }
            set
            {
                if (this.m_Text != value)
                {
                    this.m_Text = value ?? string.Empty;
                    this.SetVerticesDirty();
                    this.SetLayoutDirty();
                }
            }
        }

        public Font font
        {
            get { return this.m_Font; }
            set { this.m_Font = value; }
        }

        public int fontSize
        {
            get { return this.m_FontSize; }
            set
            {
                this.m_FontSize = value;
                this.SetVerticesDirty();
            }
        }

        public TextAnchor alignment { get; set; }

        public float lineSpacing { get; set; } = 1f;

        // Width of the text at about half an em per character, height of its lines.
        public virtual float preferredWidth
        {
            get
            {
                float widest = 0f;
                foreach (string line in this.m_Text.Split('\n'))
                {
                    widest = Mathf.Max(widest, line.Length * this.m_FontSize * 0.5f);
                }
                return widest;
            }
        }

        public virtual float preferredHeight
        {
            get { return this.m_Text.Split('\n').Length * this.m_FontSize * this.lineSpacing; }
        }
    }
}
