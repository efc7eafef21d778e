// Stands in for Jigbox.Tween.TweenVector2: a tween of a Vector2 value.
using System;
using UnityEngine;

namespace Jigbox.Tween
{
    public class TweenVector2 : Tween<Vector2>
    {
        public TweenVector2()
        {
        }

        public TweenVector2(Action<ITween<Vector2>> onUpdate) : base(onUpdate)
        {
        }

        protected override Vector2 Lerp(Vector2 begin, Vector2 final, float rate)
        {
            return begin + (final - begin) * rate;
        }
    }
}
