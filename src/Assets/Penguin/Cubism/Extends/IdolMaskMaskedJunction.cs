using UnityEngine;

namespace Penguin.Cubism.Extends
{
    /// <summary>
    /// マスクされる描画とそのマスク(マスクテクスチャ上のタイルと座標変換)のつながり
    /// </summary>
    public class IdolMaskMaskedJunction
    {
        public RenderTexture MaskTexture { get; set; }
        public Vector4 MaskTile { get; set; }
        public Vector4 MaskTransform { get; set; }
        public IdolRenderer[] Masks { get; set; }
        public IdolRenderer[] Maskeds { get; set; }
    }
}
