/*
 * Passes a user id straight to SmartBeat.setUserId.
 */
using SelmeVel;
using SmartBeat;

namespace SelmeVel
{
    public static class SmartBeatSelmeVel
    {
        public static void SetUserId(string userId)
        {
            SmartBeat.SmartBeat.setUserId(userId);
        }
    }
}
