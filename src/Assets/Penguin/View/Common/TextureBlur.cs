/*
 * Blurs a Texture2D into a fixed 1024×1024 render texture, which is bound as _MainTex on this
 * object's MeshRenderer material. Initialize runs once, guarded by a flag. The blur is redone only
 * when the spread changes or a new texture is set. The destination and every temporary buffer are
 * cleared to transparent white first.
 */
using Penguin.View.Common.Effect;
using UnityEngine;

namespace Penguin.View.Common
{
	public class TextureBlur : GaussianBlur
	{
		private static readonly float SilhouetteWidth = 1024f;
		private static readonly float SilhouetteHeight = 1024f;
		private static readonly Color ClearColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 0 / 255f);
		
		[SerializeField]
		private Material material = null;

		private RenderTexture destTexture = null;
		private Texture2D texture = null;

		private float prevBlurSpreadSize = 0;
		private bool initialized = false;

		public override Texture SourceTexture
		{
			get { return texture; }
		}

		public override RenderTexture DestTexture
		{
			get { return destTexture; }
		}

		public float BlurSpreadSize
		{
			set { blurSpreadSize = value; }
		}

		public void SetTexture(Texture2D target)
		{
			// Forces the next OnUpdate to see a change and blur again, unless blurSpreadSize is
			// itself -1.
			this.prevBlurSpreadSize = -1f;
			texture = target;
		}

		public void ForceToBlur()
		{
			Blur();
		}

		public override void Initialize()
		{
			if (initialized == true)
			{
				return;
			}
			
			base.Initialize();
			BlurMaterial = material;
			destTexture = new RenderTexture((int) SilhouetteWidth, (int) SilhouetteHeight, 24, RenderTextureFormat.ARGB32);
			GetComponent<MeshRenderer>().material.SetTexture("_MainTex", destTexture);
			initialized = true;
		}

		protected override void OnAwake()
		{
			Initialize();
		}
		
		protected override void OnUpdate()
		{
			if (prevBlurSpreadSize != blurSpreadSize)
			{
				prevBlurSpreadSize = blurSpreadSize;

				// Saves and restores the active target, so clearing destTexture does not redirect
				// other rendering.
				var backupRT = RenderTexture.active;
				RenderTexture.active = destTexture;
				GL.Clear(true, true, ClearColor);

				RenderTexture.active = backupRT;
				base.OnUpdate();
			}
		}

		protected override RenderTexture GetTemporary(int renderWidth, int renderHeight)
		{
			// Each temporary matches destTexture's depth and format and starts cleared to the same
			// transparent white.
			RenderTexture temp = RenderTexture.GetTemporary(renderWidth, renderHeight, DestTexture.depth, DestTexture.format);
			RenderTexture backupRT = RenderTexture.active;
			RenderTexture.active = temp;
			GL.Clear(true, true, ClearColor);

			RenderTexture.active = backupRT;
			return temp;
		}
	}
}
