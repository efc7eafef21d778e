// Stands in for Unity's UnityEngine.UI.VertexHelper: the vertex and triangle lists a Graphic builds its mesh in.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        private readonly List<UIVertex> vertices = new List<UIVertex>();
        private readonly List<int> indices = new List<int>();

        public void Clear()
        {
            this.vertices.Clear();
            this.indices.Clear();
        }

        internal void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            UIVertex v = UIVertex.simpleVert;
            v.position = position;
            v.color = color;
            v.uv0 = uv0;
            this.vertices.Add(v);
        }

        internal void AddTriangle(int idx0, int idx1, int idx2)
        {
            this.indices.Add(idx0);
            this.indices.Add(idx1);
            this.indices.Add(idx2);
        }

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in this.indices)
            {
                stream.Add(this.vertices[i]);
            }
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            for (int i = 0; i + 2 < verts.Count; i += 3)
            {
                int start = this.vertices.Count;
                this.vertices.Add(verts[i]);
                this.vertices.Add(verts[i + 1]);
                this.vertices.Add(verts[i + 2]);
                this.AddTriangle(start, start + 1, start + 2);
            }
        }
    }
}
