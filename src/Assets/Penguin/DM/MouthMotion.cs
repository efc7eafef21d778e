/*
 * A Motion of mouth type that also carries the IgnoreLipSync flag, which MotionPattern reads from
 * MouthMotionMaster.
 */
using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    public class MouthMotion : Motion
    {
        public MouthMotion(int order, float time, float fadetime, string path, bool isloop, bool isFitPrevious, MotionType type, bool ignoreLipSync) : base(order, time, fadetime, path, isloop, isFitPrevious, type)
        {
            IgnoreLipSync = ignoreLipSync;
        }
        public bool IgnoreLipSync { get; private set; }
    }
}
