/*
 * Sizes and places the CameraManager background camera for the current screen aspect. This runs
 * once in Start, and again whenever the applyAspectRatio flag is ticked in the inspector; Update
 * clears the flag after one pass.
 */
using Penguin.View.LivePerformance;
using UnityEngine;

namespace Penguin.Sandbox
{
    public class LiveEffectWorkspace : MonoBehaviour
    {
        [SerializeField]
        private bool applyAspectRatio;

        [SerializeField]
        private CameraManager cameraManager;

        private static float GetFreeAspectCameraSizeRatioLocally(float width, float height)
        {
            // Scales with height over width relative to the design aspect: 1920x1080 gives 1.0,
            // and a square screen gives about 1.78.
            var ratio = 1.7777778f * (height / width);

            return ratio;
        }

        private static float GetFreeAspectCameraVirticalOffsetLocally(float width, float height)
        {
            var designAspect = 1.7777778f;
            var verticalRate = 1.3333334f - designAspect;
            var freeVerticalRate = width / height - designAspect;
            // Zero at the design aspect and proportional to the distance from it. For a 1080x1080
            // screen, (1 - 1.7778) / (1.3333 - 1.7778) = 1.75, giving 0.875.
            var offset = 0.5f * (freeVerticalRate / verticalRate);

            return offset;
        }

        // Use this for initialization
        private void Start()
        {
            this.InitializeFreeAspectCamera();
        }

        // Update is called once per frame
        private void Update()
        {
            if (applyAspectRatio)
            {
                this.InitializeFreeAspectCamera();
                applyAspectRatio = false;
            }
        }

        private void InitializeFreeAspectCamera()
        {
            var camera = cameraManager.BgCamera;
            float screenWidth = Screen.width;
            float screenHeight = Screen.height;

            var cameraTransform = camera.transform;
            var cameraPosition = cameraTransform.position;

            // ライブのカメラの配置はInitializeAspectRatioを真似してます
            cameraPosition.y = GetFreeAspectCameraVirticalOffsetLocally(screenWidth, screenHeight);
            cameraTransform.position = cameraPosition;

            var baseOrthographicSize = 5f;
            var cameraSizeRatio = GetFreeAspectCameraSizeRatioLocally(screenWidth, screenHeight);
            // In the 1920x1080 example the size stays 5; a square screen gets about 8.89.
            camera.orthographicSize = baseOrthographicSize * cameraSizeRatio;
        }
    }
}
