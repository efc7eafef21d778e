/*
 * One motion step of a pattern: play order, start and fade times in seconds, an asset path, loop
 * and fit-previous flags, and a motion type. It is built either from a master row or from given
 * values. The approach check queries master data each time it is read.
 */
using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    public class Motion
    {
        public Motion(MotionMaster.Row m)
        {
            Order = m.OrderNo;
            // Master times are in milliseconds; float division turns 1500 into 1.5 seconds.
            Time = m.TimeMs / 1000f;
            FadeTime = m.FadeTimeMs / 1000f;
            Path = m.Path;
            IsLoop = m.IsLoop;
            IsFitPrevious = m.IsFitPrevious;
            Type = m.Type;
        }

        public Motion(int order, int timeMs, int fadetimeMs, string path, bool isloop, bool isFitPrevious, MotionType type)
        {
            Order = order;
            Time = timeMs / 1000f;
            FadeTime = fadetimeMs / 1000f;
            Path = path;
            IsLoop = isloop;
            IsFitPrevious = isFitPrevious;
            Type = type;
        }

        /// <summary>
        /// Takes times already in seconds, unlike the int overload, so MotionPattern can copy a
        /// converted Motion into a MouthMotion without dividing again.
        /// </summary>
        public Motion(int order, float time, float fadetime, string path, bool isloop, bool isFitPrevious, MotionType type)
        {
            Order = order;
            Time = time;
            FadeTime = fadetime;
            Path = path;
            IsLoop = isloop;
            IsFitPrevious = isFitPrevious;
            Type = type;
        }
        public int Order { get; private set; }
        public float Time { get; private set; }
        public float FadeTime { get; private set; }
        public string Path { get; private set; }
        public bool IsLoop { get; private set; }
        public bool IsFitPrevious { get; private set; }
        public MotionType Type { get; private set; }
        public bool IsApproachMotion
        {
            get
            {
                // The result is not cached, so each read repeats the ApproachMotionMaster lookup
                // by Path.
                if (ApproachMotionMaster.Get(Path) != null)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
