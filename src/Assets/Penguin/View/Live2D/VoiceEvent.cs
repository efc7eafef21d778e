/*
 * Timed event wrapping a voice motion; its time is read from that motion, and executing it hands
 * the whole event to the manager's voice player.
 */
using Penguin.DM;
using Penguin.Loader;

namespace Penguin.View.Live2D
{
    public class VoiceEvent : IEvent
    {
        public VoiceEvent( VoiceMotion motion )
        {
            this.VoiceMotion = motion;
        }

        public float Time {
            get { return this.VoiceMotion.Time; }
        }

        public VoiceMotion VoiceMotion { get; private set; }

        public void Excute( EventManager manager, float excuteTime )
        {
            manager.Voice.Play( this );
        }
    }
}
