/*
 * Permanent-live variant of UserLiveDifficulty; like the campaign and event marathon variants it
 * overrides all twelve properties and adds nothing, so only the runtime type differs.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class UserLiveDifficultyPermanent : UserLiveDifficulty
    {
        public UserLiveDifficultyPermanent()
        {
        }

        /// <summary>
        /// Virtual dispatch sends base-typed access here, so code can treat all three variants as
        /// UserLiveDifficulty.
        /// </summary>
        public override int LiveDifficultyId { get; set; }
        public override int MaxScore { get; set; }
        public override int MaxCombo { get; set; }
        public override int PlayCount { get; set; }
        public override int ClearCount { get; set; }
        public override int CancelCount { get; set; }
        public override int NotClearedCount { get; set; }
        public override LiveAchievementStage ScoreAchievement { get; set; }
        public override LiveAchievementStage ComboAchievement { get; set; }
        public override LiveAchievementStage ClearAchievement { get; set; }
        public override bool IsFullCombo { get; set; }
        public override bool IsPerfectCombo { get; set; }
    }
}
