/*
 * Shows an idol's love-level gauge popup. It fades in, tweens the gauge through a list of (begin,
 * final) fill segments, raises the level icon and fires effects each time a segment fills
 * completely, and fades out after a delay. Play starts the chain: PlayLovePointAnimation runs one
 * segment per tween and calls itself for the next, with FadeOut as the final callback. LoadAsset
 * must have completed before Play, because FadeIn fires the instantiated effect's animator. The
 * gauge and fade tweens are killed and replaced rather than reused, and OnFinish stops them along
 * with any pending fade-out.
 */
namespace Penguin.View.Common
{
    using Jackpot;
    using Jigbox.Tween;
    using Penguin.DM;
    using Dbapi = Penguin.DM.Dbapi;
    using Penguin.Extends;
    using Penguin.Loader;
    using System;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    public class LoveGauge : ViewBase
    {
        [SerializeField]
        private LoveIcon loveIcon;

        [SerializeField]
        private Transform gaugeParent;

        [SerializeField]
        private LocalizedText value;

        [SerializeField]
        private Transform effectContainer;

        private Jigbox.Components.GraphicGroup graphicGroup;

        private GaugeImage[] gaugeImages;

        [SerializeField]
        private ParticleSystem expGaugeEffectParticle;

        [SerializeField]
        private Animator levelUpGaugeEffect;

        [SerializeField]
        private Animator loveUpEffect;

        [SerializeField]
        private Animator expGaugeEffect;

        private GaugeImage gauge;

        private TweenSingle gaugeTween = new TweenSingle();

        private TweenSingle fadeTween = new TweenSingle();

        private HomeDM.LoveInfo loveInfo;

        /// <summary>
        /// Opacity of the whole popup, starting at 0. Both fades tween from it, so an interrupted
        /// fade resumes from the current opacity.
        /// </summary>
        private float currentAlpha;

        /// <summary>
        /// Pending delayed fade-out. Both FadeIn and FadeOut finish it first, so an earlier delay
        /// cannot hide a replayed popup.
        /// </summary>
        private IScheduler scheduler;

        private Animator effectAnimator;

        private static readonly string EffectTriggerOn = "on";

        private static readonly string EffectTriggerOff = "off";

        private static readonly float GaugeSmoothnessRatio = 0.15f;

        private static readonly int GaugeMaxInNextGaugeupFrame = 15;

        private static readonly float FinishGaugeUpFadeOutDelay = 2f;

        /// <summary>
        /// Instantiates the effect prefab under effectContainer and moves all its particle systems
        /// to the Live2D layer; its Animator is kept for FadeIn.
        /// </summary>
        public IAsyncOperation LoadAsset()
        {
            return AssetLoader.LoadAsync<GameObject>(HomeLive2DDM.LoveGaugeEffectPath, delegate (GameObject prefab)
            {
                GameObject unityObject = UnityEngine.Object.Instantiate<GameObject>(prefab);
                unityObject.transform.SetParent(this.effectContainer, false);
                this.effectAnimator = unityObject.GetComponent<Animator>();
                ParticleSystem[] componentsInChildren = unityObject.GetComponentsInChildren<ParticleSystem>();
                int layer = LayerMask.NameToLayer("Live2D");
                ParticleSystem[] array = componentsInChildren;
                foreach (ParticleSystem particleSystem in array)
                {
                    particleSystem.gameObject.layer = layer;
                }
            });
        }

        /// <summary>
        /// Does nothing when there is no info or no segments, since the first segment seeds the
        /// gauge value. The icon starts at the level before the gain and is raised during the
        /// animation.
        /// </summary>
        public void Play(int idolId, HomeDM.LoveInfo loveInfo, bool isVirticalMode = false)
        {
            if (loveInfo == null)
            {
                return;
            }
            if (loveInfo.LevelGuageList.Count == 0)
            {
                return;
            }
            this.loveInfo = loveInfo;
            this.transform.localEulerAngles = (isVirticalMode ? (Vector3.forward * 90f) : Vector3.zero);
            this.loveIcon.Setup(loveInfo.BeforeLoveLevel.ToString(), loveInfo.IdolColor);
            this.value.text = string.Format("+{0}", loveInfo.GainLove);
            this.gaugeImages = this.gaugeParent.GetComponentsInChildren<GaugeImage>();
            this.gauge = this.ActiveGauge(idolId);
            this.gauge.Value = Mathf.Clamp01(loveInfo.LevelGuageList[0].Item1);
            this.graphicGroup = (this.graphicGroup ?? base.gameObject.AddComponent<Jigbox.Components.GraphicGroup>());
            base.gameObject.SetActive(true);
            this.FadeIn();
            SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(Dbapi.SoundEvent.HomeIdolLoveGauge));
            this.PlayLovePointAnimation(0, new Action(this.FadeOut));
        }

        /// <summary>
        /// Puts the three scene-placed effects on the UI layer, unlike the loaded prefab's
        /// particles, which LoadAsset moves to Live2D.
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();
            int layer = LayerMask.NameToLayer("UI");
            ViewUtility.SetLayerRecursively(this.loveUpEffect.gameObject, layer);
            ViewUtility.SetLayerRecursively(this.expGaugeEffect.gameObject, layer);
            ViewUtility.SetLayerRecursively(this.levelUpGaugeEffect.gameObject, layer);
        }

        protected override void OnFinish()
        {
            gaugeTween.Kill();
            fadeTween.Kill();
            if (scheduler != null)
            {
                scheduler.Finish();
            }
        }

        /// <summary>
        /// Tweens segment index from Item1 to Item2 over 0.8 s. On a level-up it schedules the next
        /// segment after GaugeMaxInNextGaugeupFrame frames; otherwise it settles the particle
        /// effect on the partial fill and stops. callback runs once the chain ends, and also
        /// immediately when loveInfo is null or index is past the list.
        /// </summary>
        private void PlayLovePointAnimation(int index, Action callback)
        {
            if (loveInfo == null)
            {
                callback.NullSafeInvoke();
                return;
            }
            if (index >= loveInfo.LevelGuageList.Count)
            {
                callback.NullSafeInvoke();
                return;
            }
            gaugeTween.Kill();
            gaugeTween = new TweenSingle();
            gaugeTween.Begin = loveInfo.LevelGuageList[index].Item1;
            gaugeTween.Final = loveInfo.LevelGuageList[index].Item2;
            gaugeTween.Duration = 0.8f;
            gaugeTween.OnUpdate(delegate (ITween<float> e)
            {
                gauge.Value = e.Value;
            });
            gaugeTween.OnComplete(delegate (ITween<float> e)
            {
                // Counts as a level-up only when the tween ends exactly at 1 and the segment had
                // length. So (0.4, 1.0) levels up, (0.2, 0.7) stops partway, and a zero-length (1,
                // 1) segment takes the stopping branch.
                if (Math.Abs(e.Value - 1f) < float.Epsilon && Math.Abs(loveInfo.LevelGuageList[index].Item1 - loveInfo.LevelGuageList[index].Item2) > float.Epsilon)
                {
                    // Shows BeforeLoveLevel + index + 1, capped at AfterLoveLevel. With before 3
                    // and after 4, segment 0 shows 4 and any later segment still shows 4.
                    loveIcon.Setup(Math.Min(loveInfo.BeforeLoveLevel + index + 1, loveInfo.AfterLoveLevel).ToString(), loveInfo.IdolColor);
                    SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(Dbapi.SoundEvent.LiveResultIdolLoveLevelUp));
                    string trigger = loveInfo.IdolName;
                    // The off trigger is set now and the idol-name trigger one frame later, so the
                    // animator receives them in separate frames.
                    levelUpGaugeEffect.SetTrigger(EffectTriggerOff);
                    Scheduler.DelayFrame(delegate
                    {
                        levelUpGaugeEffect.SetTrigger(trigger);
                    });
                    loveUpEffect.SetTrigger(EffectTriggerOff);
                    Scheduler.DelayFrame(delegate
                    {
                        loveUpEffect.SetTrigger(trigger);
                    });
                    // index is the captured variable, so incrementing it here is what the delayed
                    // call passes on.
                    if (++index < loveInfo.LevelGuageList.Count)
                    {
                        Scheduler.DelayFrame(GaugeMaxInNextGaugeupFrame, delegate
                        {
                            this.PlayLovePointAnimation(index, callback);
                        });
                    }
                    else
                    {
                        callback.NullSafeInvoke();
                    }
                }
                else
                {
                    this.UpdateReferenceExpGauge();
                    // Sets x to (value - 1) * width / 2: value 0.5 on a 200-wide rect gives -50,
                    // and value 1 gives 0. That is the midpoint of the filled span when the rect
                    // is centred on its pivot.
                    this.expGaugeEffectParticle.transform.localPosition = ((Vector3.left + Vector3.right * gauge.Value) * (gauge.rectTransform.rect.width * 0.5f));
                    ParticleSystem.ShapeModule shape = this.expGaugeEffectParticle.shape;
                    // Scales the emitter box's x size by the fill fraction and keeps y and z.
                    Vector3 box = new Vector3(shape.box.x * gauge.Value, shape.box.y, shape.box.z);
                    shape.box = box;
                    this.expGaugeEffect.SetTrigger(loveInfo.IdolName);
                    callback.NullSafeInvoke();
                }
            });
            SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(Dbapi.SoundEvent.LiveResultIdolLoveIncrement));
            gaugeTween.Start();
        }

        /// <summary>
        /// Enables only the image whose position, counted from 1, equals idolId (idolId 1 picks the
        /// first), disables the rest and returns it. Returns null if none matches.
        /// </summary>
        private GaugeImage ActiveGauge(int idolId)
        {
            for (int i = 0; i < gaugeImages.Length; i++)
            {
                gaugeImages[i].enabled = ((i + 1) == idolId);
            }
            return gaugeImages.FirstOrDefault((GaugeImage x) => x.enabled);
        }

        private void FadeIn()
        {
            fadeTween.Kill();
            fadeTween = new TweenSingle();
            fadeTween.Begin = currentAlpha;
            fadeTween.Final = 1f;
            // Duration scales with the distance left: from alpha 0.4 it takes 0.3 s, from 0 the
            // full 0.5 s.
            fadeTween.Duration = 0.5f * (1f - currentAlpha);
            fadeTween.OnUpdate(delegate (ITween<float> x)
            {
                currentAlpha = x.Value;
                graphicGroup.SetColorMultiply(Color.white, currentAlpha);
            });
            fadeTween.Start();
            // Cancels a pending fade-out, so a Play during its delay keeps the popup visible.
            if (scheduler != null)
            {
                scheduler.Finish();
            }
            this.effectAnimator.SetTrigger("on");
        }

        private void FadeOut()
        {
            // Cleared so any further PlayLovePointAnimation call only invokes its callback.
            loveInfo = null;
            if (scheduler != null)
            {
                scheduler.Finish();
            }
            scheduler = Scheduler.DelaySeconds(FinishGaugeUpFadeOutDelay, delegate
            {
                fadeTween.Kill();
                fadeTween = new TweenSingle();
                fadeTween.Begin = currentAlpha;
                fadeTween.Final = 0f;
                // Duration scales with current alpha, e.g. 0.5 s from full opacity.
                fadeTween.Duration = 0.5f * currentAlpha;
                fadeTween.OnUpdate(delegate (ITween<float> x)
                {
                    currentAlpha = x.Value;
                    graphicGroup.SetColorMultiply(Color.white, currentAlpha);
                });
                fadeTween.Start();
            });
        }

        private void UpdateReferenceExpGauge()
        {
            // Finds the particle named by loveInfo among the current particle's siblings and
            // switches the reference to it, so the positioning and trigger that follow act on that
            // particle.
            Transform transform = expGaugeEffectParticle.transform.parent.Find(loveInfo.LoveGaugeParticleName);
            PeLogger.Assert(transform != null, "target particle object is not found" + loveInfo.LoveGaugeParticleName);
            this.expGaugeEffectParticle = transform.GetComponent<ParticleSystem>();
        }
    }
}
