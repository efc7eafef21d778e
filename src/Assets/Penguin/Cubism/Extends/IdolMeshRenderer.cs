/*
 * Draws one drawable. Setup builds its mesh, MeshFilter and MeshRenderer, with a shared material
 * and a property block that carries the texture. OnUpdate copies visibility, sort order, opacity
 * and vertices every frame. Mask changes are written into the same property block.
 */
using UnityEngine;
using UnityEngine.Rendering;
using Live2D.Cubism.Core;

namespace Penguin.Cubism.Extends
{
    public class IdolMeshRenderer : IdolRenderer
    {
        private MaterialPropertyBlock sharedPropertyBlock;

        private MeshFilter meshFilter;
        private MeshRenderer meshRenderer;


        private Color[] meshColors;

        public void Setup(IdolDrawable drawable, Material material, Texture2D texture)
        {
            Drawable = drawable;
            Mesh = CreateMesh();
            // Cached vertex colours, all white from CreateMesh; only their alpha changes in
            // OnUpdate.
            meshColors = Mesh.colors;

            meshFilter = gameObject.AddComponent<MeshFilter>();
            meshFilter.sharedMesh = Mesh;

            meshRenderer = gameObject.AddComponent<MeshRenderer>();
            meshRenderer.receiveShadows = false;
            meshRenderer.shadowCastingMode = ShadowCastingMode.Off;
            meshRenderer.lightProbeUsage = LightProbeUsage.BlendProbes;
            sharedPropertyBlock = new MaterialPropertyBlock();
            meshRenderer.GetPropertyBlock(sharedPropertyBlock);
            meshRenderer.material = material;
            MainTexture = texture;
            meshRenderer.GetPropertyBlock(sharedPropertyBlock);
            sharedPropertyBlock.SetTexture("_MainTex", MainTexture); //今回はテクスチャは変化しないのでこの時点で適用
            meshRenderer.SetPropertyBlock(sharedPropertyBlock);
        }
        
        public override void OnMaskPropertiesDidChange(IdolMaskMaskedJunction junction)
        {
            meshRenderer.GetPropertyBlock(sharedPropertyBlock); //接続が変化したかもしれないのでこの時点で再取得
            // Inject additional properties into the MaterialPropertyBlock.
            sharedPropertyBlock.SetTexture("cubism_MaskTexture", junction.MaskTexture);
            sharedPropertyBlock.SetVector("cubism_MaskTile", junction.MaskTile);
            sharedPropertyBlock.SetVector("cubism_MaskTransform", junction.MaskTransform);

            // Re-reading the block first keeps the _MainTex set in Setup in the block written back
            // here.
            meshRenderer.SetPropertyBlock(sharedPropertyBlock);
        }

        public override void OnUpdate(CubismDynamicDrawableData data)
        {
            meshRenderer.enabled = data.IsVisible;
            // The controller's Order plus the drawable's own draw order: an Order of 100 and a
            // RenderOrder of 3 give 103.
            meshRenderer.sortingOrder = this.Order + data.RenderOrder;

            for (int i = 0; i < meshColors.Length; i++)
            {
                // Opacity is carried only as vertex alpha; rgb stays white.
                meshColors[i].a = data.Opacity;
            }
            Mesh.colors = meshColors;
            // Vertices and bounds are replaced every frame, whatever the dirty flags say.
            Mesh.vertices = data.VertexPositions;
            Mesh.RecalculateBounds();
            meshFilter.sharedMesh = Mesh;
        }
    }
}
