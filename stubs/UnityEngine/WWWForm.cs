// Stands in for Unity's UnityEngine.WWWForm: a url-encoded form body with its headers.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly StringBuilder body = new StringBuilder();

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(this.body.ToString()); }
        }

        public void AddField(string fieldName, string value)
        {
            if (this.body.Length > 0)
            {
                this.body.Append('&');
            }
            this.body.Append(System.Uri.EscapeDataString(fieldName)).Append('=').Append(System.Uri.EscapeDataString(value ?? string.Empty));
        }
    }
}
