/*
 * Drives one PAR light's color over time, keeping colors in the HSV form produced by RGB2HSV.
 * ChangeColor chooses between a fade, which keeps one r value and lerps the other channels, and a
 * change, which interpolates through white along an eased curve and can fire a flash trigger once
 * partway through. Update must run every frame: it advances the change, then the fade, then
 * publishes the result read by GetCurrentHsvColor. Pause freezes both timers and the flash
 * animator.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    public class SeparateParLight
    {
        /// <summary>
        /// Default change length in milliseconds, used when ChangeColor gets a fade time of 0. Half
        /// of it also offsets flashTime.
        /// </summary>
        static readonly int ChangeTime = 660;
        /// <summary>
        /// Fraction of the change time at which the eased curve reaches its midpoint. It is chosen
        /// by whether the light turns on, turns off or shifts between visible colors.
        /// </summary>
        static readonly float TurnOnPeak = 0.5f;
        static readonly float TurnOffPeak = 0.25f;
        static readonly float ShiftPeak = 0.2f;
        static readonly float PeakBrightness = 0.9f / 2.55f;
        static readonly string FlashTriggerOn = "on";
        static readonly string FlashTriggerOff = "off";
        static readonly string FlashTriggerChange = "change";

		Color preHsvColor;
		Color targetHsvColor;
		Color changingHsvColor;
        Color curHsvColor;

        int fadePassedTime;
        int fadeTime;
        float fadeValue;
        bool isFading;

        bool isChanging;
        int changePassedTime;
        int changeTime;
        /// <summary>
        /// Elapsed milliseconds at which the flash fires during a change.
        /// </summary>
        int flashTime;
        bool disableFlash;

        Animator flashAnimator;

        /// <summary>
        /// 1 while running and 0 while paused; it multiplies every timer step.
        /// </summary>
        float pauseTimeScale;

        public SeparateParLight(Animator flash)
        {
            preHsvColor = targetHsvColor = curHsvColor = Color.black.RGB2HSV();
            flashAnimator = flash;
            pauseTimeScale = 1;
        }

        public void ChangeColor(Color hsvColor, int fadeTime, bool disableFlash)
        {
            // Repeating the current target does nothing, so a running transition is not restarted.
            if (targetHsvColor == hsvColor)
            {
                return;
            }

            preHsvColor = curHsvColor;
            targetHsvColor = hsvColor;

            // A fade is chosen when visibility flips either way, or when CompareHueOfHSVColor
            // returns true for the pair, and only with a positive fade time. Every other case
            // becomes a change.
            isFading = preHsvColor.IsVisibleColor() ^ targetHsvColor.IsVisibleColor();
            isFading |= targetHsvColor.CompareHueOfHSVColor(preHsvColor);
            isFading &= fadeTime > 0;
            isChanging = !isFading;

            if (isFading)
            {
                // The fade keeps one r value for its whole length, taken from whichever color has
                // the larger g.
                if (preHsvColor.g > targetHsvColor.g)
                {
                    changingHsvColor.r = preHsvColor.r;
                }
                else
                {
                    changingHsvColor.r = targetHsvColor.r;
                }

                this.fadeTime = fadeTime;
                fadePassedTime = 0;
                fadeValue = 0;
            }
            else
            {
                fadeValue = 1;
                changePassedTime = 0;
                changeTime = fadeTime;
                if (fadeTime == 0)
                {
                    changeTime = ChangeTime;
                }

                // Examples: fadeTime 0 gives changeTime 660 and flashTime 0, while fadeTime 1000
                // gives 500 - 330 = 170 ms. Any changeTime up to 660 flashes at 0.
                flashTime = Mathf.Max(0, (changeTime / 2) - (ChangeTime / 2));
            }

            this.disableFlash = disableFlash;
        }

		public Color GetCurrentHsvColor()
        {
            return curHsvColor;
        }

        public void Update()
        {
            UpdateChangeState();
            UpdateFadeState();
            UpdateCurrentColor();
        }

        public void Pause()
        {
            pauseTimeScale = 0;
            flashAnimator.speed = 0;
        }

        public void Resume()
        {
            pauseTimeScale = 1;
            flashAnimator.speed = 1;
        }

        void UpdateChangeState()
        {
            if (!isChanging) return;


			float t;
			float peak;

            if (!preHsvColor.IsVisibleColor() && targetHsvColor.IsVisibleColor())
                peak = TurnOnPeak;
            else if (preHsvColor.IsVisibleColor() && !targetHsvColor.IsVisibleColor())
                peak = TurnOffPeak;
            else
                peak = ShiftPeak;

            // Piecewise-linear ease where the first peak fraction of the time covers half the
            // blend. With ShiftPeak 0.2, a raw t of 0.1 gives 0.25, 0.2 gives 0.5, and 0.6 gives
            // 0.75.
            t = Mathf.Clamp01((float)changePassedTime / (float)changeTime);
            if (t < peak)
            {
                t = 0.5f * Mathf.Clamp01(t / peak);
            }
            else
            {
                t = 0.5f + 0.5f * Mathf.Clamp01((t - peak) / (1.0f - peak));
            }

            changingHsvColor = preHsvColor.InterpolateHSVThroughWhite(targetHsvColor, t, PeakBrightness);

            //表示時間を計算するのに使う時間を進ませる
            int memoryChangeTime = changePassedTime;
            // Advances in whole milliseconds, truncated to int; a paused scale of 0 stops
            // progress.
            changePassedTime += (int)(UnityEngine.Time.deltaTime * 1000 *  pauseTimeScale);

            //アニメーション遷移時にフラッシュを表示
            if (memoryChangeTime <= flashTime && flashTime < changePassedTime && this.disableFlash == false)
            {
                // Fires once, on the frame whose step crosses flashTime. With flashTime 0, that is
                // the first frame that advances time.
                PlayFlash();
            }

            //色変化終了
            if (changePassedTime > changeTime)
            {
                isChanging = false;
                // Snaps to the exact target once the time runs out, since the last interpolated
                // step may fall short of it.
                changingHsvColor = targetHsvColor;
            }

        }

        void UpdateCurrentColor()
        {
            curHsvColor = changingHsvColor;
        }

        void UpdateFadeState()
        {
            if (!isFading) return;

            // fadeValue uses the time before this frame's step, so the first frame still shows the
            // previous color.
            var t = Mathf.Clamp01((float)fadePassedTime / (float)fadeTime);
            fadeValue = t;

			fadePassedTime += (int)(UnityEngine.Time.deltaTime * 1000 * pauseTimeScale);

            // フェード終了
            if (fadePassedTime > fadeTime)
            {
                isFading = false;
                fadeValue = 1;
            }

            // Only g, b and a are blended; r stays at the value fixed in ChangeColor.
            changingHsvColor.g = Mathf.Lerp(preHsvColor.g, targetHsvColor.g, fadeValue);
            changingHsvColor.b = Mathf.Lerp(preHsvColor.b, targetHsvColor.b, fadeValue);
            changingHsvColor.a = Mathf.Lerp(preHsvColor.a, targetHsvColor.a, fadeValue);
        }

        void PlayFlash()
        {
            // Both colors being invisible sets no trigger.
            if (!preHsvColor.IsVisibleColor() && targetHsvColor.IsVisibleColor())
            {
                flashAnimator.SetTrigger(FlashTriggerOn);
            }
            else if (preHsvColor.IsVisibleColor() && !targetHsvColor.IsVisibleColor())
            {
                flashAnimator.SetTrigger(FlashTriggerOff);
            }
            else if (preHsvColor.IsVisibleColor() && targetHsvColor.IsVisibleColor())
            {
                flashAnimator.SetTrigger(FlashTriggerChange);
            }
        }
    }
}
