// Stands in for Unity's UnityEngine.UI.CanvasScaler: scales its canvas to the screen by the reference
// resolution (the scale factor follows Unity's MatchWidthOrHeight formula).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize = 0,
            ScaleWithScreenSize = 1,
            ConstantPhysicalSize = 2
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight = 0,
            Expand = 1,
            Shrink = 2
        }

        public ScaleMode uiScaleMode { get; set; }

        public ScreenMatchMode screenMatchMode { get; set; }

        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);

        public float matchWidthOrHeight { get; set; }

        internal float scaleFactor
        {
            get
            {
                if (this.uiScaleMode != ScaleMode.ScaleWithScreenSize)
                {
                    return 1f;
                }
                float w = Screen.width / this.referenceResolution.x;
                float h = Screen.height / this.referenceResolution.y;
                switch (this.screenMatchMode)
                {
                    case ScreenMatchMode.Expand:
                        return Mathf.Min(w, h);
                    case ScreenMatchMode.Shrink:
                        return Mathf.Max(w, h);
                    default:
                        return Mathf.Pow(2f, Mathf.Lerp((float)System.Math.Log(w, 2.0), (float)System.Math.Log(h, 2.0), this.matchWidthOrHeight));
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            this.Apply();
        }

        // Sizes the canvas rect as Unity does: the screen divided by the scale factor.
        internal void Apply()
        {
            float s = this.scaleFactor;
            RectTransform rt = (RectTransform)this.transform;
            rt.sizeDelta = new Vector2(Screen.width / s, Screen.height / s);
            rt.localScale = new Vector3(s, s, s);
        }
    }
}
