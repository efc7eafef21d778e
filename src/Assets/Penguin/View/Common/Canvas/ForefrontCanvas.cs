/*
 * Builds, when the singleton wakes, an overlay rig of a child camera and a child canvas, all on
 * the UI layer. The camera has depth 50, so it renders after cameras with lower depth and its
 * canvas draws over them. It clears only depth, which keeps what those cameras drew visible, and
 * it renders nothing but the UI layer.
 */
using Penguin.Extends;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Common.Canvas
{
    public class ForefrontCanvas : SingletonMonoBehaviour<ForefrontCanvas>
    {
        public GameObject Canvas { get; private set; }

        public GameObject Camera { get; private set; }

        /// <summary>
        /// ゲームオブジェクトの構築を保証する.
        /// </summary>
        public void EnsureCreation()
        {
        }

        /// <summary>
        /// Awake.
        /// </summary>
        protected override void OnAwake()
        {
            var layer = LayerMask.NameToLayer("UI");

            this.transform.localPosition = new Vector3(0f, 0f, -20f);

            this.Camera = new GameObject("ForefrontCamera");
            this.Canvas = new GameObject("ForefrontCanvas");
            this.Camera.layer = layer;
            this.Canvas.layer = layer;
            this.gameObject.layer = layer;

            this.Camera.transform.SetParent(transform, false);
            this.Canvas.transform.SetParent(transform, false);

            var camera = this.Camera.AddComponent<UnityEngine.Camera>();
            camera.allowHDR = false;
            camera.allowMSAA = false;
            camera.clearFlags = CameraClearFlags.Depth;
            // With Unity's built-in UI layer 5 the mask is 32, so this camera skips every object
            // outside that layer.
            camera.cullingMask = 1 << layer;
            camera.backgroundColor = Color.black;
            camera.orthographic = true;
            camera.nearClipPlane = 0.1f;
            camera.farClipPlane = 10f;
            camera.orthographicSize = 5f;
            camera.depth = 50f;

            // Adding RectTransform replaces the plain Transform that new GameObject created, and a
            // Canvas needs a RectTransform.
            var rectTransform = this.Canvas.AddComponent<RectTransform>();
            var canvas = this.Canvas.AddComponent<UnityEngine.Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = camera;
            // A plane distance of 5 lies inside the camera's 0.1 to 10 clip range, so the canvas
            // is not clipped away.
            canvas.planeDistance = 5f;

            var scaler2 = this.Canvas.AddComponent<CanvasScaler>();
            scaler2.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler2.referenceResolution = new Vector2(1136f, 640f);
            // Scaling follows width only: on a 2272-pixel-wide screen the scale factor is 2
            // whatever the height.
            scaler2.matchWidthOrHeight = 0f;
            var scaler = this.Canvas.AddComponent<GraphicRaycaster>();
        }
    }
}
