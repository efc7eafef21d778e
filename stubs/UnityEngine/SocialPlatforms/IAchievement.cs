// Stands in for Unity's UnityEngine.SocialPlatforms.IAchievement: an achievement of the game service.
namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
        string id { get; }

        bool hidden { get; }

        bool completed { get; }
    }
}
