using UnityEngine;
using Penguin.View.Common.Effect;

namespace Penguin.View.Gacha.Animation
{
	/// <summary>
	/// シルエット素材をぼかす
	/// </summary>
	public class SilhouetteBlur : GaussianBlur
	{
		/// <summary>
		/// シルエットサイズ
		/// </summary>
		private static readonly float	SilhouetteWidth		= 512;
		private static readonly float	SilhouetteHeight	= 512;

		/// <summary>
		/// ぼかしマテリアル
		/// </summary>
		[SerializeField]
		private Material		material;
		/// <summary>
		/// ぼかし結果を書き出すテクスチャー
		/// </summary>
		private RenderTexture	destTexture;
		/// <summary>
		/// ぼかしをかけるテクスチャー
		/// </summary>
		private Texture2D		texture;

		/// <summary>
		/// 前回レンダリング時のぼかしサイズ（放射サイズが変化したときにのみ描画）
		/// </summary>
		private float			prevBlurSpreadSize;

		/// <summary>
		/// ぼかしをかけるテクスチャー
		/// </summary>
		public	override Texture			SourceTexture	{ get { return texture; } }
		/// <summary>
		/// 描画先テクスチャー
		/// </summary>
		public	override RenderTexture		DestTexture		{ get { return destTexture; } }

		/// <summary>
		/// ぼかしをかけるテクスチャーをセットする
		/// </summary>
		/// <param name="target">対象</param>
		/// <param name="idolColor">アイドルの色</param>
		public void SetTexture (Texture2D target, Color idolColor)
		{
			// Reset to -1 so the next OnUpdate sees a changed spread size and blurs the new
			// texture, unless blurSpreadSize is itself exactly -1.
			prevBlurSpreadSize	= -1f;

			texture = target;

			GetComponent<MeshRenderer>().material.SetColor("_Color", idolColor);
		}

		/// <summary>
		/// MonoBehaviourで呼ばれるAwake相当のメソッドです。
		/// Viewの初期化処理を行います。
		/// </summary>
		protected override void OnAwake()
		{
			// 初期化処理
			Initialize();

			BlurMaterial	= material;

			// The render target is the 512x512 silhouette times scale, truncated to int; for
			// example, scale 0.5 gives 256x256.
			destTexture		= new RenderTexture((int)(SilhouetteWidth * scale), (int)(SilhouetteHeight * scale), 24, RenderTextureFormat.ARGB32);
			GetComponent<MeshRenderer>().material.SetTexture("_MainTex", destTexture);
		}

		/// <summary>
		/// 更新処理を行う。
		/// </summary>
		protected override void OnUpdate()
		{
			// The blur is redrawn only when the spread size changes, by exact float comparison;
			// otherwise the last result in destTexture stays on screen.
			if (prevBlurSpreadSize != blurSpreadSize)
			{
				prevBlurSpreadSize = blurSpreadSize;

				base.OnUpdate();
			}
		}
	}
}
