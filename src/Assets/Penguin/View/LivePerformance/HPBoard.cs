/*
 * Shows the live HP gauge, the HP number and the HP bar effects. BindPlayer stores the player and
 * seeds the cached HP with the maximum. OnStart sets up the number board, the gauge scale and an
 * effect animator instance, then shows the current HP. HPChangedEventHandler reads the new HP from
 * LiveLogicDM, sets a new gauge target and number, and fires animator triggers by comparing old
 * and new HP. OnUpdate eases the gauge toward its target each frame and syncs the digit effect
 * sprites with an Image under the effect anchor.
 */
using Penguin.DM;
using Penguin.View;
using System;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    public class HPBoard : ViewBase
    {
        [SerializeField]
        private SpriteGauge hpBar;

        [SerializeField]
        private SpriteNumberBoard hpNumber;

        /// <summary>
        /// Instantiated once in OnStart; the copy is kept in hpBarEffectAnimator and driven by
        /// Pause, Resume and UpdateEffect.
        /// </summary>
        [SerializeField]
        private AnimatorController hpBarEffectAnimatorPrefab;

        [SerializeField]
        private Transform hpBarEffectAnchor;

        private AnimatorController hpBarEffectAnimator;

        private Player player;

        /// <summary>
        /// Gauge fraction per HP point, set in OnStart before any UpdateHP call because
        /// gaugeDestValue is built from it.
        /// </summary>
        private float hpUnit;

        private static readonly string RecoveryEffectTriggerName = "heal";
        private static readonly string DangerEffectTriggerName = "on";
        private static readonly string EffectTriggerNameOff = "off";
        /// <summary>
        /// Each frame the gauge covers a quarter of its remaining distance, e.g. 1.0 toward 0.5
        /// gives 0.875, then 0.78125.
        /// </summary>
        private static readonly float GaugeSmoothnessRatio = 0.25f;

        [SerializeField]
        private Texture lowHpSprite;

        [SerializeField]
        private Texture highHpSprite;

        [SerializeField]
        private Transform spriteHpBoard;

        [SerializeField]
        private SpriteRenderer[] effectSprites;

        private UnityEngine.UI.Image effectColorSource;

        /// <summary>
        /// Target the gauge eases toward in OnUpdate; hpBar.Value itself lags behind it.
        /// </summary>
        private float gaugeDestValue;

        /// <summary>
        /// Last HP seen, kept so HPChangedEventHandler can tell gain from loss.
        /// </summary>
        private int hp;

        public HPBoard()
        {
        }

        public void BindPlayer(Player player)
        {
            this.player = player;
            // Starting from the maximum means the first change is compared against full HP.
            hp = LiveLogicDM.HPMax;
        }

        public void Pause()
        {
            EffectUtil.PauseAnimatorAndChildParticles(hpBarEffectAnimator);
        }

        public void Resume()
        {
            EffectUtil.ResumeAnimatorAndChildParticles(hpBarEffectAnimator);
        }

        public void Hide()
        {
            // Both the board and the separately placed sprite board are scaled to zero, since
            // hiding one leaves the other visible.
            base.transform.localScale = Vector3.zero;
            spriteHpBoard.localScale = Vector3.zero;
        }

        public void HPChangedEventHandler()
        {
            // The old value must be saved before hp is overwritten so UpdateEffect gets both.
            int prevHP = hp;
            hp = LiveLogicDM.HP;
            this.UpdateHP(hp);
            this.UpdateEffect(prevHP, hp);
        }

        protected override void OnStart()
        {
            if (hpNumber != null)
            {
                hpNumber.Setup();
            }
            // The gauge is full at the smaller of the maximum and the display bound, e.g. HPMax
            // 200 and bound 100 give 0.01 per point.
            hpUnit = 1.0f / Math.Min(LiveLogicDM.HPMax, LiveLogicDM.HPDisplayUpperBound);
            hpBarEffectAnimator = UnityEngine.Object.Instantiate<AnimatorController>(this.hpBarEffectAnimatorPrefab);
            hpBarEffectAnimator.transform.SetParent(this.hpBarEffectAnchor, false);
            effectColorSource = hpBarEffectAnchor.gameObject.GetComponentInChildren<UnityEngine.UI.Image>();
            hpBar.SetScale(hpBar.transform.localScale);
			// Runs after hpUnit is set so the initial target is scaled correctly.
			UpdateHP(LiveLogicDM.HP);
        }

        protected override void OnUpdate()
        {
            float dv = gaugeDestValue - hpBar.Value;
            hpBar.Value += (dv * GaugeSmoothnessRatio);

            // The divisor shrinks 100, 10, 1, then 0, so sprite 0 needs HP of at least 100, sprite
            // 1 at least 10, sprite 2 at least 1; with HP 57 only sprites 1 and 2 show.
            int digitValue = 100;
            for (int j = 0; j < effectSprites.Length; ++j)
            {
                effectSprites[j].color = effectColorSource.color;
                // Each sprite copies the colour of the anchor's Image and is visible only while
                // that Image is enabled and active.
                bool b = effectColorSource.enabled && effectColorSource.gameObject.activeInHierarchy;
                b &= (LiveLogicDM.HP >= digitValue);
                digitValue /= 10;
                effectSprites[j].enabled = b;
            }
        }

        private void UpdateHP(int hp)
        {
            // HP above the display bound is capped, e.g. 150 with a bound of 100 shows 100 and
            // fills the gauge.
            int hpDisplayed = Math.Min(hp, LiveLogicDM.HPDisplayUpperBound);

            if (hpBar == null)
            {
                PeLogger.Error("[[[HPBoard]]] SerializeField hpBar is null");
                return;
            }

            gaugeDestValue = (float)hpUnit * hpDisplayed;
            if (hpNumber != null)
            {
                hpNumber.EnableSubSpriteNumber = LiveLogicDM.IsHPLow;
                hpNumber.SetDisplayedValue(hpDisplayed);
            }
            hpBar.SetTexture(LiveLogicDM.IsHPLow ? lowHpSprite : highHpSprite);
        }

        private void UpdateEffect(int oldHP, int newHP)
        {
            if (hpBarEffectAnimator == null)
            {
                return;
            }

            // A gain fires the recovery trigger; being low then fires the danger trigger and
            // stops, while a gain that ends above the low threshold fires the off trigger.
            bool isRecovery = newHP > oldHP;
            bool dangerTransitionFlag = LiveLogicDM.IsHPLow;
            bool gotOutFromDangerFlag = (!dangerTransitionFlag && isRecovery);
            if (isRecovery)
            {
                hpBarEffectAnimator.SetTrigger(RecoveryEffectTriggerName);
            }
            if (dangerTransitionFlag)
            {
                hpBarEffectAnimator.SetTrigger(DangerEffectTriggerName);
                return;
            }
            else if (gotOutFromDangerFlag)
            {
                hpBarEffectAnimator.SetTrigger(EffectTriggerNameOff);
            }
        }
    }
}
