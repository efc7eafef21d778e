using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Penguin.Cubism.Extends
{
    /// <summary>
    /// マスクを使う描画をマスクの組ごとにまとめ、共有のマスクテクスチャ上のタイルと座標変換を渡す
    /// </summary>
    public class IdolMaskController
    {
        private const int MaskTextureSize = 1024;

        private RenderTexture maskTexture;
        private List<IdolMaskMaskedJunction> junctions = new List<IdolMaskMaskedJunction>();

        public IdolMaskController(IdolRenderer[] renderers)
        {
            var groups = renderers
                .Where(x => x.Drawable.MaskIndices.Length > 0)
                .GroupBy(x => string.Join(",", x.Drawable.MaskIndices.OrderBy(i => i).Select(i => i.ToString()).ToArray()))
                .ToArray();
            if (groups.Length == 0)
            {
                return;
            }

            maskTexture = new RenderTexture(MaskTextureSize, MaskTextureSize, 0);
            var columns = Mathf.CeilToInt(Mathf.Sqrt(groups.Length));
            for (var i = 0; i < groups.Length; i++)
            {
                var maskeds = groups[i].ToArray();
                var junction = new IdolMaskMaskedJunction
                {
                    MaskTexture = maskTexture,
                    MaskTile = new Vector4(i % columns, i / columns, 1f / columns, 1f / columns),
                    Masks = maskeds[0].Drawable.MaskIndices.Select(index => renderers[index]).ToArray(),
                    Maskeds = maskeds,
                };
                junctions.Add(junction);
            }
            OnUpdate();
        }

        /// <summary>
        /// マスクの範囲をタイルに合わせる変換を更新して、マスクされる描画に伝える
        /// </summary>
        public void OnUpdate()
        {
            foreach (var junction in junctions)
            {
                var min = junction.Masks[0].Mesh.bounds.min;
                var max = junction.Masks[0].Mesh.bounds.max;
                foreach (var mask in junction.Masks)
                {
                    min = Vector3.Min(min, mask.Mesh.bounds.min);
                    max = Vector3.Max(max, mask.Mesh.bounds.max);
                }
                var scale = 1f / Mathf.Max(max.x - min.x, max.y - min.y, 0.0001f);
                junction.MaskTransform = new Vector4(-min.x * scale, -min.y * scale, scale, 0f);

                foreach (var masked in junction.Maskeds)
                {
                    masked.OnMaskPropertiesDidChange(junction);
                }
            }
        }

        public void OnDestroy()
        {
            junctions.Clear();
            if (maskTexture != null)
            {
                maskTexture.Release();
                maskTexture = null;
            }
        }
    }
}
