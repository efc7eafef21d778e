// Stands in for Unity's UnityEngine.UI.Scrollbar: a 0..1 value; changes raise onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [SerializeField]
        private float m_Value;
        [SerializeField]
        private ScrollEvent m_OnValueChanged = new ScrollEvent();

        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        public ScrollEvent onValueChanged
        {
            get { return this.m_OnValueChanged; }
            set { this.m_OnValueChanged = value; }
        }

        public float value
        {
            get { return this.m_Value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (v != this.m_Value)
                {
                    this.m_Value = v;
                    this.m_OnValueChanged.Invoke(v);
                }
            }
        }

        public float size { get; set; } = 0.2f;
    }
}
