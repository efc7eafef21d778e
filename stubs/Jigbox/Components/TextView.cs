// Stands in for Jigbox.Components.TextView: a rich text label. Keeps its text, font size and alignment and
// measures the text as laid out in monospaced cells of the font size (tags such as <color> are not counted).
using System;
using System.Text.RegularExpressions;
using Jigbox.TextView;
using UnityEngine;
using UnityEngine.UI;

namespace Jigbox.Components
{
    public class TextView : MaskableGraphic
    {
        private static readonly Regex Tags = new Regex("<[^>]*>");

        [SerializeField]
        private string text = string.Empty;

        [SerializeField]
        private int fontSize = 24;

        [SerializeField]
        private TextAlign alignment = TextAlign.Left;

        private int visibleLength = -1;

        public string Text
        {
            get { return this.text; }
            set
            {
                this.text = value ?? string.Empty;
                this.SetLayoutDirty();
            }
        }

        public int FontSize
        {
            get { return this.fontSize; }
            set
            {
                this.fontSize = value;
                this.SetLayoutDirty();
            }
        }

        // How many characters are shown (all when never set).
        public int VisibleLength
        {
            get { return this.visibleLength < 0 ? this.TextLength : this.visibleLength; }
            set { this.visibleLength = value; }
        }

        // The index of the last character shown.
        public int VisibleMaxIndex
        {
            get { return Math.Min(this.VisibleLength, this.TextLength) - 1; }
        }

        internal int TextLength
        {
            get { return Tags.Replace(this.text, string.Empty).Length; }
        }

        public TextAlign Alignment
        {
            get { return this.alignment; }
            set { this.alignment = value; }
        }

        public float GetPreferredWidth()
        {
            return this.GetPreferredWidth(PreferredWidthType.AllLogicalLine);
        }

        public float GetPreferredWidth(PreferredWidthType type)
        {
            string[] lines = this.Lines();
            int count = type == PreferredWidthType.FirstLine ? Math.Min(1, lines.Length) : lines.Length;
            int longest = 0;
            for (int i = 0; i < count; i++)
            {
                longest = Math.Max(longest, lines[i].Length);
            }
            return longest * this.fontSize;
        }

        public float GetPreferredHeight()
        {
            return this.GetPreferredHeight(PreferredHeightType.AllLine);
        }

        public float GetPreferredHeight(PreferredHeightType type)
        {
            float width = this.rectTransform != null ? this.rectTransform.rect.width : 0f;
            int perLine = width >= this.fontSize && this.fontSize > 0 ? (int)(width / this.fontSize) : int.MaxValue;
            int count = 0;
            foreach (string line in this.Lines())
            {
                count += Math.Max(1, (line.Length + perLine - 1) / perLine);
            }
            return count * this.fontSize;
        }

        private string[] Lines()
        {
            return Tags.Replace(this.text, string.Empty).Split('\n');
        }
    }
}
