// Stands in for Unity's UnityEngine.TextAsset: a text or binary file asset.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset() : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            this.data = Encoding.UTF8.GetBytes(text);
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(this.data); }
        }

        public byte[] bytes
        {
            get { return (byte[])this.data.Clone(); }
        }
    }
}
