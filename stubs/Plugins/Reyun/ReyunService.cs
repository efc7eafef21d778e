// Stands in for the Reyun analytics SDK wrapper: nothing is sent. The Reyun id (the device id the client sends
// at Startup) is made once and kept in PlayerPrefs, as the SDK keeps it on the device.
using System.Collections.Generic;
using UnityEngine;

namespace ReyunUtil
{
    public static class ReyunService
    {
        private const string IdKey = "REYUN_ID";
        private static readonly List<string> events = new List<string>();
        private static bool initialized;

        public static void Initialize()
        {
            initialized = true;
        }

        public static string getReyunid()
        {
            if (!PlayerPrefs.HasKey(IdKey))
            {
                PlayerPrefs.SetString(IdKey, System.Guid.NewGuid().ToString("N"));
                PlayerPrefs.Save();
            }
            return PlayerPrefs.GetString(IdKey, string.Empty);
        }

        public static void TrackEvtRegist(int userId)
        {
            events.Add("regist " + userId);
        }

        public static void TrackEvtlogin(int userId)
        {
            events.Add("login " + userId);
        }
    }
}
