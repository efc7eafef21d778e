// Stands in for Jigbox.NovelKit.AdvFadeManager: fades the front (over the stage) or the back (behind it).
using UnityEngine;

namespace Jigbox.NovelKit
{
    public class AdvFadeManager : MonoBehaviour
    {
        [SerializeField]
        protected AdvFadeTransitionController front;

        [SerializeField]
        protected AdvFadeTransitionController back;

        public void BeginFade(float time, Color color, bool isFadeIn, bool isFront)
        {
            AdvFadeTransitionController controller = isFront ? this.front : this.back;
            controller.SetColor(color);
            if (isFadeIn)
            {
                controller.FadeIn(time);
            }
            else
            {
                controller.FadeOut(time);
            }
        }
    }
}
