/*
 * Schedules one motion clip inside an event group and, when executed, applies effects that depend
 * on the motion type through the EventManager before playing the clip through its Animation.
 */
using Penguin.DM.Dbapi;
using Penguin.DM;

namespace Penguin.View.Live2D
{
    public class MotionEvent : IEvent
    {
        /// <summary>
        /// A face motion at time 0 or earlier fades in over 0.1 seconds instead of its configured
        /// fade time.
        /// </summary>
        public MotionEvent( float time, MotionClip clip, Penguin.DM.Motion motion )
        {
            this.Time = time;
            this.Clip = clip;
            this.Motion = motion;
            // 顔モーション最初のフェードインはまばたきしたくないので何も表示しない
            this.FadeTime = time > 0 || motion.Type != MotionType.Face ? this.Motion.FadeTime : 0.1f;
        }

        private static readonly string BodyStartMotionPostfix = "0";

        public float Time { get; private set; }
        public float FadeTime { get; private set; }
        public MotionClip Clip { get; private set; }
        public Penguin.DM.Motion Motion { get; private set; }

        public void Excute( EventManager manager, float excuteTime )
        {
            if( this.Motion.Type == MotionType.Body ) {
                // Tap events are disabled while a body motion whose path ends in "0" plays, and
                // enabled for every other body motion.
                manager.TapEventEnabled = this.Motion.Path.EndsWith( BodyStartMotionPostfix ) == false;
            } else if( this.Motion.Type == MotionType.Face ) {
                var mouthRatio = Penguin.DM.Live2DDM.GetMouthSizeRatioByMotion( this.Motion );
                manager.Voice.SetMouthSizeRatio( mouthRatio.Ratio );
            } else if( this.Motion.Type == MotionType.Mouth ) {
                var mouthMotion = this.Motion as MouthMotion;
                manager.Voice.SetMouthAnimationEnabled( mouthMotion.IgnoreLipSync == false, true );
            }
            manager.Animation.Play( this, excuteTime );
        }
    }
}
