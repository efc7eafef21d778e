/*
 * Shows one text message in a frame that springs open vertically, as the shared base for
 * info-trigger dialog items. OnCreate finds the frame and its text view by hierarchy path, fills
 * in the text, anchors the frame and collapses it to zero height. StartAnimation then tweens the
 * frame's vertical scale from 0 to 1, positioning it and playing a sound when the delay ends. The
 * back key stays disabled from OnCreate until that tween completes.
 */
using Jigbox.Tween;
using Penguin.AsyncRunner;
using Penguin.DM.Dbapi;
using UnityEngine;

namespace Penguin.View.Common.Dialog
{
    public abstract class InfoTriggerCommonDialogItemBase : InfoTriggerDialogItemBase
    {
        private Transform messageFrame;
        private Jigbox.Components.TextView message;
        /// <summary>
        /// Read through IsBackKeyEnabled; set false in OnCreate and true only in the tween's
        /// completion callback, so the back key does nothing while the message opens.
        /// </summary>
        private bool isBackKeyEnabled;
        private TweenSingle tween = new TweenSingle();
        
        public override bool IsBackKeyEnabled
        {
            get
            {
                return this.isBackKeyEnabled;
            }
        }

        /// <summary>
        /// True centres the frame vertically on its parent; false pins it to the parent's bottom
        /// edge and lifts it by MessageAnchoredDistance when the tween's delay ends.
        /// </summary>
        protected virtual bool GenericLayout
        {
            get
            {
                return false;
            }
        }

        protected virtual string Message
        {
            get
            {
                return string.Empty;
            }
        }

        protected virtual float MessageTweenDelay
        {
            get
            {
                return 0.1f;
            }
        }

        protected virtual float MessageAnchoredDistance
        {
            get
            {
                return 128f;
            }
        }

        protected virtual string MessageFrameHierarchy
        {
            get
            {
                return "MessageFrame";
            }
        }

        protected virtual string MessageHierarchy
        {
            get
            {
                return "MessageFrame/Message";
            }
        }

        public override void OnCreate()
        {
            this.isBackKeyEnabled = false;
            // Transform.Find returns null for a missing path, so both hierarchy paths must exist
            // under this object or the lines below throw.
            this.messageFrame = this.transform.Find(this.MessageFrameHierarchy);
            Transform trans = this.transform.Find(this.MessageHierarchy);
            this.message = trans.GetComponent<Jigbox.Components.TextView>();
            this.message.Text = this.Message;
            RectTransform rectTransform = this.messageFrame.transform as RectTransform;
            // A centred pivot makes the y-scale grow outward from the frame's middle and makes the
            // offset set in StartAnimation measure to that middle.
            rectTransform.pivot = new Vector2(0.5f, 0.5f);
            if (this.GenericLayout) {
                rectTransform.anchorMin = new Vector2(0f, 0.5f);
                rectTransform.anchorMax = new Vector2(1f, 0.5f);
            }
            else {
                rectTransform.anchorMin = new Vector2(0f, 0f);
                rectTransform.anchorMax = new Vector2(1f, 0f);
            }
            // Zero y-scale keeps the frame hidden until StartAnimation opens it.
            this.messageFrame.localScale = new Vector3(1f, 0f, 1f);
        }

        public override ICompleter StartAnimation()
        {
            return new Completer(delegate(System.Action complete)
            {
                // Kills the tween left by OnCreate or an earlier call before a new one is built.
                this.tween.Kill();
                this.tween = new TweenSingle();
                this.tween.Begin = 0f;
                this.tween.Final = 1f;
                this.tween.Duration = 0.2f;
                this.tween.Delay = this.MessageTweenDelay;
                this.tween.OnEndDelay(delegate(ITween<float> t)
                {
                    RectTransform rt = this.messageFrame.transform as RectTransform;
                    if (this.GenericLayout)
                    {
                        rt.anchoredPosition = Vector3.zero;
                    }
                    else
                    {
                        // Half the frame's height plus the distance puts its bottom edge that far
                        // above the anchor; height 200 with the default 128 gives y = 100 + 128 =
                        // 228.
                        rt.anchoredPosition = new Vector2(0f, rt.sizeDelta.y / 2f + this.MessageAnchoredDistance);
                    }
                    SingletonMonoBehaviour<Sound>.Instance.Play(Penguin.DM.SoundDM.GetCueInfo(SoundEvent.CommonGetContentShowMessage));
                });
                this.tween.OnUpdate(delegate(ITween<float> t)
                {
                    this.messageFrame.localScale = new Vector3(1f, t.Value, 1f);
                });
                this.tween.OnComplete(delegate(ITween<float> t)
                {
                    this.messageFrame.localScale = Vector3.one;
                    complete.NullSafeInvoke();
                    this.isBackKeyEnabled = true;
                });
                this.tween.Start();
            });
        }
    }
}
