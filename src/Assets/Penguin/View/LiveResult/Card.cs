/*
 * Plays one card's result animation in two phases: the card experience gauge, then the love gauge.
 * BindEntryPoint creates the thumbnail and SetCard stores the card and hides the result parts;
 * both must run before ShowExpResult and ShowLoveResult. Each phase reads a level table, sets the
 * gauge, and runs a tween that moves points from gainExp into exp up to the next level threshold.
 * When a phase reaches the threshold it levels up and calls itself again after a frame delay.
 * OnUpdate eases the drawn gauges toward their target values every frame. Each phase reports
 * completion through its callback, and a card with UserCardId 0 skips both phases.
 */
using Jigbox.Components;
using Jigbox.Tween;
using Penguin.DM.Dbapi;
using LiveResultCard = Penguin.DM.LiveResultDM.LiveResultCard;
using CardLevelUpExpTable = Penguin.DM.LiveResultDM.CardLevelUpExpTable;
using IdolLovePointTable = Penguin.DM.LiveResultDM.IdolLovePointTable;
using Penguin.DM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Card;
using System;
using System.Collections.Generic;
using Jackpot;
using UnityEngine.UI;
using UnityEngine;

namespace Penguin.View.LiveResult
{
    /// <summary>
    /// 各カードの制御
    /// </summary>
    public class Card : ViewBase
    {
        // スライドアニメーション用
        private static readonly float SlideAnimationDuration = 0.25f;
        // ゲージアニメーション用
        private static readonly float GaugeSmoothnessRatio = 0.15f;
        /// <summary>
        /// Frames to wait after a level-up before the gauge runs again for the next level.
        /// </summary>
        private static readonly int GaugeMaxInNextGaugeupFrame = 15;
        /// <summary>
        /// Frames between a level-up and the level-up icon appearing.
        /// </summary>
        private static readonly int LevelUpEffectDelay = 5;
        /// <summary>
        /// Trigger names for the exp effect animators. The love phase uses card.IdolName as the
        /// trigger name instead.
        /// </summary>
        private static readonly string EffectTriggerOn = "on";
        private static readonly string EffectTriggerOff = "off";
        /// <summary>
        /// The base exp gauge colour, with each channel converted from 0–255 to Unity's 0–1 range.
        /// </summary>
        private static readonly Color GaugeColor = new Color(106f / 255f, 204f / 255f, 213f / 255f);

        [SerializeField]
        private Transform thumbnailContainer = null;

        [SerializeField]
        private GameObject cardExpObject = null;

        [SerializeField]
        private LocalizedText expText = null;

        [SerializeField]
        private LocalizedText boostedExpText = null;

        [SerializeField]
        private GameObject boostedExpTextObject = null;

        [SerializeField]
        private GaugeImage expGauge = null;

        [SerializeField]
        private GaugeImage expGaugeFrame = null;

        [SerializeField]
        private GameObject lovePointObject = null;

        [SerializeField]
        private Image loveIcon1 = null;

        [SerializeField]
        private Image loveIcon2 = null;

        [SerializeField]
        private LocalizedText loveLevelText = null;

        [SerializeField]
        private LocalizedText lovePointText = null;

        [SerializeField]
        private LocalizedText boostedLovePointText = null;

        [SerializeField]
        private GameObject boostedLovePointTextObject = null;

        [SerializeField]
        private GaugeImage idolLovePointGauge = null;

        [SerializeField]
        private GaugeImage idolLovePointGaugeFrame = null;

        [SerializeField]
        private GameObject levelUpIcon = null;

        [SerializeField]
        private Animator loveUpEffect = null;

        [SerializeField]
        private ParticleSystem expGaugeEffectParticle = null;

        [SerializeField]
        private Animator expGaugeEffect = null;

        [SerializeField]
        private Animator levelUpGaugeEffect = null;

        private EntryPoint entryPoint;
        private LiveResultCard card;
        private CardThumbnailLarge thumbnail;

        /// <summary>
        /// Targets the gauges ease toward in OnUpdate. Each Play*Animation call sets its target
        /// from the whole gain, clamped to 1.
        /// </summary>
        private float expGaugeDestValue;
        private float loveGaugeDestValue;

        /// <summary>
        /// One tween serves both phases. Each animation step kills the previous tween before
        /// creating a new one.
        /// </summary>
        private TweenSingle tween = new TweenSingle();
        /// <summary>
        /// Delayed actions scheduled by the exp phase. ShowLoveResult finishes and clears them
        /// before the love phase starts.
        /// </summary>
        private List<IScheduler> schedulerList = new List<IScheduler>();

        /// <summary>
        /// エントリポイント保持.
        /// </summary>
        public void BindEntryPoint(EntryPoint e)
        {
            entryPoint = e;

            // Creates the large thumbnail once and sizes it to this card's rect. SetCard calls
            // into it, so this method must run first.
            var asset = AssetLoader.Load<GameObject>(AssetPath.CardThumbnailLargePath);
            thumbnail = UnityEngine.Object.Instantiate(asset).GetComponent<CardThumbnailLarge>();
            thumbnail.transform.SetParent(thumbnailContainer, false);

            (thumbnail.transform as RectTransform).sizeDelta = (this.transform as RectTransform).sizeDelta;
        }

        /// <summary>
        /// カードをセットする
        /// </summary>
        public void SetCard(LiveResultCard card)
        {
            // Resets the card to a hidden state; the Show methods turn their parts back on.
            thumbnail.ApplyValueObject(card.Thumbnail);
            cardExpObject.SetActive(false);
            lovePointObject.SetActive(false);
            levelUpIcon.SetActive(false);
            idolLovePointGauge.gameObject.SetActive(true);
            idolLovePointGaugeFrame.gameObject.SetActive(true);

            this.card = card;
        }

        /// <summary>
        /// カード経験値の演出再生
        /// </summary>
        public void ShowExpResult(Action callback)
        {
            // ライブ結果報酬がカードの場合はnullになるため
            if (card.UserCardId == 0)
            {
                // Nothing is shown for this card, and the caller's sequence continues at once.
                callback.NullSafeInvoke();
                return;
            }

            // Only the label matching the boost state gets the text, and only that label is made
            // visible below.
            string expValueText = LocaleDM.GetText("live", "ui_View_LiveResult_Card_1", card.GainExp);
            if (LiveResultDM.IsBoosted)
            {
                boostedExpText.text = expValueText;
            }
            else
            {
                expText.text = expValueText;
            }

            expText.gameObject.SetActive(!LiveResultDM.IsBoosted);
            boostedExpTextObject.SetActive(LiveResultDM.IsBoosted);

            // Shows the stored starting fill, clamped to 0–1, until PlayCardExpAnimation
            // recomputes it from the level table.
            expGauge.Value = Mathf.Clamp01(card.BeforeLevelGaugeValue);
            expGaugeFrame.Value = expGauge.Value;
            cardExpObject.SetActive(true);

            PlayCardExpAnimation(card.Thumbnail.CardId, card.UserCardId, card.BeforeLevel, card.BeforeLevelExp, card.GainExp, callback);
        }

        /// <summary>
        /// カード親愛度の演出再生
        /// </summary>
        public void ShowLoveResult(Action callback)
        {
            // ライブ結果報酬がカードの場合はnullになるため
            if (card.UserCardId == 0)
            {
                callback.NullSafeInvoke();
                return;
            }

            // Hides the exp parts and the thumbnail's level and rank so the love gauge stands
            // alone.
            levelUpIcon.SetActive(false);

            cardExpObject.SetActive(false);
            thumbnail.LevelSetActive(false);
            thumbnail.RankSetActive(false);

            loveLevelText.text = card.BeforeLoveLevel.ToString();

            if (LiveResultDM.IsBoosted)
            {
                boostedLovePointText.text = card.GainLoveText;
            }
            else
            {
                lovePointText.text = card.GainLoveText;
            }

            // ThemeColor channels go straight into Unity's Color, so they are expected in the 0–1
            // range.
            loveIcon1.color = new Color(card.ThemeColor.R, card.ThemeColor.G, card.ThemeColor.B, card.ThemeColor.A);
            loveIcon2.color = new Color(card.ThemeColor.R, card.ThemeColor.G, card.ThemeColor.B, card.ThemeColor.A);

            idolLovePointGauge.Value = Mathf.Clamp01(card.BeforeLoveGaugeValue);
            idolLovePointGaugeFrame.Value = idolLovePointGauge.Value;
            lovePointObject.SetActive(true);
            lovePointText.gameObject.SetActive(!LiveResultDM.IsBoosted);
            boostedLovePointTextObject.SetActive(LiveResultDM.IsBoosted);

            // Pending exp-phase delayed actions are finished and dropped, and the exp effect is
            // switched off, before the love tween starts.
            foreach (var scheduler in schedulerList)
            {
                scheduler.FinishWithAction();
            }
            schedulerList.Clear();

            expGaugeEffect.SetTrigger(EffectTriggerOff);

            PlayLovePointAnimation(card.Thumbnail.CardId, card.BeforeLoveLevel, card.BeforeLove, card.GainLove, callback);
        }

        /// <inheritdoc/>
        protected override void OnUpdate()
        {
            // Runs every frame and eases both gauges toward their targets.
            UpdateExpGauge();
            UpdateLoveGauge();
        }

        /// <summary>
        /// 白ベースのブレンド色取得.
        /// </summary>
        private Color GetWhiteAlphaBlendColor(Color baseColor, float alpha)
        {
            // Moves each channel toward white by alpha: c + (1 − c) × alpha. For GaugeColor red,
            // 0.416 + 0.584 × 0.3 ≈ 0.591. The three-argument constructor leaves alpha at 1.
            return new Color(
                baseColor.r + (1f - baseColor.r) * alpha,
                baseColor.g + (1f - baseColor.g) * alpha,
                baseColor.b + (1f - baseColor.b) * alpha);
        }

        /// <summary>
        /// カード経験値アニメーション再生
        /// </summary>
        private void PlayCardExpAnimation(int cardId, int userCardId, int currentLevel, int exp, int gainExp, Action callback)
        {
            // The table gives the total exp at the start of the current level, the total at the
            // next level, and whether the card began at max level.
            CardLevelUpExpTable tableParam = LiveResultDM.GetCardLevelUpExpTable(cardId, userCardId, currentLevel);
            int currentLevelExpTable = tableParam.CurrentExpTable;
            int nextLevelExpTable = tableParam.NextExpTable;
            bool isLvMaxBegin = tableParam.IsBeginLvMax;

            // The gauge spans one level. With a current total of 100, a next total of 150, exp 120
            // and gain 50: the span is 50, the start fill is 20/50 = 0.4, and the target is 70/50,
            // clamped to 1. At max level, all three values equal the current total, giving a full
            // gauge.
            int gaugeMax = isLvMaxBegin ? currentLevelExpTable : nextLevelExpTable - currentLevelExpTable;
            int gaugeMaxIfGetGainExp = isLvMaxBegin ? currentLevelExpTable : exp + gainExp - currentLevelExpTable;
            int gaugeMinNow = isLvMaxBegin ? currentLevelExpTable : exp - currentLevelExpTable;

            expGaugeDestValue = Mathf.Clamp01((float)gaugeMaxIfGetGainExp / gaugeMax);
            expGauge.Value = Mathf.Clamp01((float)gaugeMinNow / gaugeMax);
            // While filling, the gauge uses a lighter tint and the frame lighter still, because
            // the frame blends the already lightened colour.
            expGauge.color = GetWhiteAlphaBlendColor(GaugeColor, 0.3f);
            expGaugeFrame.Value = expGauge.Value;
            expGaugeFrame.color = GetWhiteAlphaBlendColor(expGauge.color, 0.3f);

            // Lvが最大値の場合にはゲージが増えないし、gainExpが0(報酬が変化しない)場合にはアニメーションしない
            if (isLvMaxBegin || gainExp == 0)
            {
                callback.NullSafeInvoke();
                return;
            }

            // Stops any tween still running from an earlier step so two tweens never write exp at
            // once.
            tween.Kill();
            tween = new TweenSingle();
            // Begin is exp here, since the max-level case has already returned. Final is capped at
            // the next threshold: 120 + 50 = 170 becomes 150.
            tween.Begin = isLvMaxBegin ? currentLevelExpTable : exp;
            tween.Final = exp + gainExp > nextLevelExpTable ? nextLevelExpTable : exp + gainExp;
            tween.Duration = 0.8f;
            tween.OnUpdate((e) =>
            {
                // exp follows the truncated tween value, and gainExp drops by the same amount, so
                // their sum stays fixed. A value of 135.7 moves 15: exp becomes 135 and gainExp
                // 35.
                int gainExpAmount = (int)e.Value - exp;

                //「カード経験値」が増えていく際に都度ゲージのメモリが増えていくアニメーションを再生
                exp += gainExpAmount;
                gainExp -= gainExpAmount;
            });

            tween.OnComplete((e) =>
            {
                // Stops the increment sound started just before tween.Start.
                Sound.Instance.Stop(DM.SoundDM.GetCueInfo(SoundEvent.LiveResultCardExpIncrement));

                //経験値ゲージの最大値を超えてもまだ経験値が余っている、つまりこれ以降レベルアップしている場合、
                //レベルアップエフェクトが入った後もう一回経験値ゲージを連鎖して動かす
                if (exp == nextLevelExpTable && !isLvMaxBegin)
                {
                    // The threshold was reached, so the level goes up and the call repeats with
                    // the leftover gain. From the example, exp 150 with 20 left restarts on the
                    // next level's table. An exact hit leaves gainExp at 0, and the repeat call
                    // returns through its early exit and invokes the callback.
                    ++currentLevel;
                    thumbnail.SetLevelText(currentLevel);

                    Sound.Instance.Play(SoundDM.GetCueInfo(SoundEvent.LiveResultCardLevelUp));
                    levelUpGaugeEffect.SetTrigger(EffectTriggerOff);
                    // The trigger is set off now and on in a delayed call, so the animator replays
                    // the level-up effect.
                    schedulerList.Add(Scheduler.DelayFrame(() =>
                    {
                        levelUpGaugeEffect.SetTrigger(EffectTriggerOn);
                    }));

                    levelUpIcon.SetActive(false);
                    // The icon is hidden at once and shown again LevelUpEffectDelay frames later.
                    schedulerList.Add(Scheduler.DelayFrame(LevelUpEffectDelay, () => levelUpIcon.SetActive(true)));

                    // Storing the scheduler lets ShowLoveResult finish it, along with the repeat
                    // call it holds.
                    schedulerList.Add(Scheduler.DelayFrame(GaugeMaxInNextGaugeupFrame, () =>
                    {
                        PlayCardExpAnimation(cardId, userCardId, currentLevel, exp, gainExp, callback);
                    }));
                }
                else
                {
                    // Final segment: the gauge tweens back from the light tint to GaugeColor, and
                    // the frame to its single blend of GaugeColor.
                    var colorTweenExpGauge = expGauge.GetComponent<TweenColor>();
                    colorTweenExpGauge.Tween.Begin = expGauge.color;
                    colorTweenExpGauge.Tween.Final = GaugeColor;
                    colorTweenExpGauge.Tween.Start();

                    var colorTweenExpGaugeFrame = expGaugeFrame.GetComponent<TweenColor>();
                    colorTweenExpGaugeFrame.Tween.Begin = expGaugeFrame.color;
                    colorTweenExpGaugeFrame.Tween.Final = GetWhiteAlphaBlendColor(GaugeColor, 0.3f);
                    colorTweenExpGaugeFrame.Tween.Start();

                    // x = (−1 + v) × width / 2. With v = 0.4 and width 200 this gives −60, the
                    // middle of the filled part for a centred gauge that fills from the left.
                    expGaugeEffectParticle.transform.localPosition =
                        (Vector3.left + Vector3.right * expGauge.Value) *
                        (expGauge.rectTransform.rect.width * 0.5f);

                    // Scales the emitter box width by the fill value. The shape module is assigned
                    // back so the change is applied to the particle system.
                    var shape = expGaugeEffectParticle.shape;
                    var box = new Vector3(shape.box.x * expGauge.Value, shape.box.y, shape.box.z);
                    shape.box = box;
                    expGaugeEffect.SetTrigger(EffectTriggerOn);

                    // Called only after the last segment, once the effects have started.
                    callback.NullSafeInvoke();
                }
            });

            // Starts the increment sound, which OnComplete stops.
            Sound.Instance.Play(SoundDM.GetCueInfo(SoundEvent.LiveResultCardExpIncrement));
            tween.Start();
        }

        /// <summary>
        /// カード親愛度アニメーション再生
        /// </summary>
        private void PlayLovePointAnimation(int cardId, int currentLevel, int exp, int gainExp, Action callback)
        {
            // The love table has no max-level flag, so a NextExpTable of 0 marks max level.
            IdolLovePointTable tableParam = LiveResultDM.GetIdolLovePointTable(cardId, currentLevel);
            int currentLevelExpTable = tableParam.CurrentExpTable;
            int nextLevelExpTable = tableParam.NextExpTable;
            bool isLvMaxBegin = tableParam.NextExpTable == 0;

            // The same one-level span and clamping as the exp gauge, using love points.
            int gaugeMax = isLvMaxBegin ? currentLevelExpTable : nextLevelExpTable - currentLevelExpTable;
            int gaugeMaxIfGetGainExp = isLvMaxBegin ? currentLevelExpTable : exp + gainExp - currentLevelExpTable;
            int gaugeMinNow = isLvMaxBegin ? currentLevelExpTable : exp - currentLevelExpTable;

            loveGaugeDestValue = Mathf.Clamp01((float)gaugeMaxIfGetGainExp / gaugeMax);
            idolLovePointGauge.Value = Mathf.Clamp01((float)gaugeMinNow / gaugeMax);
            // The theme colour is lightened while filling; the frame is lightened twice.
            idolLovePointGauge.color = GetWhiteAlphaBlendColor(new Color(card.ThemeColor.R, card.ThemeColor.G, card.ThemeColor.B, card.ThemeColor.A), 0.3f);
            idolLovePointGaugeFrame.Value = idolLovePointGauge.Value;
            idolLovePointGaugeFrame.color = GetWhiteAlphaBlendColor(idolLovePointGauge.color, 0.3f);

            // Lvが最大値の場合にはゲージが増えないし、gainExpが0(報酬が変化しない)場合にはアニメーションしない
            if (isLvMaxBegin || gainExp == 0)
            {
                callback.NullSafeInvoke();
                return;
            }

            tween.Kill();
            tween = new TweenSingle();
            // Begin and Final follow the exp phase: start at the current points and stop at the
            // next threshold.
            tween.Begin = isLvMaxBegin ? currentLevelExpTable : exp;
            tween.Final = exp + gainExp > nextLevelExpTable ? nextLevelExpTable : exp + gainExp;
            tween.Duration = 0.8f;
            tween.OnUpdate((e) =>
            {
                // Keeps exp + gainExp constant while points move from the gain into the current
                // total.
                int gainExpAmount = (int)e.Value - exp;

                //「カード経験値」が増えていく際に都度ゲージのメモリが増えていくアニメーションを再生
                exp += gainExpAmount;
                gainExp -= gainExpAmount;
            });

            tween.OnComplete((e) =>
            {
                //経験値ゲージの最大値を超えてもまだ経験値が余っている、つまりこれ以降レベルアップしている場合、
                //レベルアップエフェクトが入った後もう一回経験値ゲージを連鎖して動かす
                if (exp == nextLevelExpTable && !isLvMaxBegin)
                {
                    // A love level-up updates the displayed level, then replays the effects under
                    // the idol-named trigger.
                    ++currentLevel;
                    loveLevelText.text = currentLevel.ToString();

                    Sound.Instance.Play(SoundDM.GetCueInfo(SoundEvent.LiveResultIdolLoveLevelUp));
                    levelUpGaugeEffect.SetTrigger(EffectTriggerOff);
                    // Both animators are set to "off" now and get card.IdolName as their trigger
                    // in a delayed call, restarting the idol's effect.
                    Scheduler.DelayFrame(() => levelUpGaugeEffect.SetTrigger(card.IdolName));
                    loveUpEffect.SetTrigger(EffectTriggerOff);
                    Scheduler.DelayFrame(() => loveUpEffect.SetTrigger(card.IdolName));

                    // Continues with the leftover love points after GaugeMaxInNextGaugeupFrame
                    // frames.
                    Scheduler.DelayFrame(GaugeMaxInNextGaugeupFrame, () => PlayLovePointAnimation(cardId, currentLevel, exp, gainExp, callback));
                }
                else
                {
                    // Final segment: the gauge tweens to the full theme colour, and the frame to
                    // its lightened blend.
                    var changeColorIdolLovePointGauge = idolLovePointGauge.GetComponent<TweenColor>();
                    changeColorIdolLovePointGauge.Tween.Begin = idolLovePointGauge.color;
                    changeColorIdolLovePointGauge.Tween.Final = new Color(card.ThemeColor.R, card.ThemeColor.G, card.ThemeColor.B, card.ThemeColor.A);
                    changeColorIdolLovePointGauge.Tween.Start();

                    var changeColorIdolLovePointGaugeFrame = idolLovePointGaugeFrame.GetComponent<TweenColor>();
                    changeColorIdolLovePointGaugeFrame.Tween.Begin = idolLovePointGaugeFrame.color;
                    changeColorIdolLovePointGaugeFrame.Tween.Final = GetWhiteAlphaBlendColor(new Color(card.ThemeColor.R, card.ThemeColor.G, card.ThemeColor.B, card.ThemeColor.A), 0.3f);
                    changeColorIdolLovePointGaugeFrame.Tween.Start();

                    // Swaps expGaugeEffectParticle for the idol-specific particle before it is
                    // positioned. Later uses of the field refer to the new particle.
                    UpdateReferenceExpGauge();

                    // Uses the same centring formula as the exp phase, based on the love gauge's
                    // fill and width.
                    expGaugeEffectParticle.transform.localPosition =
                        (Vector3.left + Vector3.right * idolLovePointGauge.Value) *
                        (idolLovePointGauge.rectTransform.rect.width * 0.5f);

                    var shape = expGaugeEffectParticle.shape;
                    var box = new Vector3(shape.box.x * idolLovePointGauge.Value, shape.box.y, shape.box.z);
                    shape.box = box;

                    // Starts the gauge effect using the idol name as the trigger.
                    expGaugeEffect.SetTrigger(card.IdolName);

                    callback.NullSafeInvoke();
                }
            });

            Sound.Instance.Play(SoundDM.GetCueInfo(SoundEvent.LiveResultIdolLoveIncrement));
            tween.Start();
        }

        /// <summary>
        /// 位置を更新.
        /// </summary>
        /// <param name="pos">格納先の座標.</param>
        private void UpdatePosition(Vector3 pos)
        {
            // Sets the position in the parent's space, not the world.
            transform.localPosition = pos;
        }

        /// <summary>
        /// カード経験値のゲージアニメーションをアップデートする.
        /// </summary>
        private void UpdateExpGauge()
        {
            // Returns early when the gauge reference is null.
            if (expGauge == null)
            {
                return;
            }

            // ゲージの増加アニメーションのアップデート
            if (expGaugeDestValue < expGauge.Value)
            {
                // A target below the current fill means a new level segment, such as a target of
                // 0.4 while the gauge shows 1. The gauge drops to 0 and fills up again.
                expGauge.Value = 0;
            }

            // Each frame covers 15% of the remaining distance: from 0 toward 1 that is 0.15, then
            // 0.2775, getting closer without ever reaching the target exactly.
            float distance = expGaugeDestValue - expGauge.Value;
            expGauge.Value = expGauge.Value + distance * GaugeSmoothnessRatio;
            expGaugeFrame.Value = expGauge.Value;
        }

        /// <summary>
        /// カード親愛度のゲージアニメーションをアップデートする.
        /// </summary>
        private void UpdateLoveGauge()
        {
            // The same reset-and-ease rule as the exp gauge, applied to the love gauge and its
            // frame.
            if (loveGaugeDestValue < idolLovePointGauge.Value)
            {
                idolLovePointGauge.Value = 0;
            }

            float distance = loveGaugeDestValue - idolLovePointGauge.Value;
            idolLovePointGauge.Value = idolLovePointGauge.Value + distance * GaugeSmoothnessRatio;
            idolLovePointGaugeFrame.Value = idolLovePointGauge.Value;
        }

        /// <summary>
        /// カード経験値のゲージエフェクトをターゲットのものに差し替える
        /// </summary>
        private void UpdateReferenceExpGauge()
        {
            // Looks for a sibling of the current particle named by card.LoveGaugeParticleName. The
            // assert logs the name when no such sibling is found.
            Transform transformGauge = expGaugeEffectParticle.transform.parent.Find(card.LoveGaugeParticleName);
            PeLogger.Assert(transformGauge != null, "target particle object is not found" + card.LoveGaugeParticleName);
            expGaugeEffectParticle = transformGauge.GetComponent<ParticleSystem>();
        }
    }
}
