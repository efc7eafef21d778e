/*
 * Blurs what a set of screen cameras draw by rendering them by hand into an offscreen texture and
 * showing destTexture through a RawImage, as the source and destination handed to the inherited
 * blur. StartBlur takes the cameras off the screen, shrinks the CanvasScaler reference resolutions
 * of their canvases by scale, and sets the front camera to clear to white. EndBlur undoes all
 * three. OnUpdate renders the cameras again each update and then runs the base update. OnAwake
 * must run before StartBlur, because it creates the RawImage and both textures.
 */
using System;
using System.Linq;
using Jigbox.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Common.Effect
{
	public class FullScreenBlur : GaussianBlur
	{
		public override Texture SourceTexture
		{
			get
			{
				return this.cameraBufferTexture;
			}
		}

		public override RenderTexture DestTexture
		{
			get
			{
				return this.destTexture;
			}
		}

		private Camera[]     cameras;
		private Camera       frontCamera;
		private CameraClearFlags cachedCameraClearFlags;
		private Color        cachedCameraColor;
		private RawImage     rawImage;
		private RenderTexture cameraBufferTexture;
		private RenderTexture destTexture;
		private CanvasInfo[] canvasInfos;
		private Boolean      blurEnabled;

		public void StartBlur(Camera[] targetCameras, Camera frontCamera)
		{
			if (targetCameras == null) {
				return;
			}

			if (this.blurEnabled) {
				return;
			}

			if (BlurMaterial == null) {
				return;
			}
			
			// Cameras that already render to a texture are left alone. Sorting by depth makes the
			// manual Render calls below draw back to front into the one shared buffer.
			cameras = targetCameras.Where(c => c != null && c.targetTexture == null).OrderBy(c => c.depth).ToArray();

			this.frontCamera          = frontCamera;
			if (frontCamera != null) {
				this.cachedCameraClearFlags = frontCamera.clearFlags;
				this.cachedCameraColor    = frontCamera.backgroundColor;
			}
			this.blurEnabled          = true;

			// ToArray runs each CanvasInfo constructor now, so scalers change at once. With scale
			// 0.5, a reference of 1920×1080 becomes 3840×2160.
			this.canvasInfos = FindObjectsOfType<UnityEngine.Canvas>().Where(x => this.cameras.Contains(x.worldCamera)).Select(x => new CanvasInfo(x, scale)).ToArray();
			
			if (cameras != null) {
				this.rawImage.texture = this.destTexture;
				this.rawImage.color   = Color.white;

				for (int i = 0; i < cameras.Length; i++) {
					if (cameras[i] != null) {
						// Disabled cameras are skipped by Unity's own rendering. The first Render
						// fills the buffer so the base update right after has a frame to work on.
						cameras[i].enabled         = false;
						cameras[i].targetTexture = this.cameraBufferTexture;
						cameras[i].Render();
					}
				}

				if (frontCamera != null) {
					// The old clear flags and colour were cached above and are put back in
					// EndBlur.
					frontCamera.clearFlags     = CameraClearFlags.SolidColor;
					frontCamera.backgroundColor = Color.white;
				}
				base.OnUpdate();
			}
		}

		public void EndBlur()
		{
			if (!this.blurEnabled) {
				return;
			}

			this.rawImage.texture = null;
			this.rawImage.color   = Color.clear;
			this.blurEnabled      = false;

			// This runs before the early return, so the front camera is restored even when no
			// cameras were diverted.
			if (this.frontCamera != null) {
				this.frontCamera.clearFlags     = this.cachedCameraClearFlags;
				this.frontCamera.backgroundColor = this.cachedCameraColor;
			}
			
			if(cameras == null) {
				return;
			}
			for (int i = 0; i < cameras.Length; i++) {
				if (cameras[i] != null) {
					cameras[i].enabled         = true;
					cameras[i].targetTexture = null;
				}
			}
			
			// Finish puts back each canvas's reference resolution from before StartBlur divided
			// it.
			if (this.canvasInfos != null) {
				for (int i = 0; i < this.canvasInfos.Length; i++) {
					this.canvasInfos[i].Finish();
				}
			}
			
			cameras = null;
			this.canvasInfos = null;
		}

		protected override void OnAwake()
		{
			// These base settings are assigned before Initialize, which comes from the base class.
			blurSpreadSize = 2f;
			quality        = Quality.Low;

			Initialize();

			this.rawImage = GetComponent<RawImage>();
			if (this.rawImage == null) {
				// A RawImage added here is stretched over its whole parent rect with zero offsets.
				this.rawImage = gameObject.AddComponent<RawImage>();
				var rt = this.rawImage.transform as RectTransform;
				rt.anchorMin        = Vector2.zero;
				rt.anchorMax        = Vector2.one;
				rt.offsetMin        = Vector2.zero;
				rt.offsetMax        = Vector2.zero;
			}

			// Sizes are fixed at awake. A 1920×1080 screen with scale 0.5 gives two 960×540 ARGB32
			// textures with 24-bit depth.
			this.cameraBufferTexture = new RenderTexture((int)(Screen.width * scale), (int)(Screen.height * scale), 24, RenderTextureFormat.ARGB32);
			this.destTexture          = new RenderTexture((int)(Screen.width * scale), (int)(Screen.height * scale), 24, RenderTextureFormat.ARGB32);

			this.rawImage.color = Color.clear;
			this.blurEnabled    = false;
		}

		protected override void OnFinish()
		{
			EndBlur();

			Destroy(cameraBufferTexture);
			cameraBufferTexture = null;
			Destroy(this.destTexture);
			this.destTexture = null;
		}

		protected override void OnUpdate()
		{
			// EndBlur returns at once when blur is already off, so this costs little in the idle
			// state.
			if (!blurEnabled || cameras == null) {
				EndBlur();
				return;
			}

			for (int i = 0; i < cameras.Length; i++) {
				if (cameras[i] != null) {
					cameras[i].Render();
				}
			}

			base.OnUpdate();
		}

		private class CanvasInfo
		{
			public CanvasInfo(UnityEngine.Canvas canvas, Single scale)
			{
				// The CanvasInfo remembers a scaler's reference resolution and divides it by the
				// blur scale. Finish writes it back and turns the scaler off and on again.
				this.Scaler = canvas.GetComponent<CanvasScaler>();
				if (this.Scaler != null) {
					this.defaultResolution = this.Scaler.referenceResolution;
					this.Scaler.referenceResolution /= scale;
				}
			}

			public CanvasScaler Scaler { get; private set; }

			private Vector2 defaultResolution;

			public void Finish()
			{
				if (this.Scaler != null) {
					this.Scaler.referenceResolution = this.defaultResolution;
					this.Scaler.enabled = false;
					this.Scaler.enabled = true;
				}
			}
		}
	}
}
