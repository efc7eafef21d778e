// Stands in for Unity's UnityEngine.UI.Shadow: adds an offset copy of the mesh in the effect colour.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Shadow : BaseMeshEffect
    {
        [SerializeField]
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField]
        private Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField]
        private bool m_UseGraphicAlpha = true;

        protected Shadow()
        {
        }

        public Color effectColor
        {
            get { return this.m_EffectColor; }
            set { this.m_EffectColor = value; }
        }

        public Vector2 effectDistance
        {
            get { return this.m_EffectDistance; }
            set { this.m_EffectDistance = value; }
        }

        // Copies verts[start..end) to the end of the list, shifted by (x, y) and tinted.
        protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            for (int i = start; i < end; i++)
            {
                UIVertex v = verts[i];
                verts.Add(v);
                v.position = new Vector3(v.position.x + x, v.position.y + y, v.position.z);
                Color32 c = color;
                if (this.m_UseGraphicAlpha)
                {
                    c.a = (byte)(c.a * verts[i].color.a / 255);
                }
                v.color = c;
                verts[i] = v;
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!this.IsActive())
            {
                return;
            }
            List<UIVertex> verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            this.ApplyShadowZeroAlloc(verts, this.effectColor, 0, verts.Count, this.effectDistance.x, this.effectDistance.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }
}
