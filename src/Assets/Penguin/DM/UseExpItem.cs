using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    /// <summary>
    /// Exp item to be consumed, copied from another exp item with its own amount.
    /// </summary>
    public class UseExpItem : ICardExpItem, IItem
    {
        public UseExpItem(ICardExpItem cardExpItem, int amount)
        {
            CardExpItemMasterId = cardExpItem.CardExpItemMasterId;
            ThumbnailAssetPath = cardExpItem.ThumbnailAssetPath;
            Name = cardExpItem.Name;
            CardExp = cardExpItem.CardExp;
            FollowerSkillExp = cardExpItem.FollowerSkillExp;
            // Zero becomes null, the same rule as in CardExpItem.
            Amount = amount == 0 ? null : (int?)amount;
            ThumbnailBackgroundAssetPath = Constant.ItemDefaultThumbnailBackgroundAssetPath;
        }

        public int CardExpItemMasterId { get; private set; }
        public string ThumbnailAssetPath { get; private set; }
        public string ThumbnailBackgroundAssetPath { get; private set; }
        public string Name { get; private set; }
        public int CardExp { get; private set; }
        public int FollowerSkillExp { get; private set; }
        /// <summary>
        /// Unlike the other properties, this has a public setter, so the chosen amount can change
        /// after construction.
        /// </summary>
        public int? Amount { get; set; }
    }
}
