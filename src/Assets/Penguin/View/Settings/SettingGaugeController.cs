/*
 * Controls a stepped slider with optional plus and minus buttons and a value label. Setup must be
 * called first to set the step count, the minimum and the callbacks. The slider works with a step
 * offset from 0 to range, while callers and the label see offset + min. Dragging reports every
 * step change to the value callback. Releasing the slider handle or a button fires the released
 * callback.
 */
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using System;
using UnityEngine;

namespace Penguin.View.Settings
{

    public class SettingGaugeController : ViewBase
    {
        // ゲージ.
        [SerializeField]
        private Slider gauge = null;
        // プラスボタン.
        [SerializeField]
        private SimpleButton plusButton = null;
        // マイナスボタン.
        [SerializeField]
        private SimpleButton minusButton = null;
        // 値表示ラベル.
        [SerializeField]
        private LocalizedText valueLabel = null;

        // 値域.
        private int range;
        /// <summary>
        /// This is added to the step offset whenever a value leaves the control and subtracted when
        /// one comes in.
        /// </summary>
        private int valueMin = 0;

        // 表示上の数値
        private int gaugeValue;

        // 値更新コールバック.
        private Action<int> onValueChangedCallback = null;

        // 値調整したら.
        private Action onReleasedCallback = null;

        // ゲージ初期化処理を行う.
        public void Setup(int range, int min, int defaultValue, Action<int> onValueChanged, Action onReleased = null)
        {
            // The number of slider steps equals range, so the offset can go from 0 up to range.
            this.gauge.Steps = range;
            this.range = range;
            this.valueMin = min;
            this.onValueChangedCallback = onValueChanged;
            this.onReleasedCallback = onReleased;

            // 値反映.
            this.SetValue(defaultValue);

            // ラベル更新.
            this.UpdateLabal();
        }

        // 値変更.
        public void SetValue(int value)
        {
            // The value is turned into an offset and clamped. For example, with min 1 and range 9,
            // value 5 gives step 4, and value 20 gives step 9, shown as 10.
            this.gaugeValue = Mathf.Clamp(value - this.valueMin, 0, this.range);
            this.gauge.CurrentStep = this.gaugeValue;

            // ラベル更新.
            this.UpdateLabal();
        }

        protected override void OnAwake()
        {
            // 値が変わったら.
            this.gauge.AddStepChangedEvent((int n) =>
            {
                // 各ViewMdediatorのセットアップでのコールバック実行.
                this.onValueChangedCallback.NullSafeInvoke(n + this.valueMin);
                this.gaugeValue = n;
                this.UpdateLabal();
            }
            );

            // ゲージつまみ移動終了.
            var button = gauge.GetComponent<BasicButton>();
            if (button != null)
            {
                // Only the end of the drag is reported here; the step changes are reported above.
                button.AddEvent(InputEventType.OnRelease, () => { this.onReleasedCallback.NullSafeInvoke(); });
            }

            // プラスボタン.
            if (this.plusButton != null)
            {
                plusButton.AddEvent(InputEventType.OnClick, () => { this.Increment(); });
                plusButton.AddEvent(InputEventType.OnRelease, () => { this.onReleasedCallback.NullSafeInvoke(); });
            }

            // マイナスボタン.
            if (this.minusButton != null)
            {
                minusButton.AddEvent(InputEventType.OnClick, () => { this.Decrement(); });
                minusButton.AddEvent(InputEventType.OnRelease, () => { this.onReleasedCallback.NullSafeInvoke(); });
            }
        }

        // 値を加算.
        private void Increment()
        {
            Sound.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonDecision));
            // Plus and minus stop at the range ends, so pressing plus at step range leaves the
            // value unchanged.
            this.gaugeValue = Mathf.Clamp(this.gaugeValue + 1, 0, this.range);
            this.gauge.CurrentStep = this.gaugeValue;
            this.UpdateLabal();
        }

        // 値を減算.
        private void Decrement()
        {
            Sound.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonDecision));
            this.gaugeValue = Mathf.Clamp(this.gaugeValue - 1, 0, this.range);
            this.gauge.CurrentStep = this.gaugeValue;
            this.UpdateLabal();
        }

        private void UpdateLabal()
        {
            if (this.valueLabel != null)
            {
                // The label shows the offset plus the minimum, the same value that is passed to
                // the callback.
                this.valueLabel.text = (this.gaugeValue + this.valueMin).ToString();
            }
        }

    }

}
