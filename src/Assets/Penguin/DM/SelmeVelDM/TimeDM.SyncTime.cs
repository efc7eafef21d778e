/*
 * Exposes Clock.NeedSyncTime and a SyncTime call that sends a Noop API request and ignores its
 * response.
 */
using System;
using SelmeVel;

namespace Penguin.DM.SelmeVelDM
{
    public static partial class TimeDM
	{
        public static bool NeedSyncTime
        {
            get 
            { 
                return Clock.NeedSyncTime; 
            }
        }

        public static void SyncTime(Action callback = null)
        {
            // The optional callback runs only once the response arrives.
            new SelmeVel.SVAPI.Noop().Send(res =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }
	}
}
