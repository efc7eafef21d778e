// Stands in for Jigbox.NovelKit.AdvObject2D: a picture on the stage (an Image), faded in and out over its show
// transition time.
using Jigbox.Tween;
using UnityEngine;
using UnityEngine.UI;

namespace Jigbox.NovelKit
{
    public class AdvObject2D : AdvObjectBase
    {
        [SerializeField]
        protected Image img;

        private readonly TweenSingle fade = new TweenSingle();

        public AdvObject2D()
        {
            this.fade.OnUpdate(t =>
            {
                Color c = this.img.color;
                c.a = t.Value;
                this.img.color = c;
            });
            this.fade.OnComplete(t =>
            {
                if (t.Value <= 0f)
                {
                    this.gameObject.SetActive(false);
                }
            });
        }

        public float ShowTransitionTime { get; set; }

        public override Material Material
        {
            get { return this.img.material; }
            set { this.img.material = value; }
        }

        public override void Init(int id, ObjectType type, AdvObjectSetting.ObjectSetting setting)
        {
            base.Init(id, type, setting);
            this.ShowTransitionTime = setting.ShowTransitionTime;
            this.gameObject.SetActive(false);
        }

        public override void Show()
        {
            this.gameObject.SetActive(true);
            this.Fade(1f);
        }

        public override void Hide()
        {
            this.Fade(0f);
        }

        public override void LoadResource(IAdvResourceLoader loader, string resourcePath)
        {
            this.img.sprite = loader.Load<Sprite>(resourcePath, null);
            this.ResizeToResource();
        }

        // Sizes the image to its sprite.
        protected void ResizeToResource()
        {
            if (this.img.sprite != null)
            {
                this.img.rectTransform.sizeDelta = this.img.sprite.rect.size;
            }
        }

        private void Fade(float to)
        {
            this.fade.Kill();
            this.fade.Begin = this.img.color.a;
            this.fade.Final = to;
            this.fade.Duration = this.ShowTransitionTime;
            this.fade.Start();
        }
    }
}
