/*
 * Plays sound effects for a BasicToggle. Awake registers a value-changed callback that reports
 * OnClick, and every serialized entry of that type plays the cue named by its EventName.
 */
using System;
using UnityEngine;
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;

namespace Penguin.Extends
{
    /// <summary>
    /// ButtonにつけるSE再生
    /// </summary>
    [RequireComponent(typeof(BasicToggle))]
    public class ToggleSound : MonoBehaviour
    {
        [HideInInspector, SerializeField]
        protected System.Collections.Generic.List<ButtonSoundBase.SoundEntry> entries = new System.Collections.Generic.List<ButtonSoundBase.SoundEntry>();

        /// <summary>
        /// SoundDefinitionクラス
        /// </summary>
        public Type SoundDefinitionClass
        {
            get { return typeof(SoundDefinition); }
        }

        public System.Collections.Generic.List<ButtonSoundBase.SoundEntry> Entries
        {
            get { return this.entries; }
        }

        /// <summary>
        /// イベント通知
        /// </summary>
        /// <param name="type">イベント種別</param>
        public void NoticeEvent(InputEventType type)
        {
            // Every matching entry plays, so two entries with the same type give two sounds.
            foreach (var entry in this.entries)
            {
                // イベント名に設定されているタイプのイベントが呼ばれたらSEを再生する
                if (entry.Type == type)
                {
                    PlaySound(entry.EventName);
                }
            }
        }

        protected void PlaySound(string eventName)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                PeLogger.Error("ボタンのSEが設定されていません");
                return;
            }

            // EventName must name a SoundEvent member exactly; Enum.Parse throws for any other
            // text.
            SoundEvent ev = (SoundEvent)Enum.Parse(typeof(SoundEvent), eventName);
            SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(ev));
        }

        private void Awake()
        {
            foreach (var entry in this.entries)
            {
                string eventName = entry.EventName;
            }

            BasicToggle toggle = GetComponent<BasicToggle>();

            // Only OnClick is reported here, so entries of other types play only if NoticeEvent is
            // called elsewhere.
            toggle.OnValueChangedDelegates.Add(() =>
                {
                    this.NoticeEvent(InputEventType.OnClick);
                }
            );
        }
    }
}
