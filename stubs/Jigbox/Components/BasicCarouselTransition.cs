// Stands in for Jigbox.Components.BasicCarouselTransition: slides a carousel's content to the cell with a tween.
using Jigbox.Tween;
using UnityEngine;

namespace Jigbox.Components
{
    public class BasicCarouselTransition : CarouselTransitionBase
    {
        private readonly TweenVector3 tween = new TweenVector3();

        [SerializeField]
        private float duration = 0.3f;

        public BasicCarouselTransition()
        {
            this.tween.EasingType = EasingType.EaseOut;
            this.tween.OnUpdate(t =>
            {
                if (this.Content != null)
                {
                    this.Content.localPosition = t.Value;
                }
            });
        }

        public override void MoveContent(Vector3 to)
        {
            if (this.Content == null)
            {
                return;
            }
            this.tween.Kill();
            this.tween.Begin = this.Content.localPosition;
            this.tween.Final = to;
            this.tween.Duration = this.duration;
            this.tween.Start();
        }
    }
}
