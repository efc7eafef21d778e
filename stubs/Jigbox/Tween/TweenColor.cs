// Stands in for Jigbox.Tween.TweenColor: a tween of a Color value.
using System;
using UnityEngine;

namespace Jigbox.Tween
{
    public class TweenColor : Tween<Color>
    {
        public TweenColor()
        {
        }

        public TweenColor(Action<ITween<Color>> onUpdate) : base(onUpdate)
        {
        }

        protected override Color Lerp(Color begin, Color final, float rate)
        {
            return begin + (final - begin) * rate;
        }
    }
}
