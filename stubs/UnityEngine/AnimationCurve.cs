// Stands in for Unity's UnityEngine.AnimationCurve: keys evaluated with Hermite interpolation by their tangents.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.m_Keys = keys ?? new Keyframe[0];
            Array.Sort(this.m_Keys, (a, b) => a.time.CompareTo(b.time));
        }

        public AnimationCurve() : this(new Keyframe[0])
        {
        }

        public Keyframe[] keys
        {
            get { return (Keyframe[])this.m_Keys.Clone(); }
            set { this.m_Keys = (Keyframe[])value.Clone(); }
        }

        public int length
        {
            get { return this.m_Keys.Length; }
        }

        public Keyframe this[int index]
        {
            get { return this.m_Keys[index]; }
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public float Evaluate(float time)
        {
            if (this.m_Keys.Length == 0)
            {
                return 0f;
            }
            if (time <= this.m_Keys[0].time)
            {
                return this.m_Keys[0].value;
            }
            Keyframe last = this.m_Keys[this.m_Keys.Length - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            int i = 1;
            while (this.m_Keys[i].time < time)
            {
                i++;
            }
            Keyframe a = this.m_Keys[i - 1];
            Keyframe b = this.m_Keys[i];
            float dt = b.time - a.time;
            float t = (time - a.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
                + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }
    }
}
