// Stands in for Unity's UnityEngine.Material: keeps the shader parameters that are set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            this.shader = source.shader;
            this.properties = new Dictionary<string, object>(source.properties);
        }

        internal Shader shader { get; set; }

        public Color color
        {
            get { return this.GetColor("_Color"); }
            set { this.SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return this.GetTexture("_MainTex"); }
            set { this.SetTexture("_MainTex", value); }
        }

        public void SetFloat(string name, float value) { this.properties[name] = value; }
        public void SetInt(string name, int value) { this.properties[name] = (float)value; }
        public void SetColor(string name, Color value) { this.properties[name] = value; }
        public void SetVector(string name, Vector4 value) { this.properties[name] = value; }
        public void SetTexture(string name, Texture value) { this.properties[name] = value; }
        public void SetFloatArray(string name, float[] values) { this.properties[name] = values.Clone(); }
        public void SetFloatArray(string name, List<float> values) { this.properties[name] = values.ToArray(); }
        public void SetColorArray(string name, Color[] values) { this.properties[name] = values.Clone(); }
        public void SetVectorArray(string name, Vector4[] values) { this.properties[name] = values.Clone(); }

        public float GetFloat(string name)
        {
            object v;
            return this.properties.TryGetValue(name, out v) && v is float ? (float)v : 0f;
        }

        public Color GetColor(string name)
        {
            object v;
            return this.properties.TryGetValue(name, out v) && v is Color ? (Color)v : Color.white;
        }

        internal Texture GetTexture(string name)
        {
            object v;
            return this.properties.TryGetValue(name, out v) ? v as Texture : null;
        }

        public bool HasProperty(string name)
        {
            return this.properties.ContainsKey(name);
        }
    }
}
