using System;
using SelmeVel;

namespace Penguin.DM
{
    public static class TimeDM
	{
        public static bool NeedSyncTime
        {
            get 
            { 
                return Clock.NeedSyncTime; 
            }
        }

        public static void SyncTime(Action callback)
        {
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
