/*
 * Keeps an undrawn copy of one drawable's mesh and tests whether a point lies inside it. Vertices
 * and bounds are refreshed only when the model reports moved vertices. The controller reads these
 * bounds for its box collider and calls the touch test on clicks.
 */
using UnityEngine;
using Live2D.Cubism.Core;

namespace Penguin.Cubism.Extends
{
    public class IdolMeshCollider : IdolRenderer
    {
        public void Setup(IdolDrawable drawable)
        {
            Drawable = drawable;
            Mesh = CreateMesh();
        }

        public override void OnUpdate(CubismDynamicDrawableData data)
        {
            if (data.IsAnyDirty == false) { return; }

            if (data.AreVertexPositionsDirty)
            {
                Mesh.vertices = data.VertexPositions;
                Mesh.RecalculateBounds();
            }
        }

        public bool OnTouchCheck(Vector3 position)
        {
            if (Mesh.vertices.Length != 4) { return false; }
            // The quad is split into triangles 0-1-2 and 0-2-3, so its four vertices must run
            // round the outline in order.
            var isHit = CrossCheck(position, Mesh.vertices[0], Mesh.vertices[1], Mesh.vertices[2])
                        || CrossCheck(position, Mesh.vertices[0], Mesh.vertices[2], Mesh.vertices[3]);
            return isHit;
        }

        private bool CrossCheck(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
        {
            var va1 = b - a;
            var va2 = p - b;
            var vb1 = c - b;
            var vb2 = p - c;
            var vc1 = a - c;
            var vc2 = p - a;

            var c1 = va1.x * va2.y - va1.y * va2.x;
            var c2 = vb1.x * vb2.y - vb1.y * vb2.x;
            var c3 = vc1.x * vc2.y - vc1.y * vc2.x;
            
            // Cross products with the same sign on all three edges mean the point is inside, for
            // either winding. A zero (point exactly on an edge) counts as a miss, and z is
            // ignored.
            return (c1 > 0 && c2 > 0 && c3 > 0) || (c1 < 0 && c2 < 0 && c3 < 0);
        }
    }
}
