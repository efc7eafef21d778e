/*
 * Image subclass that feeds a mask texture and a "_Range" value to its material's shader, and
 * tweens Range to fade in or out. Each property setter writes to the material only when the
 * material has the matching property.
 */
using System;
using Jigbox.Tween;
using Penguin.AsyncRunner;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Common.Effect
{
	public class FadeImage : Image
	{
		[SerializeField, HideInInspector]
		protected Texture    maskTexture;

		protected Single range;

		private TweenSingle tween = new TweenSingle();

		public Texture MaskTexture
		{
			get
			{
				return maskTexture;
			}
			set
			{
				maskTexture = value;
				if (this.material != null && this.material.HasProperty("_MaskTex")) {
					this.material.SetTexture("_MaskTex", maskTexture);
				}
			}
		}

		public Single Range
		{
			get
			{
				return range;
			}
			set
			{
				range = value;
				if (this.material != null && this.material.HasProperty("_Range")) {
					this.material.SetFloat("_Range", this.range);
				}
			}
		}

		public void Fade(Boolean isIn, Single time, Action onComplete = null)
		{
			// Stops any running fade so two tweens never write Range at once; a fresh tween
			// replaces it.
			tween.Kill();
			tween          = new TweenSingle();
			// A fade in runs Range from 1 to 0, and a fade out from 0 to 1.
			tween.Begin    = isIn ? 1f : 0f;
			tween.Final    = isIn ? 0f : 1f;
			tween.Duration = time;
			tween.OnUpdate(e => {
				Range = e.Value;
			});
			tween.OnComplete(e => {
				onComplete.NullSafeInvoke();
			});
			tween.Start();
		}

		protected override void Start()
		{
			// Assigning the serialized texture to itself runs the setter, which pushes it into the
			// material at start.
			MaskTexture = MaskTexture;
		}
	}
}
