// Stands in for Unity's UnityEngine.UI.InputField: an editable text; setting text (the host's `type`)
// validates it by contentType and onValidateInput, and raises onValueChanged.
using System;
using System.Text;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [SerializeField]
        private string m_Text = string.Empty;
        [SerializeField]
        private ContentType m_ContentType;
        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField]

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        public enum ContentType
        {
            Standard = 0,
            Autocorrected = 1,
            IntegerNumber = 2,
            DecimalNumber = 3,
            Alphanumeric = 4,
            Name = 5,
            EmailAddress = 6,
            Password = 7,
            Pin = 8,
            Custom = 9
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public OnValidateInput onValidateInput { get; set; }

        public OnChangeEvent onValueChanged
        {
            get { return this.m_OnValueChanged; }
            set { this.m_OnValueChanged = value; }
        }

        public ContentType contentType
        {
            get { return this.m_ContentType; }
            set { this.m_ContentType = value; }
        }

        public string text
        {
            get { return this.m_Text; }
            set
            {
                string validated = this.Validate(value ?? string.Empty);
                if (validated == this.m_Text)
                {
                    return;
                }
                this.m_Text = validated;
                this.m_OnValueChanged.Invoke(validated);
            }
        }

        private string Validate(string input)
        {
            StringBuilder result = new StringBuilder();
            foreach (char c in input)
            {
                char accepted = c;
                if (this.onValidateInput != null)
                {
                    accepted = this.onValidateInput(result.ToString(), result.Length, c);
                }
                else if (this.m_ContentType == ContentType.IntegerNumber || this.m_ContentType == ContentType.Pin)
                {
                    accepted = char.IsDigit(c) || (c == '-' && result.Length == 0 && this.m_ContentType == ContentType.IntegerNumber) ? c : '\0';
                }
                else if (this.m_ContentType == ContentType.DecimalNumber)
                {
                    accepted = char.IsDigit(c) || c == '.' || (c == '-' && result.Length == 0) ? c : '\0';
                }
                else if (this.m_ContentType == ContentType.Alphanumeric)
                {
                    accepted = char.IsLetterOrDigit(c) && c < 128 ? c : '\0';
                }
                if (accepted != '\0')
                {
                    result.Append(accepted);
                }
            }
            return result.ToString();
        }
    }
}
