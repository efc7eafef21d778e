// Stands in for Unity's UnityEngine.MaterialPropertyBlock: per-renderer shader parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public void SetFloat(string name, float value) { this.properties[name] = value; }
        public void SetColor(string name, Color value) { this.properties[name] = value; }
        public void SetTexture(string name, Texture value) { this.properties[name] = value; }
        public void SetVector(string name, Vector4 value) { this.properties[name] = value; }

        public void Clear()
        {
            this.properties.Clear();
        }
    }
}
