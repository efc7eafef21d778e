/*
 * Pairs a motion path with a mouth size ratio that is capped at 1.
 */
using System;
using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    public class MouthSizeRatio
    {
        public MouthSizeRatio(MouthSizeRatioMaster.Row master)
        {
            MotionPath = master.MotionPath;
            // The master ratio is scaled by 10000: 5000 gives 0.5, and 12000 gives 1.2, which is
            // capped to 1. There is no lower bound.
            Ratio = Math.Min(master.Ratio / 10000f, 1.0f);
        }

        public MouthSizeRatio(string path, float size)
        {
            MotionPath = path;
            Ratio = Math.Min(size, 1.0f);
        }

        public string MotionPath { get; private set; }
        public float Ratio { get; private set; }
    }
}
