// Stands in for Unity's UnityEngine.WWWForm: form fields sent as application/x-www-form-urlencoded.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly StringBuilder fields = new StringBuilder();

        public WWWForm()
        {
            this.headers = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
        }

        public Dictionary<string, string> headers { get; private set; }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(this.fields.ToString()); }
        }

        public void AddField(string fieldName, string value)
        {
            if (this.fields.Length > 0)
            {
                this.fields.Append('&');
            }
            this.fields.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value));
        }
    }
}
