// Stands in for Unity's UnityEngine.SocialPlatforms.ILocalUser: the player signed in to the game service.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        string id { get; }

        string userName { get; }

        bool underage { get; }

        void Authenticate(Action<bool> callback);
    }
}
