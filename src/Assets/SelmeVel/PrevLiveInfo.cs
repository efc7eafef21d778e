/*
 * Remembers the previous live's settings, defaulting to auto mode off and a live point
 * magnification of 1.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel
{
    public class PrevLiveInfo
    {
        public PrevLiveInfo()
        {
            PrevLiveAutoMode = false;
            PrevLiveLivePointMagnification = 1;
        }

        public bool PrevLiveAutoMode { get; set; }

        // BP消費倍率
        public int PrevLiveLivePointMagnification { get; set; }
    }
}
