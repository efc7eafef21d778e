// Stands in for Jigbox.Components.BasicButton: a ButtonBase that tints its graphics with DisableColor while it is
// not Clickable.
using UnityEngine;
using UnityEngine.UI;

namespace Jigbox.Components
{
    public class BasicButton : ButtonBase
    {
        private Graphic[] graphics = new Graphic[0];
        private Color[] colors = new Color[0];
        private bool registered;

        [SerializeField]
        private Color disableColor = new Color(0.5f, 0.5f, 0.5f, 1f);

        [SerializeField]
        private bool isSyncColor = true;

        public Color DisableColor
        {
            get { return this.disableColor; }
            set
            {
                this.disableColor = value;
                this.ApplyColor();
            }
        }

        public bool IsSyncColor
        {
            get { return this.isSyncColor; }
            set { this.isSyncColor = value; }
        }

        public override bool Clickable
        {
            get { return base.Clickable; }
            set
            {
                base.Clickable = value;
                this.ApplyColor();
            }
        }

        public void RefreshRegisteredColor()
        {
            this.graphics = this.GetComponentsInChildren<Graphic>(true);
            this.colors = new Color[this.graphics.Length];
            for (int i = 0; i < this.graphics.Length; i++)
            {
                this.colors[i] = this.graphics[i].color;
            }
            this.registered = true;
        }

        private void ApplyColor()
        {
            if (!this.isSyncColor)
            {
                return;
            }
            if (!this.registered)
            {
                this.RefreshRegisteredColor();
            }
            for (int i = 0; i < this.graphics.Length; i++)
            {
                if (this.graphics[i] != null)
                {
                    this.graphics[i].color = this.Clickable ? this.colors[i] : this.colors[i] * this.disableColor;
                }
            }
        }
    }
}
