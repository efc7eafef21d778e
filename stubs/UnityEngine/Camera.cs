// Stands in for Unity's UnityEngine.Camera: a view into the scene (nothing is rendered); converts between
// screen and world points for its orthographic or perspective settings.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        public bool orthographic { get; set; }

        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public float depth { get; set; }

        public bool allowHDR { get; set; } = true;

        public bool allowMSAA { get; set; } = true;

        public int cullingMask { get; set; } = -1;

        public RenderTexture targetTexture { get; set; }

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

        public float aspect
        {
            get { return (float)this.pixelWidth / this.pixelHeight; }
        }

        internal int pixelWidth
        {
            get { return this.targetTexture != null ? this.targetTexture.width : Screen.width; }
        }

        internal int pixelHeight
        {
            get { return this.targetTexture != null ? this.targetTexture.height : Screen.height; }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.enabled)
                    {
                        list.Add(c);
                    }
                }
                // in drawing order: by depth
                return list.OrderBy(c => c.depth).ToArray();
            }
        }

        public void Render()
        {
        }

        private float HalfHeightAt(float distance)
        {
            return this.orthographic ? this.orthographicSize : distance * Mathf.Sin(this.fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(this.fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float half = this.HalfHeightAt(position.z);
            float x = (position.x / this.pixelWidth * 2f - 1f) * half * this.aspect;
            float y = (position.y / this.pixelHeight * 2f - 1f) * half;
            return this.transform.TransformPoint(new Vector3(x, y, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = this.transform.InverseTransformPoint(position);
            float half = this.HalfHeightAt(local.z);
            if (half == 0f)
            {
                return new Vector3(this.pixelWidth / 2f, this.pixelHeight / 2f, local.z);
            }
            float x = (local.x / (half * this.aspect) + 1f) / 2f * this.pixelWidth;
            float y = (local.y / half + 1f) / 2f * this.pixelHeight;
            return new Vector3(x, y, local.z);
        }
    }
}
