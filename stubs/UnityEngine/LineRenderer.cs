// Stands in for Unity's UnityEngine.LineRenderer: keeps its points, width and colours (nothing is drawn).
namespace UnityEngine
{
    public sealed class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[2];

        public int positionCount
        {
            get { return this.positions.Length; }
            set { System.Array.Resize(ref this.positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            this.positions[index] = position;
        }

        public void SetVertexCount(int count)
        {
            this.positionCount = count;
        }

        public void SetPositions(Vector3[] positions)
        {
            if (positions.Length > this.positions.Length)
            {
                System.Array.Resize(ref this.positions, positions.Length);
            }
            System.Array.Copy(positions, this.positions, positions.Length);
        }

        public void SetColors(Color start, Color end)
        {
            this.startColor = start;
            this.endColor = end;
        }

        public AnimationCurve widthCurve { get; set; } = AnimationCurve.Linear(0f, 1f, 1f, 1f);

        public float widthMultiplier { get; set; } = 1f;

        public Color startColor { get; set; } = Color.white;

        public Color endColor { get; set; } = Color.white;
    }
}
