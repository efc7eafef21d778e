// Stands in for Unity's UnityEngine.Renderer: what draws an object (nothing is drawn here); keeps its
// materials, sorting and property block.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] materials = new Material[0];
        private MaterialPropertyBlock block;

        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }

        public string sortingLayerName { get; set; } = "Default";

        public bool receiveShadows { get; set; } = true;

        public Rendering.ShadowCastingMode shadowCastingMode { get; set; }

        public Rendering.LightProbeUsage lightProbeUsage { get; set; }

        public bool isVisible
        {
            get { return this.enabled && this.gameObject.activeInHierarchy; }
        }

        public Material sharedMaterial
        {
            get
            {
                // a blank scene object's renderer has the blank material its designer gave it
                if (this.materials.Length == 0 && this.gameObject.placeholder)
                {
                    this.materials = new[] { new Material() };
                }
                return this.materials.Length > 0 ? this.materials[0] : null;
            }
            set { this.materials = new[] { value }; }
        }

        public Material material
        {
            get
            {
                if (this.materials.Length == 0 || this.materials[0] == null)
                {
                    this.materials = new[] { new Material() };
                }
                return this.materials[0];
            }
            set { this.materials = new[] { value }; }
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.properties.Clear();
            if (this.block != null)
            {
                foreach (KeyValuePair<string, object> p in this.block.properties)
                {
                    dest.properties[p.Key] = p.Value;
                }
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            this.block = new MaterialPropertyBlock();
            if (properties != null)
            {
                foreach (KeyValuePair<string, object> p in properties.properties)
                {
                    this.block.properties[p.Key] = p.Value;
                }
            }
        }
    }
}
