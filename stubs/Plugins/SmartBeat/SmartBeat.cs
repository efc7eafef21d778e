// Stands in for the SmartBeat SDK (crash reporting): nothing is sent; the user id and extra data are kept.
using System.Collections.Generic;

namespace SmartBeat
{
    public static class SmartBeat
    {
        private static readonly Dictionary<string, string> extraData = new Dictionary<string, string>();
        private static string userId;

        public static void setUserId(string id)
        {
            userId = id;
        }

        public static void addExtraData(string key, string value)
        {
            extraData[key] = value;
        }
    }
}
