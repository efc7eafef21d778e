/*
 * Base for the per-drawable components. It holds the drawable, its mesh, its texture and a sort
 * offset, declares empty update and mask hooks for subclasses to override, and builds the starting
 * mesh from the drawable's data.
 */
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using Live2D.Cubism.Core;

namespace Penguin.Cubism.Extends
{
    public class IdolRenderer : MonoBehaviour
    {
        public Texture2D MainTexture { get; protected set; }
        public IdolDrawable Drawable { get; protected set; }
        public Mesh Mesh { get; protected set; }
        public int Order { get; set; }

        [DllImport("Live2DCubismCore")]
        private static extern unsafe int* csmGetDrawableMaskCounts(System.IntPtr model);

        [DllImport("Live2DCubismCore")]
        private static extern unsafe int** csmGetDrawableMasks(System.IntPtr model);
        
        public virtual void OnUpdate(CubismDynamicDrawableData data)
        {
        }

        public virtual void OnMaskPropertiesDidChange(IdolMaskMaskedJunction junction)
        {
        }

        protected Mesh CreateMesh()
        {
            var mesh = new Mesh();
            mesh.name = Drawable.Id;

            mesh.vertices = Drawable.VertexPositions;
            mesh.uv = Drawable.VertexUvs;
            mesh.triangles = Drawable.Indices;
            // Drawable must be set before this runs. Every vertex starts white, and MarkDynamic
            // suits a mesh whose vertices are replaced on updates.
            mesh.colors = mesh.vertices.Select(x => Color.white).ToArray();
            mesh.MarkDynamic();
            mesh.RecalculateBounds();

            return mesh;
        }
    }
}
