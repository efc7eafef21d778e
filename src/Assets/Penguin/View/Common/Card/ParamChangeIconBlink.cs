/*
 * Fades an icon's alpha in a loop by sampling an animation curve over a repeating time window each
 * frame. Time runs from zero and wraps every durationSec seconds, so the curve is read from 0 up
 * to just below 1 and then starts over.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Common.Card
{
    public class ParamChangeIconBlink : ViewBase
    {
        [SerializeField] private Image iconImage;
        [SerializeField] private float durationSec;
        [SerializeField] private AnimationCurve alphaCurve;
        
        private float passedTimeSec = 0;
        
        protected override void OnUpdate()
        {
            base.OnUpdate();

            if (iconImage == null || alphaCurve == null) return;
            
            var d = Mathf.Max(durationSec, 0.1f); // ゼロ除算対策
            // Normalised loop position; for example, with a duration of 2 s and 3.5 s elapsed,
            // Repeat gives 1.5 and x is 0.75.
            var x = Mathf.Repeat(passedTimeSec, d) / d;
            var y = alphaCurve.Evaluate(x); // カーブから補完した値
            var color = iconImage.color;
            color.a = y;
            iconImage.color = color;

            // Time is advanced after sampling, so the first frame always reads the curve at 0.
            passedTimeSec += Time.deltaTime;
        }
    }
}
