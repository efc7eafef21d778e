// Stands in for Unity's UnityEngine.MeshFilter: holds the mesh a MeshRenderer draws.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            get
            {
                if (this.sharedMesh == null)
                {
                    this.sharedMesh = new Mesh();
                }
                return this.sharedMesh;
            }
            set { this.sharedMesh = value; }
        }
    }
}
