/*
 * Shows a texture on the attached mesh, either as given or blurred into a render texture sized to
 * the background. OnAwake must run before SetTexture, because it creates that render texture and
 * fetches the MeshRenderer.
 */
using UnityEngine;

using Penguin.View.Common.Effect;

namespace Penguin.View.Gacha.Animation
{
	public class BackgroundBlur : GaussianBlur
	{
		// 背景の大きさと同じ解像度でぼかす
		private static readonly float BackgroundWidth = 568f;
		private static readonly float BackgroundHeight = 320f;

		[SerializeField]
		private Material material;

		MeshRenderer meshRenderer;
		RenderTexture destTexture;
		Texture2D texture;

		public override Texture SourceTexture { get { return texture; } }
		public override RenderTexture DestTexture { get { return destTexture; } }

		public void SetTexture(Texture2D target, bool blur = false)
		{
			if (blur)
			{
				texture = target;
				// The mesh shows destTexture, so it displays whatever Blur writes there rather
				// than the raw target.
				meshRenderer.material.SetTexture("_MainTex", destTexture);
				Blur();
				texture = null;
			}
			else
			{
				texture = null;
				meshRenderer.material.SetTexture("_MainTex", target);
			}
		}

		protected override void OnAwake()
		{
			Initialize();

			// 外部のマテリアルを適用する(マスク等のShaderを使う場合)
			BlurMaterial = material;

			// Size is the background size times scale, truncated, so a scale of 0.5 gives 284x160.
			destTexture = new RenderTexture((int)(BackgroundWidth * scale), (int)(BackgroundHeight * scale), 24, RenderTextureFormat.ARGB32);

			meshRenderer = GetComponent<MeshRenderer>();
		}
	}
}
