// Stands in for the Rennoto ID SDK's browser sign-in (Jackpot.Social.RennotoId.Authorization): there is no
// browser or Rennoto ID here, so the sign-in answers no authorization code (sign-in never succeeds).
using System;

namespace Jackpot.Social.RennotoId
{
    public static class Authorization
    {
        public static void Start(Action<string> onAuthCode, string state)
        {
            onAuthCode(null);
        }

        public static void Abort()
        {
        }
    }
}
