/*
 * Exposes the current player's data as static read-only properties that read
 * SelmeVel.State.Inst.UserModel on every access, so each value reflects the model at the moment of
 * the call rather than a cached copy. Most collection properties hand back the model's
 * dictionaries without copying, while live difficulties and gacha points are rebuilt into new
 * dictionaries on each read. It also computes the live point gauge from the level's limit and a
 * full-recovery timestamp, checks whether today is the player's birthday in local time, and checks
 * the format of user ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Penguin.DM.Dbapi;
using System.Text.RegularExpressions;
using static SelmeVel.Clock;
using UnityEngine;
using SelmeVel.Structure;

namespace Penguin.DM.SelmeVelDM
{
    public static class UserDM
    {
        /// <summary>
        /// GetID yields a nullable id, and -1 is returned when there is none, so callers must treat
        /// -1 as "no user".
        /// </summary>
        public static int                                                UserId                              { get { return SelmeVel.UserKey.GetID() ?? -1; } }

        /// <summary>
        /// These accessors dereference State.Inst.UserModel.UserStatus directly, so they throw if
        /// the model or status has not been loaded yet.
        /// </summary>
        public static string                                             Name                                { get { return SelmeVel.State.Inst.UserModel.UserStatus.Name; } }
        public static string                                             Message                             { get { return SelmeVel.State.Inst.UserModel.UserStatus.Message; } }
        public static int?                                               BirthMonth                          { get { return SelmeVel.State.Inst.UserModel.UserStatus.BirthMonth; } }
        public static int?                                               BirthDay                            { get { return SelmeVel.State.Inst.UserModel.UserStatus.BirthDay; } }
        public static int                                                Level                               { get { return SelmeVel.State.Inst.UserModel.UserStatus.Level; } }
        /// <summary>
        /// The total is the billing coins (Google plus Apple) plus the free coins, e.g. 100 + 20 +
        /// 5 = 125.
        /// </summary>
        public static int                                                SnsCoin                             { get { return BillingSnsCoin + FreeSnsCoin; } }
        public static int                                                BillingSnsCoin                      { get { return SelmeVel.State.Inst.UserModel.UserStatus.GoogleSnsCoin + SelmeVel.State.Inst.UserModel.UserStatus.AppleSnsCoin; } }
        public static int                                                FreeSnsCoin                         { get { return SelmeVel.State.Inst.UserModel.UserStatus.FreeSnsCoin; } }
        public static int                                                Exp                                 { get { return SelmeVel.State.Inst.UserModel.UserStatus.Exp; } }
        public static long                                               LivePointFullAt                     { get { return SelmeVel.State.Inst.UserModel.UserStatus.LivePointFullAt; } }
        public static int                                                LivePointBroken                     { get { return SelmeVel.State.Inst.UserModel.UserStatus.LivePointBroken; } }
        public static int                                                MainDeckId                          { get { return SelmeVel.State.Inst.UserModel.UserStatus.MainDeckId; } }
        public static int?                                               FavoriteIdolId                      { get { return SelmeVel.State.Inst.UserModel.UserStatus.FavoriteIdolId; } }
        /// <summary>
        /// Returns null when no favorite is set; otherwise the dictionary indexer throws
        /// KeyNotFoundException if that idol id has no entry in UserIdolByIdolId.
        /// </summary>
        public static UserIdol                                           FavoriteIdol                        { get { return SelmeVel.State.Inst.UserModel.UserStatus.FavoriteIdolId == null ? null : UserIdolByIdolId[SelmeVel.State.Inst.UserModel.UserStatus.FavoriteIdolId.Value]; } }
        public static long                                               LastloginDaysCountAt                { get { return SelmeVel.State.Inst.UserModel.UserStatus.LastloginDaysCountAt; } }
        public static int                                                StoryMainPoint                      { get { return SelmeVel.State.Inst.UserModel.UserStatus.StoryMainPoint; } }
        public static int                                                StoryEventPoint                     { get { return SelmeVel.State.Inst.UserModel.UserStatus.StoryEventPoint; } }
        public static long                                               LastGachaFetchedAt                  { get { return SelmeVel.State.Inst.UserModel.UserStatus.LastGachaFetchedAt; } }
        public static int                                                CardCase                            { get { return SelmeVel.State.Inst.UserModel.UserStatus.CardCase; } }
        public static bool                                               TutorialMainPlayGacha               { get { return SelmeVel.State.Inst.UserModel.UserStatus.TutorialMainPlayGacha; } }
        public static bool                                               TutorialMainPlayCardLevelUp         { get { return SelmeVel.State.Inst.UserModel.UserStatus.TutorialMainPlayCardLevelUp; } }
        /// <summary>
        /// The tutorial counts as cleared only once TutorialEndAt is positive; 0 means it has not
        /// ended.
        /// </summary>
        public static bool                                               IsTutorialMainPlayClear             { get { return SelmeVel.State.Inst.UserModel.UserStatus.TutorialEndAt > 0L; } }

        /// <summary>
        /// The model's dictionary is returned as is, so changing it changes the model's data.
        /// </summary>
        public static Dictionary<int, UserCard>                          UserCardById                        { get { return SelmeVel.State.Inst.UserModel.UserCardById; } }
        public static int                                                UserCardCount                       { get { return SelmeVel.State.Inst.UserModel.UserCardById.Count; } }

        public static Dictionary<int, UserCardUnique>                    UserCardUniqueByCardId              { get { return SelmeVel.State.Inst.UserModel.UserCardUniqueByCardId; } }
        public static Dictionary<int, UserContentUnlockItem>             UserContentUnlockItemById           { get { return SelmeVel.State.Inst.UserModel.UserContentUnlockItemById; } }
        public static Dictionary<int, UserCardExpItem>                   UserCardExpItemById                 { get { return SelmeVel.State.Inst.UserModel.UserCardExpItemById; } }
        public static Dictionary<int, UserDeck>                          UserDeckById                        { get { return SelmeVel.State.Inst.UserModel.UserDeckById; } }
        public static Dictionary<int, UserIdol>                          UserIdolByIdolId                    { get { return SelmeVel.State.Inst.UserModel.UserIdolByIdolId; } }
        public static Dictionary<int, UserIdolFriendship>                UserIdolFriendshipById              { get { return SelmeVel.State.Inst.UserModel.UserIdolFriendshipById; } }
        public static Dictionary<int, UserStoryMainPart>                 UserStoryMainPartById               { get { return SelmeVel.State.Inst.UserModel.UserStoryMainPartById; } }
        public static Dictionary<int, UserStorySide>                     UserStorySideById                   { get { return SelmeVel.State.Inst.UserModel.UserStorySideById; } }
        public static Dictionary<int, UserStoryEventMarathon>            UserStoryEventMarathonById          { get { return SelmeVel.State.Inst.UserModel.UserStoryEventMarathonById; } }
        /// <summary>
        /// Merges the permanent, campaign and event marathon tables into one new dictionary on each
        /// read; the final ToDictionary throws ArgumentException if one id appears in more than one
        /// table, and edits to the result do not reach the model.
        /// </summary>
        public static Dictionary<int, UserLiveDifficulty>                UserLiveDifficultyById              { get { return SelmeVel.State.Inst.UserModel.UserLiveDifficultyPermanentById.ToDictionary(row => row.Key, row => row.Value as UserLiveDifficulty).Concat(SelmeVel.State.Inst.UserModel.UserLiveDifficultyCampaignById.ToDictionary(row => row.Key, row => row.Value as UserLiveDifficulty)).Concat(SelmeVel.State.Inst.UserModel.UserLiveDifficultyEventMarathonById.ToDictionary(row => row.Key, row => row.Value as UserLiveDifficulty)).ToDictionary(row => row.Key, row => row.Value); } }
        public static Dictionary<int, UserBackgroundImage>               UserBackgroundImageById             { get { return SelmeVel.State.Inst.UserModel.UserBackgroundImageById; } }
        /// <summary>
        /// Each entry is wrapped in the nested UserGachaPoint below, so the result is a fresh
        /// dictionary and setting amounts on it leaves the model unchanged.
        /// </summary>
        public static Dictionary<int, UserGachaPoint>                    UserGachaPointById                  { get { return SelmeVel.State.Inst.UserModel.UserGachaPointById.ToDictionary(row => row.Key, row => new UserGachaPoint(row.Value)); } }
        public static Dictionary<MedalType, UserMedal>                   UserMedalByType                     { get { return SelmeVel.State.Inst.UserModel.UserMedalByType; } }
        public static Dictionary<int, UserEventMarathon>                 UserEventMarathonById               { get { return SelmeVel.State.Inst.UserModel.UserEventMarathonById; }}

        public static Dictionary<Penguin.DM.Dbapi.Mission, UserMission>  UserMissionByMission                { get { return SelmeVel.State.Inst.UserModel.UserMissionByMission; } }

        /// <summary>
        /// Sums the link counts of the four account-link services into one count.
        /// </summary>
        public static int                                                UserInheritingCount                 { get { return SelmeVel.State.Inst.UserModel.UserStatus.GameCenterLinkCount + SelmeVel.State.Inst.UserModel.UserStatus.GooglePlayLinkCount + SelmeVel.State.Inst.UserModel.UserStatus.RennotoIdLinkCount + SelmeVel.State.Inst.UserModel.UserStatus.TwitterLinkCount; } }

        /// <summary>
        /// Detached copy of one gacha point row, with totals derived from its three amounts.
        /// </summary>
        public class UserGachaPoint
        {
            public UserGachaPoint(SelmeVel.Structure.UserGachaPoint userGachaPoint)
            {
                this.FreeAmount = userGachaPoint.FreeAmount;
                this.AppleAmount = userGachaPoint.AppleAmount;
                this.GoogleAmount = userGachaPoint.GoogleAmount;
            }

            public int FreeAmount { get; set; }
            public int AppleAmount { get; set; }
            public int GoogleAmount { get; set; }
            /// <summary>
            /// Amount counts all three sources, while BillingAmount excludes the free amount, e.g.
            /// free 3, Apple 2, Google 1 gives 6 and 3.
            /// </summary>
            public int Amount { get { return this.FreeAmount + this.AppleAmount + this.GoogleAmount; } }
            public int BillingAmount { get { return this.AppleAmount + this.GoogleAmount; } }
        }

        /// <summary>
        /// Passing no model uses the current state's model, which lets callers evaluate a model
        /// that is not yet installed.
        /// </summary>
        public static UserLivePoint GetLivePoint(UserModel userModel = null)
        {
            if (userModel == null) { userModel = SelmeVel.State.Inst.UserModel; }

            // The cap comes from the level master row for the player's current level, so a
            // level-up raises it immediately.
            var limit = UserLevelMaster.Get(userModel.UserStatus.Level).LivePointLimit;
            var fullAt = userModel.UserStatus.LivePointFullAt;
            var broken = userModel.UserStatus.LivePointBroken;

            // レベルアップ直後は、limit が新limit となり、broken が古いlimitのままの可能性がある
            if (broken > limit) return new UserLivePoint(broken, 0L, limit);

            // recovery is the time left until the gauge is full; zero or negative means it is
            // already full.
            var recovery = fullAt - Timestamp.Value;
            if (recovery > 0L)
            {
                // Missing points are recovery divided by the per-point interval, rounded up via
                // the -1 and +1. With limit 10, interval 300 and recovery 700: floor(699/300)+1 =
                // 3 missing, remain 7, and the second value is 700 - 300*(10-8) = 100, the time
                // until the next point. With recovery exactly 600, remain is 8 and the wait is a
                // full 300.
                var remain = limit - (int)(Math.Floor((recovery - 1L) * 1.0 / Constant.LivePointRecoverlyAt) + 1);
                return new UserLivePoint(remain, recovery - Constant.LivePointRecoverlyAt * (limit - (remain + 1)), limit);
            }
            // Once fullAt has passed, the gauge is at its limit with no wait.
            return new UserLivePoint(limit, 0L, limit);
        }

        /// <summary>
        /// Exactly nine ASCII digits, anchored at both ends.
        /// </summary>
        private static readonly Regex UserIdPattern = new Regex("^[0-9]{9}$");

        public static bool IsUserBirthday()
        {
            // A missing month or day becomes 0 and makes the check false.
            int month = BirthMonth ?? 0;
            int day = BirthDay ?? 0;
            if (month == 0 || day == 0) { return false; }

            // The comparison uses the local calendar date of the shared clock's timestamp, not the
            // device's DateTime.Now.
            var today = TimeDM.ToLocalTime(Timestamp.Value);
            // In non-leap years a 29 February birthday is treated as falling on 1 March; in leap
            // years the exact match below handles it.
            if (!DateTime.IsLeapYear(today.Year) && month == 2 && day == 29 && today.Month == 3 && today.Day == 1) { return true; }
            if (today.Month == month && today.Day == day) { return true; }
            return false;
        }

        /// <summary>
        /// Regex.IsMatch throws ArgumentNullException for a null id, so callers must pass a string.
        /// </summary>
        public static bool IsValidUserId(string userId) { return UserIdPattern.IsMatch(userId); }
    }
}
