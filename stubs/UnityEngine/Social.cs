// Stands in for Unity's UnityEngine.Social: the device has no game service, so sign-in fails, there are no
// achievements and reports answer false.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static readonly ILocalUser user = new NoGameServiceUser();

        public static ILocalUser localUser
        {
            get { return user; }
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(new IAchievement[0]);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            callback(false);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            callback(false);
        }

        public static void ShowAchievementsUI()
        {
        }

        public static void ShowLeaderboardUI()
        {
        }
    }
}
