using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Penguin.Cubism.Extends
{
    /// <summary>
    /// モデルの描画単位(メッシュ)ひとつ分の静的な情報
    /// </summary>
    public class IdolDrawable
    {
        public string Id { get; private set; }
        public int UnmanagedIndex { get; private set; }
        public Vector3[] VertexPositions { get; private set; }
        public Vector2[] VertexUvs { get; private set; }
        public int[] Indices { get; private set; }
        public int[] MaskIndices { get; private set; }

        [DllImport("Live2DCubismCore")]
        private static unsafe extern IntPtr* csmGetDrawableIds(IntPtr model);

        [DllImport("Live2DCubismCore")]
        private static unsafe extern int* csmGetDrawableVertexCounts(IntPtr model);

        [DllImport("Live2DCubismCore")]
        private static unsafe extern Vector2** csmGetDrawableVertexPositions(IntPtr model);

        [DllImport("Live2DCubismCore")]
        private static unsafe extern Vector2** csmGetDrawableVertexUvs(IntPtr model);

        [DllImport("Live2DCubismCore")]
        private static unsafe extern int* csmGetDrawableIndexCounts(IntPtr model);

        [DllImport("Live2DCubismCore")]
        private static unsafe extern ushort** csmGetDrawableIndices(IntPtr model);

        [DllImport("Live2DCubismCore")]
        private static unsafe extern int* csmGetDrawableMaskCounts(IntPtr model);

        [DllImport("Live2DCubismCore")]
        private static unsafe extern int** csmGetDrawableMasks(IntPtr model);

        public unsafe void Setup(IntPtr unmanagedModel, int index)
        {
            UnmanagedIndex = index;
            Id = Marshal.PtrToStringAnsi(csmGetDrawableIds(unmanagedModel)[index]);

            var vertexCount = csmGetDrawableVertexCounts(unmanagedModel)[index];
            var positions = csmGetDrawableVertexPositions(unmanagedModel)[index];
            var uvs = csmGetDrawableVertexUvs(unmanagedModel)[index];
            VertexPositions = new Vector3[vertexCount];
            VertexUvs = new Vector2[vertexCount];
            for (var i = 0; i < vertexCount; i++)
            {
                VertexPositions[i] = new Vector3(positions[i].x, positions[i].y, 0f);
                VertexUvs[i] = uvs[i];
            }

            var indexCount = csmGetDrawableIndexCounts(unmanagedModel)[index];
            var indices = csmGetDrawableIndices(unmanagedModel)[index];
            Indices = new int[indexCount];
            for (var i = 0; i < indexCount; i++)
            {
                Indices[i] = indices[i];
            }

            var maskCount = csmGetDrawableMaskCounts(unmanagedModel)[index];
            var masks = csmGetDrawableMasks(unmanagedModel)[index];
            MaskIndices = new int[maskCount];
            for (var i = 0; i < maskCount; i++)
            {
                MaskIndices[i] = masks[i];
            }
        }
    }
}
