/*
 * User model element keyed by CardMasterId, with no separate card id, holding unlock, suit, stage
 * and counter values for that master card.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class UserCardUnique : BaseUserModelElement
    {
        public UserCardUnique()
        {
        }

        public int CardMasterId { get; set; }
        public CardImageStep UnlockedCardImageStep { get; set; }
        public int LiveParticipationCount { get; set; }
        public bool HasSuit { get; set; }
        public int AcquiredCount { get; set; }
        public int AddAbilityStage { get; set; }
        public int ContentFlowStage { get; set; }
        public int VoiceConditionStage { get; set; }
        public int StorySideNo { get; set; }
        /// <summary>
        /// Nullable long, so this time can be absent, unlike FirstAcquiredAt, which always holds a
        /// value.
        /// </summary>
        public long? LastTookOffSuitAt { get; set; }
        public long FirstAcquiredAt { get; set; }
        public int GradeupCount { get; set; }
        public int ExchangeToMedalCount { get; set; }
        public int MaxLevelCount { get; set; }
    }
}
