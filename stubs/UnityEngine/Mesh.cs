// Stands in for Unity's UnityEngine.Mesh: vertex data and its bounds (nothing is drawn).
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] vertexArray = new Vector3[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])this.vertexArray.Clone(); }
            set { this.vertexArray = (Vector3[])value.Clone(); }
        }

        public Vector2[] uv { get; set; } = new Vector2[0];

        public int[] triangles { get; set; } = new int[0];

        public Color[] colors { get; set; } = new Color[0];

        public Bounds bounds { get; set; }

        public void MarkDynamic()
        {
        }

        public void RecalculateBounds()
        {
            if (this.vertexArray.Length == 0)
            {
                this.bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = this.vertexArray[0];
            Vector3 max = this.vertexArray[0];
            foreach (Vector3 v in this.vertexArray)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            this.bounds = new Bounds((min + max) / 2f, max - min);
        }
    }
}
