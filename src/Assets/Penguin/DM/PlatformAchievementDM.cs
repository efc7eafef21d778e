/*
 * Turns the local user's play records into progress values for platform achievements and reports
 * them. ReportScore fetches the achievement list, picks a counter for each entry by its category,
 * sends the id, threshold and fresh value for every entry, then runs the caller's callback. The
 * counters read SelmeVelDM.UserDM data, joined with Dbapi master tables where a count depends on
 * difficulty or story chapter. The other public methods pass straight through to
 * SelmeVel.PlatformAchievement.
 */
using SelmeVel;
using SelmeVel.SVAPI;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.DM
{
    public static class PlatformAchievementDM
    {
        public struct Achievement
        {
            public string Id;
            public Dbapi.PlatformAchievementCategory Category;
            public int Threshold;

            public Achievement(string id, Dbapi.PlatformAchievementCategory category, int threshold)
            {
                Id = id;
                Category = category;
                Threshold = threshold;
            }
        }

        public static void ActionAfterSignedIn(
            Action callback,
            Action errorCallBack)
        {
            SelmeVel.PlatformAchievement.ActionAfterSignedIn(callback, errorCallBack);
        }

        public static bool IsSignedIn()
        {
            return SelmeVel.PlatformAchievement.IsSignedIn();
        }

        /// <summary>
        /// Scores are computed only when the achievement list arrives, so callback runs from that
        /// asynchronous result, after a send has been issued for every entry.
        /// </summary>
        public static void ReportScore(Action callback)
        {
            Log();
            SelmeVel.PlatformAchievement.GetPreviousAchievementScores(
                (achievementInfo) =>
                {
                    foreach (var v in achievementInfo)
                    {
                        // Categories without a case below keep 0 and are still sent with that
                        // value.
                        var currentScore = 0;

                        switch (v.Category)
                        {
                            case Dbapi.PlatformAchievementCategory.LiveClear:
                                {
                                    currentScore = GetTotalClearedLives();
                                    break;
                                }
                            case Dbapi.PlatformAchievementCategory.LevelUp:
                                {
                                    currentScore = GetLevel();
                                    break;
                                }
                            case Dbapi.PlatformAchievementCategory.DifficultyEasy:
                                {
                                    currentScore = GetClearedEasyLiveKinds();
                                    break;
                                }
                            case Dbapi.PlatformAchievementCategory.DifficultyNormal:
                                {
                                    currentScore = GetClearedNormalLiveKinds();
                                    break;
                                }
                            case Dbapi.PlatformAchievementCategory.DifficultyHard:
                                {
                                    currentScore = GetClearedHardLiveKinds();
                                    break;
                                }
                            case Dbapi.PlatformAchievementCategory.DifficultyPro:
                                {
                                    currentScore = GetClearedProLiveKinds();
                                    break;
                                }
                            case Dbapi.PlatformAchievementCategory.StoryFinished:
                                {
                                    // Here the threshold is used as the chapter number, so the
                                    // value sent is either that chapter or the one before it.
                                    currentScore = GetMaxClearedMainStory(v.Threshold);
                                    break;
                                }
                            case Dbapi.PlatformAchievementCategory.FullCombos:
                                {
                                    currentScore = GetFullComboKinds();
                                    break;
                                }
                        }

                        SelmeVel.PlatformAchievement.SendAchievementScore(v.Id, v.Threshold, currentScore);
                    }

                    callback();
                }
                );
        }

        public static void OpenAchievementUI()
        {
            SelmeVel.PlatformAchievement.OpenAchievementDialog();
        }

        public static void Log()
        {
        }

        /// <summary>
        /// Sums ClearCount over all of the user's difficulty records, so repeat clears add up:
        /// records with 3 and 2 clears give 5.
        /// </summary>
        static int GetTotalClearedLives()
        {
            int result = 0;
            foreach (var u in SelmeVelDM.UserDM.UserLiveDifficultyById.Values)
            {
                result += u.ClearCount;
            }
            return result;
        }

        static int GetLevel()
        {

            return SelmeVelDM.UserDM.Level;
        }
        /// <summary>
        /// Collects the master ids for the difficulty, then counts user records whose
        /// LiveDifficultyId is among them and whose ClearCount is above zero, so each chart counts
        /// once no matter how often it was cleared.
        /// </summary>
        static int GetClearedLives(Dbapi.LiveDifficulty difficulty)
        {
            var lives = Dbapi.LiveDifficultyMaster.Select("WHERE difficulty = ?", difficulty).Select(r => r.Id).ToArray();
            return SelmeVelDM.UserDM.UserLiveDifficultyById.Values
                .Where(m => lives.Contains(m.LiveDifficultyId) && m.ClearCount > 0)
                .Count();
        }
        static int GetClearedEasyLiveKinds()
        {
            return GetClearedLives(Dbapi.LiveDifficulty.Easy);
        }
        static int GetClearedNormalLiveKinds()
        {
            return GetClearedLives(Dbapi.LiveDifficulty.Normal);
        }
        static int GetClearedHardLiveKinds()
        {
            return GetClearedLives(Dbapi.LiveDifficulty.Hard);
        }
        static int GetClearedProLiveKinds()
        {
            return GetClearedLives(Dbapi.LiveDifficulty.Pro);
        }

        /// <summary>
        /// Returns chapterNo only when every part of the chapter in the master has a user record
        /// whose ReadEpisodeNo equals that part's episode count, otherwise chapterNo - 1. Example:
        /// chapter 3 with parts of 4 and 5 episodes and 4 read in each gives 2. A chapter with no
        /// parts in the master returns chapterNo.
        /// </summary>
        static int GetMaxClearedMainStory(int chapterNo)
        {
            foreach (var part in Dbapi.StoryMainPartMaster.Select("WHERE chapter_no = ?", chapterNo))
            {

                if (SelmeVelDM.UserDM.UserStoryMainPartById.TryGetValue(part.Id, out var uStoryPart))
                {
                    // This holds the part's episode count, which the read position must match
                    // exactly.
                    var isAllClear = Dbapi.StoryMainMaster.Select("WHERE chapter_no = ? AND part_no = ?", chapterNo, part.PartNo).Count();
                    if (uStoryPart.ReadEpisodeNo != isAllClear)
                    {
                        return chapterNo - 1;
                    }
                }
                else
                {
                    // A part the user has no record for counts as not cleared.
                    return chapterNo - 1;
                }
            }

            return chapterNo;
        }

        /// <summary>
        /// Counts the user's difficulty records whose ComboAchievement is Stage4, one per record.
        /// </summary>
        static int GetFullComboKinds()
        {

            return SelmeVelDM.UserDM.UserLiveDifficultyById
                .Where(uld => uld.Value.ComboAchievement == Dbapi.LiveAchievementStage.Stage4)
                .Count();
        }
    }
}
