// Stands in for Jigbox.NovelKit.AdvWindowTextController: shows a text in the message window character by
// character (captionSpeed seconds each; at once when 0), with its speaker label; when the text is all shown it
// asks onEndShowText whether to stop there and shows the click marker.
using System;
using UnityEngine;

namespace Jigbox.NovelKit
{
    public class AdvWindowTextController : MonoBehaviour
    {
        public class TextInfo
        {
            public TextInfo(string label, string text, string sound)
            {
                this.Label = label ?? string.Empty;
                this.Text = text ?? string.Empty;
                this.Sound = sound;
            }

            public string Label { get; private set; }

            public string Text { get; private set; }

            public string Sound { get; private set; }
        }

        [SerializeField]
        protected Components.TextView mainText;

        [SerializeField]
        protected Components.TextView labelText;

        [SerializeField]
        protected GameObject labelRoot;

        [SerializeField]
        protected GameObject clickMarker;

        [SerializeField]
        protected bool isAutoHideLabel = true;

        [SerializeField]
        protected float captionSpeed = 0.05f;

        protected int currentIndex;

        protected int textLength;

        protected Func<bool> onEndShowText;

        private string newLineTag = string.Empty;
        private bool showing;
        private float elapsed;

        public Components.TextView MainText
        {
            get { return this.mainText; }
        }

        public bool IsEndShowText
        {
            get { return !this.showing; }
        }

        public virtual void Init(Func<bool> onEndShowText, string newLineTag)
        {
            this.onEndShowText = onEndShowText;
            this.newLineTag = newLineTag ?? string.Empty;
            this.showing = false;
            if (this.clickMarker != null)
            {
                this.clickMarker.SetActive(false);
            }
        }

        public virtual void SetText(TextInfo info)
        {
            string text = this.newLineTag.Length > 0 ? info.Text.Replace(this.newLineTag, "\n") : info.Text;
            this.mainText.Text = text;
            this.textLength = this.mainText.TextLength;
            this.currentIndex = 0;
            this.elapsed = 0f;
            this.mainText.VisibleLength = 0;
            this.showing = true;
            if (this.SetTextA(info))
            {
                this.showing = false;
            }
        }

        public void ShowTextAll()
        {
            if (!this.showing)
            {
                return;
            }
            this.showing = false;
            this.currentIndex = this.textLength;
            this.EndShowText();
        }

        // Sets the label; true when the text is shown at once (and EndShowText has run).
        protected virtual bool SetTextA(TextInfo info)
        {
            if (this.labelText != null)
            {
                this.labelText.Text = info.Label;
                if (this.labelRoot != null)
                {
                    this.labelRoot.SetActive(!this.isAutoHideLabel || !string.IsNullOrEmpty(info.Label));
                }
            }
            if (this.clickMarker != null)
            {
                this.clickMarker.SetActive(false);
            }
            if (this.captionSpeed <= 0f)
            {
                this.currentIndex = this.textLength;
                this.EndShowText();
                return true;
            }
            return false;
        }

        protected virtual void EndShowText()
        {
            this.mainText.VisibleLength = this.textLength;
            bool isFreeze = this.onEndShowText == null || this.onEndShowText();
            if (this.clickMarker != null && isFreeze)
            {
                this.clickMarker.SetActive(true);
            }
        }

        protected virtual void Update()
        {
            if (!this.showing)
            {
                return;
            }
            this.elapsed += Time.deltaTime;
            this.currentIndex = Math.Min(this.textLength, (int)(this.elapsed / this.captionSpeed));
            this.mainText.VisibleLength = this.currentIndex;
            if (this.currentIndex >= this.textLength)
            {
                this.showing = false;
                this.EndShowText();
            }
        }
    }
}
