/*
 * A straight path from Source to Target for a note, with Length computed once at construction. The
 * default struct value has both points at zero and a Length of 0.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    public struct NoteLocus
    {
        private Vector2 source;
        private Vector2 target;
        private float length;

        public NoteLocus(Vector2 source, Vector2 target)
        {
            this.source = source;
            this.target = target;
            this.length = Vector2.Distance(source, target);
        }

        public Vector2 Source
        {
            get
            {
                return source;
            }
        }
        public Vector2 Target
        {
            get
            {
                return target;
            }
        }

        public float Length
        {
            get
            {
                return length;
            }
        }
    }

}
