// Stands in for Unity's UnityEngine.UI.ScrollRect: scrolls its content rect inside the viewport; the normalized
// positions move the content, and drags move it by their delta.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField]
        private RectTransform m_Content;
        [SerializeField]
        private RectTransform m_Viewport;
        [SerializeField]
        private bool m_Horizontal = true;
        [SerializeField]
        private bool m_Vertical = true;
        [SerializeField]
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content
        {
            get { return this.m_Content; }
            set { this.m_Content = value; }
        }

        public RectTransform viewport
        {
            get { return this.m_Viewport; }
            set { this.m_Viewport = value; }
        }

        public bool horizontal
        {
            get { return this.m_Horizontal; }
            set { this.m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return this.m_Vertical; }
            set { this.m_Vertical = value; }
        }

        public Vector2 velocity { get; set; }

        public ScrollRectEvent onValueChanged
        {
            get { return this.m_OnValueChanged; }
            set { this.m_OnValueChanged = value; }
        }

        private RectTransform ViewRect
        {
            get { return this.m_Viewport != null ? this.m_Viewport : (RectTransform)this.transform; }
        }

        private float Hidden(int axis)
        {
            if (this.m_Content == null)
            {
                return 0f;
            }
            return this.m_Content.rect.size[axis] - this.ViewRect.rect.size[axis];
        }

        private float GetNormalized(int axis)
        {
            float hidden = this.Hidden(axis);
            if (this.m_Content == null || hidden <= 0f)
            {
                return axis == 1 ? 1f : 0f;
            }
            float offset = this.m_Content.anchoredPosition[axis];
            return axis == 0 ? Mathf.Clamp01(-offset / hidden) : Mathf.Clamp01(1f - offset / hidden);
        }

        private void SetNormalized(float value, int axis)
        {
            if (this.m_Content == null)
            {
                return;
            }
            float hidden = Mathf.Max(0f, this.Hidden(axis));
            Vector2 position = this.m_Content.anchoredPosition;
            position[axis] = axis == 0 ? -value * hidden : (1f - value) * hidden;
            this.m_Content.anchoredPosition = position;
            this.m_OnValueChanged.Invoke(this.normalizedPosition);
        }

        public float horizontalNormalizedPosition
        {
            get { return this.GetNormalized(0); }
            set { this.SetNormalized(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return this.GetNormalized(1); }
            set { this.SetNormalized(value, 1); }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(this.horizontalNormalizedPosition, this.verticalNormalizedPosition); }
            set
            {
                this.SetNormalized(value.x, 0);
                this.SetNormalized(value.y, 1);
            }
        }

        public void StopMovement()
        {
            this.velocity = Vector2.zero;
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            this.velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (this.m_Content == null)
            {
                return;
            }
            Vector2 delta = eventData.delta;
            if (!this.m_Horizontal)
            {
                delta.x = 0f;
            }
            if (!this.m_Vertical)
            {
                delta.y = 0f;
            }
            this.m_Content.anchoredPosition += delta;
            this.m_OnValueChanged.Invoke(this.normalizedPosition);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
