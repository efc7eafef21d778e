// Stands in for Jigbox.NovelKit.AdvObjectScreenEffection: a full-screen effect image faded in and out.
using Jigbox.Tween;
using UnityEngine;
using UnityEngine.UI;

namespace Jigbox.NovelKit
{
    public class AdvObjectScreenEffection : MonoBehaviour
    {
        protected TweenSingle alphaTween = new TweenSingle();

        [SerializeField]
        protected RawImage rawImage;

        public virtual void Show(float time)
        {
            this.gameObject.SetActive(true);
            this.alphaTween.Kill();
            this.alphaTween.FromTo(this.rawImage.color.a, 1f, time);
            this.alphaTween.Start();
        }

        public virtual void Hide(float time)
        {
            this.alphaTween.Kill();
            this.alphaTween.FromTo(this.rawImage.color.a, 0f, time);
            this.alphaTween.Start();
        }

        protected virtual void Awake()
        {
            this.alphaTween.OnUpdate(t =>
            {
                Color c = this.rawImage.color;
                c.a = t.Value;
                this.rawImage.color = c;
            });
        }

        protected virtual void OnDisable()
        {
            this.alphaTween.Complete();
        }
    }
}
