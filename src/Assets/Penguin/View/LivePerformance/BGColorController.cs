/*
 * Animates the stage sprite's tint toward a target color set through SetBgColor. Colors are held
 * as HSV values packed into Color channels and converted back to RGB each frame. SetBgColor picks
 * one of two modes. A fade keeps the r channel fixed and lerps g, b and a over fadeTime ms. A
 * change interpolates through a white peak over changeTime ms. Each frame Update advances
 * whichever mode is active, copies the working color into stageLightColor and applies it. Because
 * preHsvColor is taken from the currently shown color, a new target set mid-transition starts from
 * where the last one had reached.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance {
    public class BGColorController : MonoBehaviour {

        /// <summary>
        /// Default change duration in ms, used when SetBgColor receives a fadeTime of 0.
        /// </summary>
        static readonly int ChangeTime = 660;
        static readonly float ChangePeak = 0.5f;
        /// <summary>
        /// Brightness of the white peak passed to HSV.InterpolateHSVThroughWhite.
        /// </summary>
        static readonly float PeakBrightness = 90.0f / 255.0f;

        [SerializeField]
        SpriteRenderer stage;

        // 現在の背景色
        Color stageLightColor;

        // 次の目標色
        Color targetHsvColor;

        // 前回の背景色
        Color preHsvColor;
        
        float startTime;
        int changePassedTime;

        bool isChanging;
        bool isFading;
        int changeTime;
        Color changingHsvColor;

        int fadePassedTime;
        int fadeTime;

        public void SetBgColor(Color color, int fadeTime)
        {
            Color hsvColor = HSV.RGB2HSV(color);
            
        // 前回の背景色は、現在の背景色
            preHsvColor = stageLightColor;
            targetHsvColor = hsvColor;
            changePassedTime = 0;
            fadePassedTime = 0;
            
            // 色相が変わる、もしくは、灰色から有彩色に変わる場合
            isFading  = HSV.IsVisibleColor(preHsvColor) ^ HSV.IsVisibleColor(targetHsvColor);
            isFading |= HSV.CompareHueOfHSVColor(targetHsvColor, preHsvColor);
            isFading &= (fadeTime > 0);
            
            isChanging = !isFading;

            if (isFading)
            {
                // 変更特性によって、色が白になってしまうのを回避
                if (preHsvColor.g > targetHsvColor.g)
                {
                    changingHsvColor.r = preHsvColor.r;
                }
                else
                {
                    changingHsvColor.r = targetHsvColor.r;
                }

                this.fadeTime = fadeTime;
            }
            else
            {
                changeTime = fadeTime;
                // fadeTime 0 falls back to the 660 ms default, so a positive fadeTime is never
                // divided by zero in UpdateChangeState.
                if (fadeTime == 0)
                {
                    changeTime = ChangeTime;
                }
            }
        }
        
        public void PlayBeforeLiveEffect(Color color)
        {
            StartCoroutine(BeforeLightEffect(color));
        }
        
        public void SetSeekTime( float seekTime)
        {
            startTime = Time.time - seekTime;
        }

        public void SetSprite(Sprite sprite)
        {
            this.stage.sprite = sprite;
        }
        
        System.Collections.IEnumerator BeforeLightEffect(Color color)
        {
            // Seven steps at 0.5 s intervals raise the brightness from 1/14 to 7/14 (0.5) of the
            // given color. Each step fades over 500 ms, about 3.5 s in all.
            float brightness = 1f/14f;
            for (int i = 0; i < 7; i++)
            {
                Color stepColor = color * brightness;
                // Multiplying a Color also scales its alpha, so alpha is reset to keep each step
                // opaque.
                stepColor.a = 1;
                SetBgColor(stepColor, 500);
                brightness += 1f/14f;
                yield return new WaitForSeconds(0.5f);
            }
        }
        
        void Awake() {
            startTime = Time.time;
        }

        void Update() {
            UpdateLightColor();
            stage.color = HSV.HSV2RGB(stageLightColor);
        }

        void UpdateLightColor()
        {
            UpdateChangeState();
            UpdateFadeState();
            UpdateCurrentColor();
        }

        void UpdateChangeState()
        {
            if (!isChanging)
            {
                return;
            }

            // Time in this mode as a 0 to 1 fraction. With ChangePeak at 0.5, both branches below
            // reduce to lerpPercent equal to this fraction; for example, 165 of 660 ms gives 0.25,
            // and 0.5 × 0.25 / 0.5 is also 0.25.
            float changingPercent = Mathf.Clamp01((float)(this.changePassedTime) / (float)(this.changeTime));
            float lerpPercent;
            if (changingPercent < ChangePeak)
            {
                lerpPercent = 0.5f * Mathf.Clamp01(changingPercent / ChangePeak);
            }
            else
            {
                lerpPercent = 0.5f + 0.5f * Mathf.Clamp01((changingPercent-ChangePeak)/(1.0f - ChangePeak));
            }
            changingHsvColor = HSV.InterpolateHSVThroughWhite(preHsvColor, targetHsvColor, lerpPercent, PeakBrightness);
            
            // Time accumulates in whole milliseconds, so a 16.6 ms frame adds 16. The mode ends on
            // the first frame whose total exceeds changeTime.
            changePassedTime += (int)(Time.deltaTime * 1000f);
            if (changePassedTime > this.changeTime)
            {
                isChanging = false;
            }
        }

        void UpdateFadeState()
        {
            if (!isFading)
            {
                return;
            }

            // The fraction is read before time is added, so the first frame uses 0. On the frame
            // the total passes fadeTime, it snaps to 1 so the target is reached exactly.
            float fadingPercent = Mathf.Clamp01(((float)(this.fadePassedTime) / (float)(this.fadeTime)));
            fadePassedTime += (int)(Time.deltaTime * 1000f);
            if (fadePassedTime > fadeTime)
            {
                isFading = false;
                fadingPercent = 1f;
            }
            changingHsvColor.g = Mathf.Lerp(preHsvColor.g, targetHsvColor.g, fadingPercent);
            changingHsvColor.b = Mathf.Lerp(preHsvColor.b, targetHsvColor.b, fadingPercent);
            changingHsvColor.a = Mathf.Lerp(preHsvColor.a, targetHsvColor.a, fadingPercent);
        }

        void UpdateCurrentColor()
        {
            stageLightColor = changingHsvColor;
        }
    }
}
