// Stands in for Unity's UnityEngine.UI.Dropdown: a list of text options; choosing one (value) raises
// onValueChanged.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [SerializeField]
        private int m_Value;
        [SerializeField]
        private DropdownEvent m_OnValueChanged = new DropdownEvent();
        private readonly List<string> options = new List<string>();

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        public DropdownEvent onValueChanged
        {
            get { return this.m_OnValueChanged; }
            set { this.m_OnValueChanged = value; }
        }

        public int value
        {
            get { return this.m_Value; }
            set
            {
                int v = Mathf.Clamp(value, 0, Mathf.Max(0, this.options.Count - 1));
                if (v == this.m_Value)
                {
                    return;
                }
                this.m_Value = v;
                this.m_OnValueChanged.Invoke(v);
            }
        }

        public void AddOptions(List<string> options)
        {
            this.options.AddRange(options);
        }

        public void ClearOptions()
        {
            this.options.Clear();
            this.m_Value = 0;
        }
    }
}
