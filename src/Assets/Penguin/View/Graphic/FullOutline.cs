/*
 * An outline effect that copies the glyph mesh drawCost times, each copy offset around an ellipse
 * with radii from effectDistance, and draws the unshifted mesh last.
 */
using System.Collections.Generic;

namespace Penguin.View.Graphic {
    public class FullOutline : UnityEngine.UI.Shadow {
        [UnityEngine.SerializeField]
        int drawCost = 8;

        List<UnityEngine.UIVertex> verts = new List<UnityEngine.UIVertex>();

        protected FullOutline() {
        }

        public override void ModifyMesh(UnityEngine.UI.VertexHelper vh) {
            if (!IsActive())
                return;

            verts.Clear();
            vh.GetUIVertexStream(verts);

            var start = 0;
            var end = verts.Count;
            // Passes fall at evenly spaced angles: with 8 passes, pass 2 (90°) offsets by (0,
            // effectDistance.y).
            for (int i = 0; i < drawCost; i++) {
                ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count,
                    effectDistance.x * UnityEngine.Mathf.Cos(i * (2.0f * UnityEngine.Mathf.PI) / drawCost), 
                    effectDistance.y * UnityEngine.Mathf.Sin(i * (2.0f * UnityEngine.Mathf.PI) / drawCost)
                );
                // Each pass offsets and recolors the range in place and appends fresh copies, so
                // the next pass works on those copies and the final range stays unshifted on top.
                start = end;
                end = verts.Count;
            }

            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
            verts.Clear();
        }
    }
}
