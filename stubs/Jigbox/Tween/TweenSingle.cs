// Stands in for Jigbox.Tween.TweenSingle: a tween of a float value.
using System;
using UnityEngine;

namespace Jigbox.Tween
{
    public class TweenSingle : Tween<float>
    {
        public TweenSingle()
        {
        }

        public TweenSingle(Action<ITween<float>> onUpdate) : base(onUpdate)
        {
        }

        protected override float Lerp(float begin, float final, float rate)
        {
            return begin + (final - begin) * rate;
        }
    }
}
