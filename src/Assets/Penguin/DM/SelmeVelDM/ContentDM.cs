/*
 * Checks whether the user owns enough unlock items to advance a card's content flow to its next
 * stage. Each requirement row is compared against UserDM's inventory, and items the user lacks
 * count as zero.
 */
using Penguin.DM.Dbapi;
using System.Linq;

namespace Penguin.DM.SelmeVelDM
{
    public class ContentDM
    {
        public static bool HasEnoughUnlockItems(int cardId)
        {
            // The target stage is the user's current ContentFlowStage plus one.
            int nextStage = UserDM.UserCardUniqueByCardId[cardId].ContentFlowStage + 1;
            var groupMaster = CardContentFlowGroupMaster.Get(CardMaster.Get(cardId).ContentFlowId, nextStage);
            return HasEnoughUnlockItems(groupMaster);
        }

        public static bool HasEnoughUnlockItems(CardContentFlowGroupMaster.Row groupMaster)
        {
            // With no group row, there is no next stage to unlock.
            if (groupMaster == null) return false;
            // All is true on an empty list, so a stage with no restriction rows counts as
            // affordable. For example, a requirement of 3 with 2 owned fails.
            return CardContentFlowRestrictionMaster.Select("WHERE flow_id = ? AND stage = ?", groupMaster.FlowId, groupMaster.Stage).All(m =>
            {
                int ownAmount = 0;
                SelmeVel.Structure.UserContentUnlockItem ownData;
                if (UserDM.UserContentUnlockItemById.TryGetValue(m.ContentUnlockItemId, out ownData))
                {
                    ownAmount = ownData.Amount;
                }
                return m.Amount <= ownAmount;
            });
        }
    }
}
