/*
 * Builds a display item for a card experience item by copying the name, thumbnail and card and
 * follower skill experience values from a master row, with the held amount supplied separately.
 */
using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    public class CardExpItem : ICardExpItem, IItem
    {
        public CardExpItem(CardExpItemMaster.Row cardExpItemMaster, int amount)
        {
            CardExpItemMasterId = cardExpItemMaster.Id;
            ThumbnailAssetPath = cardExpItemMaster.ThumnailAssetPath;
            CardExp = cardExpItemMaster.CardExp;
            FollowerSkillExp = cardExpItemMaster.FollowerSkillExp;
            // Zero is stored as null, so an item with no held count carries no amount, while 3
            // stays 3.
            Amount = amount == 0 ? null : (int?)amount;
            Name = cardExpItemMaster.Name;
            ThumbnailBackgroundAssetPath = Constant.ItemDefaultThumbnailBackgroundAssetPath;
        }

        public int CardExpItemMasterId { get; private set; }
        public string ThumbnailAssetPath { get; private set; }
        public string ThumbnailBackgroundAssetPath { get; private set; }
        public string Name { get; private set; }
        public int CardExp { get; private set; }
        public int FollowerSkillExp { get; private set; }
        public int? Amount { get; private set; }
    }
}
