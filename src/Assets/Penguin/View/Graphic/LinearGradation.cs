/*
 * Recolors a UI graphic with a vertical gradient. ModifyMesh reads the vertex stream, finds the
 * highest and lowest y, then sets each vertex color from its relative height and rebuilds the mesh
 * as triangles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Graphic
{
    public class LinearGradation : BaseMeshEffect
    {
        [SerializeField] private Color32  color1 = Color.white;
        [SerializeField] private Color32  color2 = Color.black;

        public LinearGradation() {}

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
            {
                return;
            }

            // Starting at opposite extremes lets the first vertex set both bounds.
            var top    = Single.MinValue;
            var bottom = Single.MaxValue;

            var vertices = new List<UIVertex>();
            vh.GetUIVertexStream(vertices);

            for (var i = 0; i < vertices.Count; i++)
            {
                float y;
                var v = vertices[i];
                y = v.position.y;
                top = Math.Max(top, y);
                bottom = Math.Min(bottom, y);
            }

            var height = top - bottom;
            for (var i = 0; i < vertices.Count; i++)
            {
                var v = vertices[i];
                // blend is 0 at the bottom and 1 at the top: with bottom 0 and top 40, y 10 gives
                // 0.25, a quarter of the way from color1 to color2.
                var blend = (v.position.y - bottom) / height;
                v.color = Color.Lerp(this.color1, this.color2, blend);
                vertices[i] = v;
            }

            vh.Clear();
            vh.AddUIVertexTriangleStream(vertices);
        }
    }
}
