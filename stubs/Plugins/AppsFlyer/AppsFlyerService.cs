// Stands in for the AppsFlyer attribution SDK wrapper: nothing is sent; the customer user id and the
// tracked events are kept.
using System.Collections.Generic;

namespace AppsFlyerUtil
{
    public static class AppsFlyerService
    {
        private static readonly List<string> events = new List<string>();
        private static int? customerUserId;
        private static bool initialized;

        public static void Initialize()
        {
            initialized = true;
        }

        public static void SetCustomerUserID(int userId)
        {
            customerUserId = userId;
        }

        public static void TrackEvtRegist(int userId)
        {
            events.Add("regist " + userId);
        }

        public static void TrackEvtlogin(int userId)
        {
            events.Add("login " + userId);
        }

        public static void TrackTutorialEvent(int userId)
        {
            events.Add("tutorial " + userId);
        }

        public static void TrackPurchaseEvent(string revenue, string contentType, string contentId, string currency, int userId)
        {
            events.Add("purchase " + revenue + " " + contentType + " " + contentId + " " + currency + " " + userId);
        }
    }
}
