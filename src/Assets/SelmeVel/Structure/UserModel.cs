/*
 * Holds one user's state as a status record plus a set of dictionaries of per-user records, each
 * keyed by an int id or an enum value. A new empty instance starts with every property null and is
 * filled by assigning the properties. The copy constructor builds a new model from an existing one
 * by rebuilding every dictionary with cloned values, so adding or removing entries in the copy
 * leaves the source's dictionaries unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class UserModel : IDeserializable
    {
        /// <summary>
        /// Leaves UserStatus and all dictionaries null, so they must be assigned before this
        /// instance is passed to the copy constructor or used for lookups.
        /// </summary>
        public UserModel()
        {
        }

        /// <summary>
        /// Requires origin, its UserStatus and every one of its dictionaries to be non-null,
        /// because Clone and ToDictionary are called on each and ToDictionary throws
        /// ArgumentNullException on a null source. The keys come from an existing dictionary, so
        /// ToDictionary cannot meet a duplicate key.
        /// </summary>
        public UserModel(UserModel origin)
        {
            // Clone returns object, hence the cast. Whether nested data inside a record is shared
            // with origin depends on each record type's Clone.
            UserStatus = (UserStatus)origin.UserStatus.Clone();
            // For example, an origin entry 5 → image A becomes 5 → A.Clone() in a new dictionary,
            // so replacing or removing key 5 in the copy does not affect origin.
            UserBackgroundImageById = origin.UserBackgroundImageById.ToDictionary(e => e.Key, e => (UserBackgroundImage)e.Value.Clone());
            UserCardById = origin.UserCardById.ToDictionary(e => e.Key, e => (UserCard)e.Value.Clone());
            UserCardUniqueByCardId = origin.UserCardUniqueByCardId.ToDictionary(e => e.Key, e => (UserCardUnique)e.Value.Clone());
            UserIdolByIdolId = origin.UserIdolByIdolId.ToDictionary(e => e.Key, e => (UserIdol)e.Value.Clone());
            UserIdolFriendshipById = origin.UserIdolFriendshipById.ToDictionary(e => e.Key, e => (UserIdolFriendship)e.Value.Clone());
            UserLiveDifficultyPermanentById = origin.UserLiveDifficultyPermanentById.ToDictionary(e => e.Key, e => (UserLiveDifficultyPermanent)e.Value.Clone());
            UserLiveDifficultyCampaignById = origin.UserLiveDifficultyCampaignById.ToDictionary(e => e.Key, e => (UserLiveDifficultyCampaign)e.Value.Clone());
            UserLiveDifficultyEventMarathonById = origin.UserLiveDifficultyEventMarathonById.ToDictionary(e => e.Key, e => (UserLiveDifficultyEventMarathon)e.Value.Clone());
            UserMissionByMission = origin.UserMissionByMission.ToDictionary(e => e.Key, e => (UserMission)e.Value.Clone());
            UserStoryMainPartById = origin.UserStoryMainPartById.ToDictionary(e => e.Key, e => (UserStoryMainPart)e.Value.Clone());
            UserStorySideById = origin.UserStorySideById.ToDictionary(e => e.Key, e => (UserStorySide)e.Value.Clone());
            UserStoryEventMarathonById = origin.UserStoryEventMarathonById.ToDictionary(e => e.Key, e => (UserStoryEventMarathon)e.Value.Clone());
            UserEventMarathonById = origin.UserEventMarathonById.ToDictionary(e => e.Key, e => (UserEventMarathon)e.Value.Clone());
            UserContentUnlockItemById = origin.UserContentUnlockItemById.ToDictionary(e => e.Key, e => (UserContentUnlockItem)e.Value.Clone());
            UserCardExpItemById = origin.UserCardExpItemById.ToDictionary(e => e.Key, e => (UserCardExpItem)e.Value.Clone());
            UserDeckById = origin.UserDeckById.ToDictionary(e => e.Key, e => (UserDeck)e.Value.Clone());
            UserGachaPointById = origin.UserGachaPointById.ToDictionary(e => e.Key, e => (UserGachaPoint)e.Value.Clone());
            UserMedalByType = origin.UserMedalByType.ToDictionary(e => e.Key, e => (UserMedal)e.Value.Clone());
        }

        public UserStatus UserStatus { get; set; }
        public Dictionary<int, UserCard> UserCardById { get; set; }
        public Dictionary<int, UserCardUnique> UserCardUniqueByCardId { get; set; }
        public Dictionary<int, UserContentUnlockItem> UserContentUnlockItemById { get; set; }
        public Dictionary<int, UserCardExpItem> UserCardExpItemById { get; set; }
        public Dictionary<int, UserDeck> UserDeckById { get; set; }
        public Dictionary<int, UserIdol> UserIdolByIdolId { get; set; }
        public Dictionary<int, UserIdolFriendship> UserIdolFriendshipById { get; set; }
        public Dictionary<int, UserStoryMainPart> UserStoryMainPartById { get; set; }
        public Dictionary<int, UserStorySide> UserStorySideById { get; set; }
        public Dictionary<int, UserStoryEventMarathon> UserStoryEventMarathonById { get; set; }
        public Dictionary<int, UserLiveDifficultyPermanent> UserLiveDifficultyPermanentById { get; set; }
        public Dictionary<int, UserLiveDifficultyCampaign> UserLiveDifficultyCampaignById { get; set; }
        public Dictionary<int, UserLiveDifficultyEventMarathon> UserLiveDifficultyEventMarathonById { get; set; }
        public Dictionary<int, UserBackgroundImage> UserBackgroundImageById { get; set; }
        public Dictionary<int, UserGachaPoint> UserGachaPointById { get; set; }
        /// <summary>
        /// Keyed by enum values rather than ints, as is UserMissionByMission below, so the copy
        /// constructor carries the same enum keys across.
        /// </summary>
        public Dictionary<MedalType, UserMedal> UserMedalByType { get; set; }
        public Dictionary<int, UserEventMarathon> UserEventMarathonById { get; set; }
        public Dictionary<Mission, UserMission> UserMissionByMission { get; set; }

    }
}
