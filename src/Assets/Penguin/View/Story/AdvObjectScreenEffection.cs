/*
 * Fades a RawImage's alpha with a tween for a screen effect. The object is activated on show and
 * deactivated when a tween ends at zero alpha. A time of zero or less sets alpha instantly.
 * OnDisable detaches the completion handler, forces the tween to finish, then reattaches the
 * handler so later fades still deactivate on completion.
 */
using Jigbox.Tween;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Story
{
    public class AdvObjectScreenEffection : Jigbox.NovelKit.AdvObjectScreenEffection
    {
        private bool isFirstTween;

        public AdvObjectScreenEffection()
        {
        }

        public override void Show( float time )
        {
            gameObject.SetActive( true );
            if ( time > 0.0f )
            {
                // Unless isFirstTween is set, the fade starts from the current alpha, so an
                // interrupted fade continues without a jump.
                alphaTween.Begin = isFirstTween ? 0.0f : rawImage.color.a;
                alphaTween.Final = 1.0f;
                alphaTween.Duration = time;
                alphaTween.Start();
            }
            else
            {
                var c = rawImage.color;
                c.a = 1.0f;
                rawImage.color = c;
            }
        }

        public override void Hide( float time )
        {
            if ( time > 0.0f )
            {
                alphaTween.Begin = rawImage.color.a;
                alphaTween.Final = 0.0f;
                alphaTween.Duration = time;
                alphaTween.Start();
            }
            else
            {
                var c = rawImage.color;
                c.a = 0.0f;
                rawImage.color = c;

                // The instant path deactivates here because no tween completion will do it.
                gameObject.SetActive( false );
            }
        }

        protected override void Awake()
        {
            base.Awake();
            alphaTween.OnComplete( OnCompleteAlpha );
        }

        protected override void OnDisable()
        {
            alphaTween.RemoveOnComplete( OnCompleteAlpha );
            alphaTween.Complete();
            alphaTween.OnComplete( OnCompleteAlpha );
        }

        private void OnCompleteAlpha( ITween<float> tween )
        {
            // A fade ending above zero keeps the object active; a hide ending at 0 deactivates it.
            gameObject.SetActive( tween.Value > 0.0f );
        }
    }
}
