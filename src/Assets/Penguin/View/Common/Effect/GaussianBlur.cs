/*
 * Builds a normalised one-dimensional Gaussian kernel and, on every update, blurs SourceTexture
 * into DestTexture through a temporary render texture using two material passes. The base
 * SourceTexture and DestTexture return null, so a subclass has to override them or OnUpdate does
 * nothing. Initialize must be called to build the kernel, and a material must be assigned, before
 * any blur runs.
 */
using System;
using UnityEngine;

namespace Penguin.View.Common.Effect
{
	public class GaussianBlur : ViewBase
	{
		[SerializeField] protected Quality    quality;

		private Material blurMaterial;
		[SerializeField, Range(0f, 10f)] protected Single blurSpreadSize = 1f;
		[SerializeField, Range(1f, 20f)] protected Single sigma         = 10f;
		[SerializeField, Range(0.1f, 1f)] protected Single scale        = 0.5f;

		private Single[] gaussianKernel;

		/// <summary>
		/// Eleven entries, the length of the high-quality kernel (radius 5 gives 5 * 2 + 1).
		/// </summary>
		private Single[] clearArray = new Single[11];

		public virtual Texture SourceTexture
		{
			get
			{
				return null;
			}
		}

		public virtual RenderTexture DestTexture
		{
			get
			{
				return null;
			}
		}

		public Material BlurMaterial
		{
			get
			{
				return this.blurMaterial;
			}

			set {
				if (value != null) {
					this.blurMaterial = value;
					// Sets the shader array with the 11-entry zero array when a material is
					// assigned; Blur later writes a kernel of 11 or 5 entries.
					this.blurMaterial.SetFloatArray("_GaussianKernel", clearArray);
				}
			}
		}
		public Int32 Radius
		{
			get
			{
				// High gives 11 taps and Low gives 5.
				return this.quality == Quality.High ? 5 : 2;
			}
		}

		public virtual void Initialize()
		{
			// The kernel uses quality and sigma as they are at this call; later changes need
			// another Initialize.
			this.gaussianKernel = GetOneDimensionalKernel();
		}

		protected override void OnUpdate()
		{
			if (gaussianKernel == null || this.SourceTexture == null || this.DestTexture == null || this.BlurMaterial == null) {
				return;
			}

			Blur();
		}

		protected virtual RenderTexture GetTemporary(Int32 renderWidth, Int32 renderHeight)
		{
			return RenderTexture.GetTemporary(renderWidth, renderHeight, this.DestTexture.depth, this.DestTexture.format);
		}

		protected void Blur()
		{
			// Half the spread is sent, so the default spread of 1 becomes 0.5.
			this.blurMaterial.SetFloat("_SampleSize", this.blurSpreadSize / 2f);
			this.blurMaterial.SetFloatArray("_GaussianKernel", gaussianKernel);

			// The temporary matches the destination's size, depth and format.
			RenderTexture renderTexture = GetTemporary(this.DestTexture.width, this.DestTexture.height);

			var prevActive = RenderTexture.active;

			// High quality uses passes 0 and 1 and low quality uses 2 and 3, each going source to
			// temporary, then temporary to destination.
			if (this.quality == Quality.High) {
				Graphics.Blit(this.SourceTexture, renderTexture, this.blurMaterial, 0);
				Graphics.Blit(renderTexture, this.DestTexture, this.blurMaterial, 1);
			} else {
				Graphics.Blit(this.SourceTexture, renderTexture, this.blurMaterial, 2);
				Graphics.Blit(renderTexture, this.DestTexture, this.blurMaterial, 3);
			}

			// Restores the previous render target and returns the temporary to the pool.
			RenderTexture.active = prevActive;
			RenderTexture.ReleaseTemporary(renderTexture);
		}

		private Single[] GetOneDimensionalKernel()
		{
			Int32  resultArrayLength   = this.Radius * 2 + 1;
			Single[] resultOneDimensionalKernel = new Single[resultArrayLength];

			Single sum    = 0f;
			Single offset = 0f;

			// Worked case: with radius 2 and sigma 10, the raw weights scale as 0.980, 0.995, 1,
			// 0.995 and 0.980.
			Single baseRate = 1f / (Mathf.Sqrt(Mathf.PI * 2f) * this.sigma);

			for (Int32 x = -this.Radius; x <= this.Radius; x++) {
				offset                        = x * x / (2f * sigma * sigma);
				resultOneDimensionalKernel[x + this.Radius] = baseRate * Mathf.Exp(-offset);
				sum                         += resultOneDimensionalKernel[x + this.Radius];
			}
			// Dividing by the sum makes the weights add to 1; the case above becomes about 0.198,
			// 0.201, 0.202, 0.201 and 0.198.
			for (Int32 i = 0; i < resultArrayLength; i++) {
				resultOneDimensionalKernel[i] /= sum;
			}
			return resultOneDimensionalKernel;

		}

		protected enum Quality
		{
			High,
			Low
		}
	}
}
