// Stands in for Unity's UnityEngine.ParticleSystem: keeps play state, settings and a particle count (nothing
// is drawn). Emit adds particles up to maxParticles; they live for startLifetime seconds of the engine clock.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private readonly ShapeState shapeState = new ShapeState();
        private bool playing = true;
        private bool paused;
        private float simulatedTime;
        private int emitted;

        public Color startColor { get; set; } = Color.white;

        public int maxParticles { get; set; } = 1000;

        internal float startLifetime { get; set; } = 5f;

        public bool isPlaying
        {
            get { return this.playing && !this.paused; }
        }

        public bool isPaused
        {
            get { return this.paused; }
        }

        public int particleCount
        {
            get { return this.simulatedTime < this.startLifetime ? this.emitted : 0; }
        }

        public float time
        {
            get { return this.simulatedTime; }
        }

        public ShapeModule shape
        {
            get { return new ShapeModule(this.shapeState); }
        }

        public void Play()
        {
            this.playing = true;
            this.paused = false;
        }

        public void Pause()
        {
            this.paused = true;
        }

        public void Stop()
        {
            this.playing = false;
            this.paused = false;
        }

        public void Clear()
        {
            this.emitted = 0;
        }

        public void Simulate(float t)
        {
            this.Simulate(t, true, true);
        }

        public void Simulate(float t, bool withChildren, bool restart)
        {
            this.simulatedTime = restart ? t : this.simulatedTime + t;
            this.paused = true;
        }

        public void Emit(int count)
        {
            this.emitted = Mathf.Min(this.maxParticles, this.emitted + count);
            this.simulatedTime = 0f;
        }

        internal sealed class ShapeState
        {
            internal ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            internal float angle = 25f;
            internal float radius = 1f;
            internal float length = 5f;
            internal Vector3 box = Vector3.one;
        }

        public struct ShapeModule
        {
            private readonly ShapeState state;

            internal ShapeModule(ShapeState state)
            {
                this.state = state;
            }

            public ParticleSystemShapeType shapeType
            {
                get { return this.state.shapeType; }
                set { this.state.shapeType = value; }
            }

            public float angle
            {
                get { return this.state.angle; }
                set { this.state.angle = value; }
            }

            public float radius
            {
                get { return this.state.radius; }
                set { this.state.radius = value; }
            }

            public float length
            {
                get { return this.state.length; }
                set { this.state.length = value; }
            }

            public Vector3 box
            {
                get { return this.state.box; }
                set { this.state.box = value; }
            }
        }
    }
}
