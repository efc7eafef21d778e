/*
 * Places a motion pattern at a time offset within a voice motion, built either from a master row
 * or from given values.
 */
using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    public class VoiceMotionPattern
    {
        public VoiceMotionPattern(VoiceMotionPatternMaster.Row m)
        {
            // Id holds the motion pattern id, not an id of this row.
            Id = m.MotionPatternId;
            Time = m.TimeMs / 1000f;
            // Loading is eager: the pattern's full motion list is read here.
            MotionPattern = new MotionPattern(m.MotionPatternId);
        }

        public VoiceMotionPattern(string id, int timeMs, MotionPattern motionPattern)
        {
            Id = id;
            Time = timeMs / 1000f;
            MotionPattern = motionPattern;
        }

        public string Id { get; private set; }
        public float Time { get; private set; }
        public MotionPattern MotionPattern { get; private set; }
    }
}
