/*
 * Shows a gauge value through a Slider on the same object. Writes are clamped to 0..1, and callers
 * can resize the width of the fill image.
 */
using Jigbox;
using UnityEngine;
using Jigbox.Components;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// ゲージ（タップエネルギーゲージ、ライブスコアゲージ、コンボゲージ、ライフゲージ）の表示を行うクラスです
    /// </summary>
    public class GradationGauge : ViewBase
    {
        private Slider slider;

        [SerializeField]
        private RectTransform fillImage;

        /// <summary>
        /// 値
        /// </summary>
        public float Value
        {
            get
            {
                return slider.Value;
            }
            set
            {
                // Clamp01 turns -0.2 into 0 and 1.3 into 1, so the slider never gets a value out
                // of range.
                slider.Value = Mathf.Clamp01(value);
            }
        }

        public void SetFillImageSize(Vector2 sizeDelta)
        {
            // Only the width follows the argument, plus 5 (100 becomes 105). The current height is
            // kept.
            fillImage.sizeDelta = new Vector2(sizeDelta.x + 5f, fillImage.sizeDelta.y);
        }

        protected override void OnAwake()
        {
            // Value reads and writes this slider, so it cannot be used before OnAwake has run.
            slider = GetComponent<Slider>();
        }
    }
}
