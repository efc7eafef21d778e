// Stands in for Unity's local user when the device has no game service: sign-in never succeeds.
using System;

namespace UnityEngine.SocialPlatforms
{
    internal sealed class NoGameServiceUser : ILocalUser
    {
        public bool authenticated
        {
            get { return false; }
        }

        public string id
        {
            get { return "0"; }
        }

        public string userName
        {
            get { return string.Empty; }
        }

        public bool underage
        {
            get { return true; }
        }

        public void Authenticate(Action<bool> callback)
        {
            callback(false);
        }
    }
}
