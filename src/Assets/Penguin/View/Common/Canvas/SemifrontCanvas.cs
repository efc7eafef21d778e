/*
 * Builds, on Awake, a child orthographic camera and a screen-space-camera canvas on the UI layer,
 * so UI parented to the canvas is drawn by its own camera over cameras with a lower depth. The
 * camera and canvas objects are exposed through properties so callers can parent UI under them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Common.Canvas
{
    /// <summary>
    /// キャンバス登録してないオブジェクトを置いてしまう一番手前のUI基準Canvas
    /// </summary>
    public class SemifrontCanvas : SingletonMonoBehaviour<SemifrontCanvas>
    {
        public GameObject Canvas { get; private set; }
        public GameObject Camera { get; private set; }

        public void EnsureCreation() { }

        protected override void OnAwake()
        {
            int layerUI = LayerMask.NameToLayer("UI");
            transform.localPosition = new Vector3(0, 0, -40f);

            Camera = new GameObject("SemifrontCamera");
            Canvas = new GameObject("SemifrontCanvas");

            Camera.layer = layerUI;
            Canvas.layer = layerUI;
            gameObject.layer = layerUI;

            Camera.transform.SetParent(transform, false);
            Canvas.transform.SetParent(transform, false);

            var cameraComponent = Camera.AddComponent<UnityEngine.Camera>();
            var canvasRect = Canvas.AddComponent<RectTransform>();
            var canvas = Canvas.AddComponent<UnityEngine.Canvas>();
            var scaler = Canvas.AddComponent<CanvasScaler>();

            cameraComponent.allowHDR = false;
            cameraComponent.allowMSAA = false;
            // Depth-only clearing keeps the picture from earlier cameras, and depth 49 orders this
            // camera after any with a lower depth, so this layer draws over them.
            cameraComponent.clearFlags = CameraClearFlags.Depth;
            // This is a bit mask for the UI layer only; for example, if UI is layer 5 the mask is
            // 32.
            cameraComponent.cullingMask = (1 << layerUI);
            cameraComponent.backgroundColor = Color.black;
            cameraComponent.orthographic = true;
            cameraComponent.nearClipPlane = 0.1f;
            cameraComponent.farClipPlane = 10f;
            cameraComponent.orthographicSize = 5f;
            cameraComponent.depth = 49f;

            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = cameraComponent;
            // A plane distance of 5 sits within the 0.1 to 10 clip range, so the canvas plane is
            // not clipped.
            canvas.planeDistance = 5f;

            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1136f, 640f);
            // Matching 0 scales by width alone: a 2272-pixel-wide screen gives a scale factor of 2
            // against the 1136 reference.
            scaler.matchWidthOrHeight = 0.0f;

            // The raycaster lets UI under this canvas receive pointer input.
            Canvas.AddComponent<GraphicRaycaster>();
        }
    }
}
