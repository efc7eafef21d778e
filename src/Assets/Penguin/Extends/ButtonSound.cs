/*
 * Plays a button's sound effect: the event name is parsed into a SoundEvent member, SoundDM looks
 * up its cue info, and the shared Sound singleton plays it.
 */
using System;
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;

namespace Penguin.Extends
{
    /// <summary>
    /// ボタンのSEコントローラです。
    /// </summary>
    public sealed class ButtonSound : ButtonSoundBase
    {
        public ButtonSound() {}

        public override Type SoundDefinitionClass
        {
            get
            {
                return typeof (SoundDefinition);
            }
        }

        protected override void PlaySound(string eventName)
        {
            // A null or empty name is logged as an error and nothing plays.
            if (string.IsNullOrEmpty(eventName))
            {
                PeLogger.Error("ボタンのSEが設定されていません");

                return;
            }

            // Enum.Parse throws ArgumentException unless eventName matches a SoundEvent member
            // name, case-sensitively.
            var cue   = SoundDM.GetCueInfo((SoundEvent)Enum.Parse(typeof (SoundEvent), eventName));
            var sound = SingletonMonoBehaviour<Sound>.Instance;
            sound.Play(cue);
        }
    }
}
