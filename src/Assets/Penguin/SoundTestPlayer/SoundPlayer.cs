/*
 * Debug tool for playing a sound cue by name and adjusting its AISAC controls. The play button
 * looks up the typed cue, plays it, remembers it as the AISAC target and lists its control ids.
 * AISAC values come from a text field or from a slider that writes into that field. With the
 * auto-apply toggle on, each slider change is applied at once, and the loop toggle sweeps the
 * slider every frame.
 */
using Penguin.DM;
using Jigbox.Components;
using Penguin.Extends;
using Penguin.View;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.SoundTestPlayer
{
    /// <summary>
    /// サウンドを再生する
    /// </summary>
    public class SoundPlayer : SubSceneBase
    {
        private EntryPoint entryPoint;

        [SerializeField]
        Text aisacTargetCueText;
        [SerializeField]
        SimpleButton soundPlayButton;
        [SerializeField]
        SimpleButton aisacApplyButton;
        [SerializeField]
        InputField soundCueInputField;
        [SerializeField]
        InputField aisacControllIdInputField;
        [SerializeField]
        InputField aisacControllValueInputField;
        [SerializeField]
        Jigbox.Components.Slider aisacValueSlider;
        [SerializeField]
        Toggle autoApplyAisacOption;
        [SerializeField]
        Toggle allCategoryAisacOption;
        [SerializeField]
        Toggle loopAisacOption;
        [SerializeField]
        Text idList;
        
        /// <summary>
        /// Set only by a successful play. While it is null, applying AISAC logs an error and does
        /// nothing.
        /// </summary>
        private SoundCueInfo aisacTargetCue;
        /// <summary>
        /// BindEntryPoint
        /// </summary>
        public void BindEntryPoint(EntryPoint e)
        {
            this.entryPoint = e;
        }

        
        /// <summary>
        /// OnAwake
        /// </summary>
        protected override void OnAwake()
        {
            soundPlayButton.AddEvent(InputEventType.OnClick, OnSoundPlayButton);
            aisacApplyButton.AddEvent(InputEventType.OnClick, OnAisacApplyButton);
            aisacValueSlider.AddValueChangedEvent(OnAisacSliderValueChanged);
        }

        protected override void OnUpdate()
        {
            if (loopAisacOption.isOn)
            {
                // Advances by 1/60 each frame and wraps at 1. For example, 0.99 becomes 1.0067 % 1
                // = 0.0067. The sweep is counted in frames, so it takes about one second only at
                // 60 fps.
                aisacValueSlider.Value = (aisacValueSlider.Value + 1f / 60f) % 1f;
            }
        }

        private void OnSoundPlayButton()
        {
            // Returns null when no cue matches the typed text.
            var cueInfo = SoundTestPlayerDM.GetSoundCueInfoFromSoundTestPlayer(soundCueInputField.text);

            if (cueInfo == null)
            {
                PeLogger.Error("指定されたサウンドはありません");
                return;
            }

            SingletonMonoBehaviour<Sound>.Instance.Play(cueInfo);

            aisacTargetCueText.text = cueInfo.CueName;
            aisacTargetCue = cueInfo;

            // Lists the cue's AISAC control ids, one per line.
            idList.text = string.Join("\n", SingletonMonoBehaviour<Sound>.Instance.GetAisacControlIds(cueInfo));
        }

        private void OnAisacApplyButton()
        {
            float value;
            // The value is checked before the target cue, so an empty field reports the number
            // error even when nothing has been played.
            if (float.TryParse(aisacControllValueInputField.text, out value) == false)
            {
                PeLogger.Error("数値が入力されてません");
                return;
            }

            if (aisacTargetCue == null)
            {
                PeLogger.Error("サウンドがありません");
                return;
            }

            // Both calls receive the cue's category and the raw control-id text. The toggle only
            // chooses between SetAisacForCategory and SetAisac.
            if (allCategoryAisacOption.isOn)
            {
                SingletonMonoBehaviour<Sound>.Instance.SetAisacForCategory(aisacTargetCue.Category, aisacControllIdInputField.text, value);
            }
            else
            {
                SingletonMonoBehaviour<Sound>.Instance.SetAisac(aisacTargetCue.Category, aisacControllIdInputField.text, value);
            }
        }
        
        private void OnAisacSliderValueChanged(float value)
        {
            // The value goes into the text field first because OnAisacApplyButton parses the
            // field, not the slider.
            aisacControllValueInputField.text = value.ToString();
            if (autoApplyAisacOption.isOn)
            {
                OnAisacApplyButton();
            }
        }
    }
}
