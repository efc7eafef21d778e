/*
 * Reports the platform as Google, a fixed value with no runtime check.
 */
using SelmeVel;
using SelmeVel.Structure;
using Penguin.DM.Dbapi;

namespace Penguin.DM.SelmeVelDM
{
    public static class PlatformDM
    {
        public static Platform GetPlatform()
        {
            return Platform.Google;
        }
    }

}
