// Stands in for Google Play Games' PlayGamesPlatform: there is no Play Games on this device; the configuration is
// kept and the platform stays inactive, so sign-in goes through UnityEngine.Social, which never authenticates.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static BasicApi.PlayGamesClientConfiguration configuration;
        private static bool activated;

        public static bool DebugLogEnabled { get; set; }

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration config)
        {
            configuration = config;
        }

        public static PlayGamesPlatform Activate()
        {
            activated = true;
            return new PlayGamesPlatform();
        }
    }
}
