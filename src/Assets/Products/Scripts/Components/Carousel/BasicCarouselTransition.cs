/*
 * Carousel transition that can skip one MoveContent call: setting MoveContentBlockOnce drops the
 * next move and clears the flag, so later moves reach the base class.
 */
using Jigbox.Components;
using UnityEngine;

namespace Products.Scripts.Components.Carousel
{
    public class BasicCarouselTransition : Jigbox.Components.BasicCarouselTransition
    {
        public bool MoveContentBlockOnce { get; set; }

        public override void MoveContent(Vector3 to)
        {
            if (this.MoveContentBlockOnce)
            {
                this.MoveContentBlockOnce = false;
                return;
            }

            base.MoveContent(to);
        }
    }
}
