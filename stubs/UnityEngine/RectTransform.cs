// Stands in for Unity's UnityEngine.RectTransform: the transform of every GameObject here, with anchors,
// pivot and size; its rect follows the parent's rect and the anchors.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        private Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
        private Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
        private Vector2 pivotValue = new Vector2(0.5f, 0.5f);
        private Vector2 sizeDeltaValue = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        public Vector2 anchorMin
        {
            get { return this.anchorMinValue; }
            set { this.anchorMinValue = value; }
        }

        public Vector2 anchorMax
        {
            get { return this.anchorMaxValue; }
            set { this.anchorMaxValue = value; }
        }

        public Vector2 pivot
        {
            get { return this.pivotValue; }
            set { this.pivotValue = value; }
        }

        public Vector2 sizeDelta
        {
            get { return this.sizeDeltaValue; }
            set { this.sizeDeltaValue = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(this.localPositionValue.x, this.localPositionValue.y); }
            set { this.localPositionValue = new Vector3(value.x, value.y, this.localPositionValue.z); }
        }

        private Vector2 ParentSize
        {
            get
            {
                RectTransform p = this.parentTransform as RectTransform;
                if (p == null)
                {
                    return new Vector2(Screen.width, Screen.height);
                }
                Rect r = p.rect;
                return new Vector2(r.width, r.height);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 parentSize = this.ParentSize;
                float w = this.sizeDeltaValue.x + (this.anchorMaxValue.x - this.anchorMinValue.x) * parentSize.x;
                float h = this.sizeDeltaValue.y + (this.anchorMaxValue.y - this.anchorMinValue.y) * parentSize.y;
                return new Rect(-this.pivotValue.x * w, -this.pivotValue.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get { return this.anchoredPosition - Vector2.Scale(this.sizeDeltaValue, this.pivotValue); }
            set
            {
                Vector2 offset = value - this.offsetMin;
                this.sizeDeltaValue -= offset;
                this.anchoredPosition += Vector2.Scale(offset, Vector2.one - this.pivotValue);
            }
        }

        public Vector2 offsetMax
        {
            get { return this.anchoredPosition + Vector2.Scale(this.sizeDeltaValue, Vector2.one - this.pivotValue); }
            set
            {
                Vector2 offset = value - this.offsetMax;
                this.sizeDeltaValue += offset;
                this.anchoredPosition += Vector2.Scale(offset, this.pivotValue);
            }
        }
    }
}
