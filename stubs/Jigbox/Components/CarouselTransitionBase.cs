// Stands in for Jigbox.Components.CarouselTransitionBase: moves a carousel's content to show a cell.
using UnityEngine;

namespace Jigbox.Components
{
    public class CarouselTransitionBase : MonoBehaviour
    {
        internal RectTransform Content { get; set; }

        // Moves the content at once to the local position.
        public virtual void MoveContent(Vector3 to)
        {
            if (this.Content != null)
            {
                this.Content.localPosition = to;
            }
        }
    }
}
