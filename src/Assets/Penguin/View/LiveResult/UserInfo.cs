/*
 * Shows the player's level and experience on the live result screen and animates the gain. Setup
 * fills the labels and the gauge from LiveResultDM and stores the exp info.
 * PlayExpIncrementAnimation then drives PlayExpAnimation, which tweens the count toward the
 * current level's threshold. On reaching that threshold it raises the level, plays level-up sounds
 * and pushes an info trigger whose callback repeats the animation for the next level with the
 * leftover exp. The tween sets gaugeDestValue, OnUpdate eases the gauge toward it every frame, and
 * PlayNextExpEffect writes the final remaining-exp text.
 */
using Jackpot;
using Jigbox.Tween;
using Penguin.AsyncRunner;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.View.Common;
using UnityEngine;
using DM = Penguin.DM;

namespace Penguin.View.LiveResult {
    public class UserInfo : ViewBase {
        [SerializeField]
        private LocalizedText level;
        [SerializeField]
        private LocalizedText nextExp;
        [SerializeField]
        private LocalizedText getExp;
        [SerializeField]
        private GaugeImage expGauge;
        [SerializeField]
        private GameObject bonus;
        [SerializeField]
        private LocalizedText bonusValue;

        /// <summary>
        /// Fraction of the remaining gap to gaugeDestValue that OnUpdate closes each frame: going
        /// from 0.5 toward 1.0 the gauge reads 0.625, then about 0.72, approaching the target
        /// without passing it.
        /// </summary>
        private static readonly float GaugeSmoothnessRatio = 0.25f;

        private EntryPoint        entryPoint;
        private LiveResultDM.UserExpInfo   userExpInfo;
        private TweenSingle       tween   = new TweenSingle();
        /// <summary>
        /// Target fill ratio in 0..1, set by PlayExpAnimation and chased by OnUpdate.
        /// </summary>
        private float             gaugeDestValue;

        public UserInfo() {
            ;
        }

        public void BindEntryPoint(EntryPoint e) {
            entryPoint = e;
        }

        public void Setup() {
            // Seeds the labels and gauge with the pre-live state; PlayExpIncrementAnimation and
            // PlayNextExpEffect read the stored info, so Setup must run before them.
            var exp = LiveResultDM.GetUserExpInfo();
            level.text     = exp.LiveBeforeLevel.ToString();
            getExp.text    = DM::LocaleDM.GetText("live", "ui_View_LiveResult_UserInfo_1", exp.GainExp);

            var textStyle  = getExp.GetComponent<TextStyle>();
            PeLogger.Assert(textStyle != null, "TextStyleが見つかりません.");
            // Gained exp is drawn in the boost colour only when LiveResultDM reports a boost.
            textStyle.FontColor = LiveResultDM.IsBoosted
                                        ? TextStyle.FontColorType.BoostGainExp
                                        : TextStyle.FontColorType.Player;

            expGauge.Value = Mathf.Clamp01(exp.GaugeValue);
            bonusValue.text = exp.Bonus;
            userExpInfo = exp;
        }

        public void PlayPlayerSlideInSound() {
            Sound.Instance.Play(SoundDM.GetCueInfo(SoundEvent.LiveResultPlayerSlideIn));
        }

        public void PlayPlayerSlideOutSound() {
            Sound.Instance.Play(SoundDM.GetCueInfo(SoundEvent.LiveResultPlayerSlideOut));
        }

        public ICompleter PlayExpIncrementAnimation() {
            // The completer finishes only when PlayExpAnimation's callback fires, which after a
            // level-up waits until the pushed info trigger resumes the chain.
            return new Completer(complete => {
                // 取得UPブースト表示
                bonus.SetActive(LiveResultDM.IsBoosted);

                PlayExpAnimation(userExpInfo.LiveBeforeLevel
                                , userExpInfo.LevelBeforeExp
                                , userExpInfo.GainExp
                                , complete);
            });
        }

        public ICompleter PlayNextExpEffect() {
            return new Completer(complete => {
                // Overwrites the per-frame remaining-exp text written by the tween with the value
                // from the stored info.
                nextExp.text = DM::LocaleDM.GetText("live", "ui_View_LiveResult_UserInfo_2", userExpInfo.ExpToNextLevel);
                complete.Invoke();
            });
        }

        /// <summary>
        /// Moves the gauge only upward; if it is already at or above the target, diffValue stays 0
        /// and nothing changes.
        /// </summary>
        protected override void OnUpdate() {
            var diffValue = 0f;
            if (expGauge.Value < gaugeDestValue) {
                diffValue = gaugeDestValue - expGauge.Value;
            }
            expGauge.Value += diffValue * GaugeSmoothnessRatio;
        }

        /// <summary>
        /// Animates one level's worth of exp and calls itself again for each level gained, carrying
        /// the leftover gainExp forward; callback runs once, when no further level-up happens.
        /// </summary>
        private void PlayExpAnimation(int currentLevel, int exp, int gainExp, System.Action callback) {
            var expTable = LiveResultDM.GetLevelUpExpTable(currentLevel);

            // Drops any previous tween before building a fresh one, since each recursive level-up
            // call starts its own.
            tween.Kill();
            tween = new TweenSingle();
            tween.Begin       = exp;
            // Caps the end at the level's threshold: with thresholds 100 and 200, exp 150 and gain
            // 80, Final is 200 and 30 exp is left for the next level.
            tween.Final       = exp + gainExp > expTable.NextExpTable ? expTable.NextExpTable : exp + gainExp;
            tween.Duration    = 0.8f;

            // Gauge ratios are relative to the current level's span; in that example maxValue is
            // 100, the start ratio 0.5 and the target 1.0.
            var maxValue      = (float)expTable.NextExpTable - (float)expTable.CurrentExpTable;
            var destValue     = tween.Final - expTable.CurrentExpTable;
            var destRatio     = destValue / maxValue;
            var currentRatio  = (exp - expTable.CurrentExpTable) / maxValue;

            gaugeDestValue = Mathf.Clamp01(destRatio);
            // Sets the gauge directly to the start ratio, so a recursive call puts it at the new
            // level's position before OnUpdate climbs again.
            expGauge.Value = Mathf.Clamp01(currentRatio);

            tween.OnUpdate(e => {
                // Truncates the tween value to whole exp and moves each step from gainExp into
                // exp, keeping their sum equal to the original total.
                var addValue = (int)e.Value - exp;
                exp          += addValue;
                gainExp      -= addValue;

                var next     = expTable.NextExpTable - exp;
                // Remaining exp to the threshold, never shown below zero.
                nextExp.text = DM::LocaleDM.GetText("live", "ui_View_LiveResult_UserInfo_3", next > 0 ? next : 0);
            });

            tween.OnComplete(e => {
                Sound.Instance.Stop(SoundDM.GetCueInfo(SoundEvent.LiveResultPlayerGetExp), false);

                // A level-up is taken only when exp landed exactly on a nonzero threshold; a zero
                // threshold ends the chain.
                if (exp == expTable.NextExpTable && expTable.NextExpTable != 0) {
                    // レベルアップ

                    currentLevel++;
                    level.text = currentLevel.ToString();

                    // レベルアップ演出を再生
                    Sound.Instance.Play(SoundDM.GetCueInfo(SoundEvent.LiveResultPlayerLevelUp));
                    Sound.Instance.Play(LiveResultDM.GetUserLevelUpVoiceCueInfo());
                    // The next level's animation waits behind the pushed info trigger and resumes
                    // with the raised level and the leftover exp.
                    InfoTriggerDM.PushInfoTrigger(SubSceneInfo.UserReward.SceneName, SubSceneInfo.UserReward.SubSceneName, () => {
                        PlayExpAnimation(currentLevel, exp, gainExp, callback);
                    });
                } else {
                    callback.NullSafeInvoke();
                }
            });

            // The get-exp sound starts here and is stopped in OnComplete.
            Sound.Instance.Play(SoundDM.GetCueInfo(SoundEvent.LiveResultPlayerGetExp));
            tween.Start();
        }
    }
}
