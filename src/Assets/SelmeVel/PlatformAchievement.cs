/*
 * Wraps the platform game service and Unity's Social API for achievement sign-in, reporting,
 * fetching and the achievement dialog. Sign-in, the signed-in check, unlock reporting and the
 * dialog first test Config.EnablePlatformGameService and back off when it is off.
 * ActionAfterSignedIn authenticates only when IsSignedIn is false, so a caller's callback runs
 * once a session exists. Fetched achievements pass through Convert, which filters them and maps
 * them onto the master table before the caller sees them.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using Jackpot.Social.GameService;
using Penguin;
using Penguin.DM;
using Penguin.DM.Dbapi;
using System;

namespace SelmeVel
{
    public static class PlatformAchievement 
    {
        #region Authentication

        public static void ActionAfterSignedIn(Action callback, Action errorCallback)
        {
            // With the service disabled the error path runs at once and no authentication is
            // tried.
            if(!Config.EnablePlatformGameService) {
                errorCallback(); 
                return;
            }
            if (PlatformAchievement.IsSignedIn()) {
                callback();
            }
            else {
                // Authentication failure logs the error message before errorCallback, so both
                // outcomes end in exactly one of the two callbacks.
                Jackpot.Social.GameService.PlatformGameService.Instance.Authenticate(
                    ()=>{callback();}, 
                    (err)=>{Penguin.PeLogger.Error(err.Message);errorCallback();});
            }
        }
        #endregion // Authentication

        #region Status
        public static bool IsSignedIn() {
            // Reports false without touching the service instance when the feature is off.
            if(!Config.EnablePlatformGameService) return false;
            return Jackpot.Social.GameService.PlatformGameService.Instance.IsSignedIn();
        }
        #endregion // Status

        #region Achievements

        // アチーブメントのfetch
        public static void GetPreviousAchievementScores(Action<Penguin.DM.PlatformAchievementDM.Achievement[]> callback)
        {
            // This path skips the Config check and goes straight to Unity's Social API.
            UnityEngine.Social.LoadAchievements(previouses =>
            {   
                var previousArray = Convert(previouses);
                callback(previousArray);
            });
        }
        // アチーブメントのアンロック報告
        public static void SendAchievementScore(string id, int threshold, int currentScore)
        {
            // Reports only once the score reaches the threshold: threshold 10 with score 9 returns
            // here, while score 10 sends the unlock.
            if (threshold > currentScore) return;
            if(Config.EnablePlatformGameService) {
                ReportAchievementContext.CreateUnlockContext(id)
                    .OnSuccessReport( () => { })
                    .OnFailureReport((GameServiceError error) => {})
                    .Execute();
            }
        }

        #endregion // Achievements

        #region Achievement Dialog
        public static void OpenAchievementDialog()
        {
            if(Config.EnablePlatformGameService) {
                Jackpot.Social.GameService.PlatformGameService.Instance.ShowAchievements();
            }
        }
        #endregion Achievement Dialog

        #region Convert

        // 配列コンバート
        static Penguin.DM.PlatformAchievementDM.Achievement[] Convert(IAchievement[] achievemets)
        {
            // Drops entries that are both hidden and completed; a hidden but incomplete one stays.
            IEnumerable<string> active = achievemets
                .Where(a => !(a.hidden && a.completed)).Select(a => a.id);
            var allAchievemts = PlatformAchievementMaster.Select(string.Empty);
            // The output keeps master-table order and only master rows whose Id is among the
            // active ids, so ids unknown to the master are dropped.
            return allAchievemts.Where(m => active.Contains(m.Id)).Select(m => new Penguin.DM.PlatformAchievementDM.Achievement(m.Id, m.Category, m.Score)).ToArray();
        }

        #endregion Convert
    }
}
