// Stands in for Unity's UnityEngine.UI.Slider: a value between minValue and maxValue; changes raise
// onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [SerializeField]
        private float m_MinValue;
        [SerializeField]
        private float m_MaxValue = 1f;
        [SerializeField]
        private bool m_WholeNumbers;
        [SerializeField]
        private float m_Value;
        [SerializeField]
        private SliderEvent m_OnValueChanged = new SliderEvent();

        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged
        {
            get { return this.m_OnValueChanged; }
            set { this.m_OnValueChanged = value; }
        }

        public float minValue
        {
            get { return this.m_MinValue; }
            set
            {
                this.m_MinValue = value;
                this.value = this.m_Value;
            }
        }

        public float maxValue
        {
            get { return this.m_MaxValue; }
            set
            {
                this.m_MaxValue = value;
                this.value = this.m_Value;
            }
        }

        public virtual float value
        {
            get { return this.m_Value; }
            set
            {
                float v = Mathf.Clamp(value, this.m_MinValue, this.m_MaxValue);
                if (this.m_WholeNumbers)
                {
                    v = Mathf.Round(v);
                }
                if (v == this.m_Value)
                {
                    return;
                }
                this.m_Value = v;
                this.m_OnValueChanged.Invoke(v);
            }
        }
    }
}
