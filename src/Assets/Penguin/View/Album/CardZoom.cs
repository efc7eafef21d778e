/*
 * Animates a card between its resting pose and a zoomed pose over a black fade. In and Out each
 * run a half-second tween, from 0 to 1 and from 1 to 0. Both tweens drive OnTweenUpdate, which
 * interpolates fade colour, position, rotation and scale from that single value. The resting
 * position is read once in OnAwake, so the holder's layout position at that moment is where the
 * card returns to.
 */
using UnityEngine;
using Jigbox.Tween;
using Penguin.Loader;
using UnityEngine.UI;

namespace Penguin.View.Album
{
    public class CardZoom : ViewBase
    {
        /// <summary>
        /// Resting scale before defaultScaleFactor is applied; the zoomed end is always ZoomScale.
        /// </summary>
        private static readonly Vector3 DefaultScale = new Vector3(0.6666f, 0.6666f, 1f);
        private static readonly Vector3 ZoomScale = new Vector3(1.4f, 1.4f, 1.0f);
        /// <summary>
        /// Zooming turns the card a quarter-turn about z, so at full zoom it lies sideways.
        /// </summary>
        private static readonly Vector3 ZoomAngle = new Vector3(0f, 0f, 90f);

        [SerializeField]
        private Image fade;

        [SerializeField]
        private Transform cardHolder;

        [SerializeField]
        private float defaultScaleFactor = 1f;

        private Vector3 defaultPosition;

        public void In()
        {
            // The fade is enabled before the tween starts so darkening is visible from the first
            // frame; Out disables it only once its tween completes.
            fade.gameObject.SetActive(true);

            var tween = new TweenSingle();
            tween.Begin = 0f;
            tween.Final = 1f;
            tween.Duration = 0.5f;
            tween.OnUpdate(OnTweenUpdate);
            tween.Start();
        }

        public void Out()
        {
            var tween = new TweenSingle();
            tween.Begin = 1f;
            tween.Final = 0f;
            tween.Duration = 0.5f;
            tween.OnUpdate(OnTweenUpdate);
            tween.OnComplete(t =>
            {
                fade.gameObject.SetActive(false);
            });
            tween.Start();
        }

        protected override void OnAwake()
        {
            defaultPosition = cardHolder.transform.localPosition;
        }

        private void OnTweenUpdate(ITween<float> t)
        {
            fade.color = Color.Lerp(Color.clear, Color.black, t.Value);
            cardHolder.transform.localPosition = Vector3.Lerp(
                defaultPosition,
                Vector3.zero,
                t.Value);
            cardHolder.transform.localEulerAngles = Vector3.Lerp(
                Vector3.zero,
                ZoomAngle,
                t.Value);

            var scale = DefaultScale;
            // A zero or negative factor leaves DefaultScale unchanged; a factor of 1.5 gives a
            // resting scale of 0.9999 in x and y.
            if (defaultScaleFactor > 0f)
            {
                scale *= defaultScaleFactor;
            }
            cardHolder.transform.localScale = Vector3.Lerp(
                scale,
                ZoomScale,
                t.Value);
        }
    }
}
