/*
 * Exposes read-only device facts: the OS and model come from Unity's SystemInfo, while free disk
 * space and time zone come from Jackpot.Platform; each property queries its source on every
 * access, with nothing cached.
 */
using UnityEngine;

namespace SelmeVel
{
    public static class DeviceInfo
    {
        public static string OS
        {
            get
            {
                return SystemInfo.operatingSystem;
            }
        }
        public static string Device
        {
            get
            {
                return SystemInfo.deviceModel;
            }
        }

        public static long Storage
        {
            get
            {
                return Jackpot.Platform.GetDiskFreeSpace();
            }
        }

        public static string Timezone
        {
            get
            {
                return Jackpot.Platform.GetDeviceTimeZone();
            }
        }
    }
}
