/*
 * Base record of a user's results on one live difficulty: best score and combo, play, clear,
 * cancel and not-cleared counts, three achievement stages, and full or perfect combo flags.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class UserLiveDifficulty : BaseUserModelElement
    {
        public UserLiveDifficulty()
        {
        }

        /// <summary>
        /// Every property here is virtual, and the Campaign, EventMarathon and Permanent subclasses
        /// override all of them with their own auto-properties.
        /// </summary>
        public virtual int LiveDifficultyId { get; set; }
        public virtual int MaxScore { get; set; }
        public virtual int MaxCombo { get; set; }
        public virtual int PlayCount { get; set; }
        public virtual int ClearCount { get; set; }
        public virtual int CancelCount { get; set; }
        public virtual int NotClearedCount { get; set; }
        public virtual LiveAchievementStage ScoreAchievement { get; set; }
        public virtual LiveAchievementStage ComboAchievement { get; set; }
        public virtual LiveAchievementStage ClearAchievement { get; set; }
        public virtual bool IsFullCombo { get; set; }
        public virtual bool IsPerfectCombo { get; set; }
    }
}
