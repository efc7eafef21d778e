// Stands in for Jigbox.Tween.TweenVector3: a tween of a Vector3 value.
using System;
using UnityEngine;

namespace Jigbox.Tween
{
    public class TweenVector3 : Tween<Vector3>
    {
        public TweenVector3()
        {
        }

        public TweenVector3(Action<ITween<Vector3>> onUpdate) : base(onUpdate)
        {
        }

        protected override Vector3 Lerp(Vector3 begin, Vector3 final, float rate)
        {
            return begin + (final - begin) * rate;
        }
    }
}
