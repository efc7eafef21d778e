// Stands in for Jigbox.Components.ButtonSoundBase: plays the sound event set for each input event of a button.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jigbox.Components
{
    public class ButtonSoundBase : MonoBehaviour
    {
        [Serializable]
        public class SoundEntry
        {
            [SerializeField]
            private InputEventType type;

            [SerializeField]
            private string eventName;

            public InputEventType Type
            {
                get { return this.type; }
                set { this.type = value; }
            }

            public string EventName
            {
                get { return this.eventName; }
                set { this.eventName = value; }
            }
        }

        [SerializeField]
        protected List<SoundEntry> entries = new List<SoundEntry>();

        public virtual Type SoundDefinitionClass
        {
            get { return null; }
        }

        internal void NoticeEvent(InputEventType type)
        {
            foreach (SoundEntry entry in this.entries)
            {
                if (entry.Type == type)
                {
                    this.PlaySound(entry.EventName);
                }
            }
        }

        protected virtual void PlaySound(string eventName)
        {
        }
    }
}
