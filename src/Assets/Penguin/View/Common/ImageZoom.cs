/*
 * Zooms a target RectTransform out of its place into zoomRect, fading in the fade image behind it.
 * Out reverses the zoom and returns the target to its recorded parent, sibling index and position.
 * OnAwake records these values and converts the start point into zoomRect space.
 * SetZoomAnglePattern recomputes the rotation and then the fit scale, and OnTweenUpdate reads
 * both. In and Out share OnTweenUpdate, running t from 0 to 1 or from 1 to 0 over 0.5 seconds.
 * Both play one sound cue, which OnFinish unloads.
 */
using System;
using Jigbox.Tween;
using Penguin.DM;
using Dbapi = Penguin.DM.Dbapi;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Common
{
	public class ImageZoom : ViewBase
	{
		private static readonly Vector3 DefaultScale = Vector3.one;

		[SerializeField] private RawImage fade;
		[SerializeField] private RectTransform target;
		[SerializeField] private RectTransform zoomRect;

		public Boolean IsUseFadeCustomTexture { get; set; }

		private ZoomAnglePattern zoomAnglePattern;
		private Vector3          zoomAngle;
		private Transform        defaultParent;
		private Int32            defaultSiblingIndex;
		private Vector3          defaultPosition;
		private Vector3          zoomScale;
		private Camera           uiCamera;

		private Vector3      startPosition;
		private Vector3      endPosition;

		public enum ZoomAnglePattern
		{
			Default,
			Left90,
			Left180,
			Left270,
			Left360
		}

		public void SetZoomAnglePattern(ZoomAnglePattern pattern)
		{
			this.zoomAnglePattern = pattern;
			ComputeZoomAngle();
			ComputeZoomScale();
		}

		public void In(Action onComplete = null)
		{
			// Reparenting with false keeps local values, so localPosition must be reset to
			// startPosition right after. Last sibling draws the target over zoomRect's other
			// children.
			target.SetParent(this.zoomRect, false);
			target.SetAsLastSibling();
			target.localPosition = this.startPosition;
			fade.gameObject.SetActive(true);

			var tween = new TweenSingle();
			tween.Begin = 0f;
			tween.Final = 1f;
			tween.Duration = 0.5f;
			tween.OnUpdate(this.OnTweenUpdate);
			tween.OnComplete(t => { onComplete.NullSafeInvoke(); });
			tween.Start();

			Sound.Instance.Play(SoundDM.GetCueInfo(Dbapi.SoundEvent.CardDetailDialogZoom));
		}

		public void Out(Action onComplete = null)
		{
			var tween = new TweenSingle();
			tween.Begin = 1f;
			tween.Final = 0f;
			tween.Duration = 0.5f;
			tween.OnUpdate(this.OnTweenUpdate);
			// Reparenting waits for completion, so the reverse animation plays inside zoomRect.
			tween.OnComplete(t => {
				target.SetParent(this.defaultParent, false);
				target.SetSiblingIndex(this.defaultSiblingIndex);
				target.localPosition = this.defaultPosition;
				fade.gameObject.SetActive(false);
				onComplete.NullSafeInvoke();
			});
			tween.Start();

			Sound.Instance.Play(SoundDM.GetCueInfo(Dbapi.SoundEvent.CardDetailDialogZoom));
		}

		protected override void OnAwake()
		{
			defaultParent = target.parent;
			defaultPosition = target.localPosition;
			defaultSiblingIndex = target.GetSiblingIndex();

			// The target's original spot is mapped through world space into zoomRect's local
			// space, so the zoom starts where the target was shown. This is computed once, so
			// later moves of the target are not seen.
			startPosition = zoomRect.InverseTransformPoint(defaultParent.TransformPoint(defaultPosition));
			endPosition = Vector3.zero;

			var uiCanvas = this.transform.GetParentCanvas();
			if (uiCanvas != null) {
				this.uiCamera = uiCanvas.worldCamera;
			}

			this.uiCamera.OverlayRectTransform(this.zoomRect, this.fade.rectTransform);

			// The Default pattern computes the fit from the rect sizes at awake.
			SetZoomAnglePattern(ZoomAnglePattern.Default);

			// The alpha is set to zero so the overlay is invisible until a tween raises it.
			var color = fade.color;
			color.a = 0f;
			fade.color = color;
		}

		protected override void OnStart()
		{
			fade.gameObject.SetActive(false);
		}

		protected override void OnFinish()
		{
			base.OnFinish();
			Sound.Instance.Unload(SoundDM.GetCueInfo(Dbapi.SoundEvent.CardDetailDialogZoom));
		}

		private void OnTweenUpdate(ITween<float> t)
		{
			// The custom-texture path fades from transparent white to white, leaving the texture's
			// colours untinted. The other path fades from clear to black.
			if (this.IsUseFadeCustomTexture) {
				var black = Color.white;
				black.a = 0;
				fade.color = Color.Lerp(black, Color.white, t.Value);
			} else {
				fade.color = Color.Lerp(Color.clear, Color.black, t.Value);
			}

			target.localPosition = Vector3.Lerp(startPosition, endPosition, t.Value);
			// The angles are lerped as vectors, so Left360 spins a full turn yet ends where
			// Default does.
			target.localEulerAngles = Vector3.Lerp(Vector3.zero, zoomAngle, t.Value);
			target.localScale = Vector3.Lerp(DefaultScale, zoomScale, t.Value);
		}

		private void ComputeZoomAngle()
		{
			float angle;

			switch (zoomAnglePattern) {
			case ZoomAnglePattern.Left90:
				angle = 90f;
				break;
			case ZoomAnglePattern.Left180:
				angle = 180f;
				break;
			case ZoomAnglePattern.Left270:
				angle = 270f;
				break;
			case ZoomAnglePattern.Left360:
				angle = 360f;
				break;
			default:
				angle = 0f;
				break;
			}

			zoomAngle = new Vector3(0, 0, angle);
		}

		/// <summary>
		/// Picks a uniform scale that fits the possibly rotated target into zoomRect. At 90 or 270
		/// degrees the target's width and height swap on screen.
		/// </summary>
		private void ComputeZoomScale()
		{
			var image = target.GetComponent<RectTransform>();
			if (image.rect.width == 0 || image.rect.height == 0) {
				// A zero-sized target gets scale (0,0,1) and so shrinks to nothing instead of
				// dividing by zero.
				zoomScale = new Vector3(0, 0, 1);
				return;
			}

			var scale = 1.0f;

			if (zoomRect.rect.width > zoomRect.rect.height) {
				if (zoomAnglePattern == ZoomAnglePattern.Default || zoomAnglePattern == ZoomAnglePattern.Left180 || zoomAnglePattern == ZoomAnglePattern.Left360) {
					scale = zoomRect.rect.height / image.rect.height;
				} else {
					// Example: zoomRect 1920×1080, target 400×600 at Left90 gives 1080/400 = 2.7.
					// The rotated width is 600×2.7 = 1620, which is at most 1920, so 2.7 stays. In
					// the unrotated case, 1080/600 = 1.8 would be used.
					scale = zoomRect.rect.height / image.rect.width;
					if (scale * image.rect.height > zoomRect.rect.width) {
						scale = zoomRect.rect.width / image.rect.height;
					}
				}
			}
			else {
				if (zoomAnglePattern == ZoomAnglePattern.Default || zoomAnglePattern == ZoomAnglePattern.Left180 || zoomAnglePattern == ZoomAnglePattern.Left360) {
					scale = zoomRect.rect.width / image.rect.width;
				} else {
					scale = zoomRect.rect.width / image.rect.height;
					if (scale * image.rect.width > zoomRect.rect.height) {
						scale = zoomRect.rect.height / image.rect.width;
					}
				}
			}
			zoomScale = new Vector3(scale, scale, 1);
		}
	}
}
