// Stands in for Jigbox.NovelKit.AdvFadeTransitionController: a full-screen image that fades the screen out to
// its colour and back in.
using Jigbox.Tween;
using UnityEngine;
using UnityEngine.UI;

namespace Jigbox.NovelKit
{
    public class AdvFadeTransitionController : MonoBehaviour
    {
        [SerializeField]
        protected Image image;

        private readonly TweenSingle tween = new TweenSingle();

        public AdvFadeTransitionController()
        {
            this.tween.OnUpdate(t =>
            {
                Color c = this.image.color;
                c.a = t.Value;
                this.image.color = c;
            });
            this.tween.OnComplete(t =>
            {
                if (t.Value <= 0f)
                {
                    this.gameObject.SetActive(false);
                }
            });
        }

        public void SetColor(Color color)
        {
            color.a = this.image.color.a;
            this.image.color = color;
        }

        // Covers the screen.
        public virtual void FadeOut(float time)
        {
            this.gameObject.SetActive(true);
            this.Fade(1f, time);
        }

        // Uncovers the screen.
        public virtual void FadeIn(float time)
        {
            this.Fade(0f, time);
        }

        private void Fade(float to, float time)
        {
            this.tween.Kill();
            this.tween.FromTo(this.image.color.a, to, time);
            this.tween.Start();
        }
    }
}
