// Stands in for Live2D Cubism SDK's Live2D.Cubism.Core.CubismDynamicDrawableData: what of one drawable changes
// each model update (visibility, opacity, render order, vertex positions) and whether it changed.
using UnityEngine;

namespace Live2D.Cubism.Core
{
    public sealed class CubismDynamicDrawableData
    {
        public bool IsVisible { get; set; }

        public float Opacity { get; set; }

        public int RenderOrder { get; set; }

        public Vector3[] VertexPositions { get; set; }

        public bool AreVertexPositionsDirty { get; set; }

        public bool IsAnyDirty { get; set; }
    }
}
