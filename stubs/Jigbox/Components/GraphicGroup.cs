// Stands in for Jigbox.Components.GraphicGroup: tints every graphic under it at once and restores their colours.
using UnityEngine;
using UnityEngine.UI;

namespace Jigbox.Components
{
    public class GraphicGroup : MonoBehaviour
    {
        private Graphic[] graphics;
        private Color[] colors;

        public void SetColorMultiply(Color color)
        {
            this.SetColorMultiply(color, 1f);
        }

        public void SetColorMultiply(Color color, float alpha)
        {
            color.a *= alpha;
            this.Register();
            for (int i = 0; i < this.graphics.Length; i++)
            {
                if (this.graphics[i] != null)
                {
                    this.graphics[i].color = this.colors[i] * color;
                }
            }
        }

        public void ResetColor()
        {
            this.Register();
            for (int i = 0; i < this.graphics.Length; i++)
            {
                if (this.graphics[i] != null)
                {
                    this.graphics[i].color = this.colors[i];
                }
            }
        }

        private void Register()
        {
            if (this.graphics != null)
            {
                return;
            }
            this.graphics = this.GetComponentsInChildren<Graphic>(true);
            this.colors = new Color[this.graphics.Length];
            for (int i = 0; i < this.graphics.Length; i++)
            {
                this.colors[i] = this.graphics[i].color;
            }
        }
    }
}
