using SelmeVel;
using SelmeVel.Structure;
using SelmeVel.Modules;
using SelmeVel.Modules.Menu;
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
