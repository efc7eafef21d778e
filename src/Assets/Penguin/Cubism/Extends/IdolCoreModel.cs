using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Live2D.Cubism.Core;

namespace Penguin.Cubism.Extends
{
    /// <summary>
    /// Cubism Core のモデル(アンマネージドメモリ上の moc と model)を持ち、パラメータを反映して更新する
    /// </summary>
    public class IdolCoreModel
    {
        private const int MocAlignment = 64;
        private const int ModelAlignment = 16;

        private const byte IsVisibleFlag = 1 << 0;
        private const byte VisibilityDidChangeFlag = 1 << 1;
        private const byte OpacityDidChangeFlag = 1 << 2;
        private const byte DrawOrderDidChangeFlag = 1 << 3;
        private const byte RenderOrderDidChangeFlag = 1 << 4;
        private const byte VertexPositionsDidChangeFlag = 1 << 5;

        private IntPtr mocMemory;
        private IntPtr modelMemory;

        public IntPtr UnmanagedModel { get; private set; }

        public CubismDynamicDrawableData[] DynamicDrawableData { get; private set; }

        [DllImport("Live2DCubismCore")]
        private static extern IntPtr csmReviveMocInPlace(IntPtr address, uint size);

        [DllImport("Live2DCubismCore")]
        private static extern uint csmGetSizeofModel(IntPtr moc);

        [DllImport("Live2DCubismCore")]
        private static extern IntPtr csmInitializeModelInPlace(IntPtr moc, IntPtr address, uint size);

        [DllImport("Live2DCubismCore")]
        private static extern void csmUpdateModel(IntPtr model);

        [DllImport("Live2DCubismCore")]
        private static extern void csmResetDrawableDynamicFlags(IntPtr model);

        [DllImport("Live2DCubismCore")]
        private static unsafe extern float* csmGetParameterValues(IntPtr model);

        [DllImport("Live2DCubismCore")]
        private static unsafe extern float* csmGetPartOpacities(IntPtr model);

        [DllImport("Live2DCubismCore")]
        private static extern int csmGetDrawableCount(IntPtr model);

        [DllImport("Live2DCubismCore")]
        private static unsafe extern byte* csmGetDrawableDynamicFlags(IntPtr model);

        [DllImport("Live2DCubismCore")]
        private static unsafe extern float* csmGetDrawableOpacities(IntPtr model);

        [DllImport("Live2DCubismCore")]
        private static unsafe extern int* csmGetDrawableRenderOrders(IntPtr model);

        [DllImport("Live2DCubismCore")]
        private static unsafe extern int* csmGetDrawableVertexCounts(IntPtr model);

        [DllImport("Live2DCubismCore")]
        private static unsafe extern Vector2** csmGetDrawableVertexPositions(IntPtr model);

        public IdolCoreModel(CubismMoc mocAsset)
        {
            var bytes = mocAsset.Bytes;
            mocMemory = Marshal.AllocHGlobal(bytes.Length + MocAlignment);
            var mocAddress = Align(mocMemory, MocAlignment);
            Marshal.Copy(bytes, 0, mocAddress, bytes.Length);
            var moc = csmReviveMocInPlace(mocAddress, (uint)bytes.Length);

            var modelSize = csmGetSizeofModel(moc);
            modelMemory = Marshal.AllocHGlobal((int)modelSize + ModelAlignment);
            UnmanagedModel = csmInitializeModelInPlace(moc, Align(modelMemory, ModelAlignment), modelSize);
            csmUpdateModel(UnmanagedModel);

            DynamicDrawableData = new CubismDynamicDrawableData[csmGetDrawableCount(UnmanagedModel)];
            for (var i = 0; i < DynamicDrawableData.Length; i++)
            {
                DynamicDrawableData[i] = new CubismDynamicDrawableData();
            }
            ReadDynamicDrawableData(true);
        }

        public unsafe void UpdateParametersAndParts(IdolParameter[] parameters, IdolPart[] parts)
        {
            var parameterValues = csmGetParameterValues(UnmanagedModel);
            foreach (var parameter in parameters)
            {
                parameterValues[parameter.UnmanagedIndex] = parameter.Value;
            }
            var partOpacities = csmGetPartOpacities(UnmanagedModel);
            foreach (var part in parts)
            {
                partOpacities[part.UnmanagedIndex] = part.Value;
            }

            csmResetDrawableDynamicFlags(UnmanagedModel);
            csmUpdateModel(UnmanagedModel);
            ReadDynamicDrawableData(false);
        }

        public void ReleaseUnmanaged()
        {
            UnmanagedModel = IntPtr.Zero;
            if (modelMemory != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(modelMemory);
                modelMemory = IntPtr.Zero;
            }
            if (mocMemory != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(mocMemory);
                mocMemory = IntPtr.Zero;
            }
        }

        private unsafe void ReadDynamicDrawableData(bool all)
        {
            var flags = csmGetDrawableDynamicFlags(UnmanagedModel);
            var opacities = csmGetDrawableOpacities(UnmanagedModel);
            var renderOrders = csmGetDrawableRenderOrders(UnmanagedModel);
            var vertexCounts = csmGetDrawableVertexCounts(UnmanagedModel);
            var vertexPositions = csmGetDrawableVertexPositions(UnmanagedModel);
            var changedMask = VisibilityDidChangeFlag | OpacityDidChangeFlag | DrawOrderDidChangeFlag
                              | RenderOrderDidChangeFlag | VertexPositionsDidChangeFlag;

            for (var i = 0; i < DynamicDrawableData.Length; i++)
            {
                var data = DynamicDrawableData[i];
                var flag = flags[i];
                data.IsVisible = (flag & IsVisibleFlag) != 0;
                data.Opacity = opacities[i];
                data.RenderOrder = renderOrders[i];
                data.AreVertexPositionsDirty = all || (flag & VertexPositionsDidChangeFlag) != 0;
                data.IsAnyDirty = all || (flag & changedMask) != 0;

                if (data.AreVertexPositionsDirty)
                {
                    var count = vertexCounts[i];
                    if (data.VertexPositions == null || data.VertexPositions.Length != count)
                    {
                        data.VertexPositions = new Vector3[count];
                    }
                    for (var v = 0; v < count; v++)
                    {
                        data.VertexPositions[v] = new Vector3(vertexPositions[i][v].x, vertexPositions[i][v].y, 0f);
                    }
                }
            }
        }

        private static IntPtr Align(IntPtr address, int alignment)
        {
            var value = address.ToInt64();
            return new IntPtr((value + alignment - 1) / alignment * alignment);
        }
    }
}
