/*
 * Timed event that, when executed by the event manager, turns automatic blinking on or off on the
 * manager's animation.
 */
namespace Penguin.View.Live2D
{
    public class BlinkControlEvent : IEvent
    {
        public BlinkControlEvent( float time, bool enable )
        {
            this.Time = time;
            this.Enabled = enable;
        }

        public float Time { get; private set; }
        public bool Enabled { get; private set; }

        public void Excute( EventManager manager, float excuteTime )
        {
            manager.Animation.SetBlinkEnabled( this.Enabled );
        }
    }
}
