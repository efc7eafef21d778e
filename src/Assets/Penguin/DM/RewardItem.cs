/*
 * Display item for a reward, carrying a name, thumbnail, inline image tag, unit, optional grade
 * and amount.
 */
using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    public class RewardItem : IItem, IInlineImage
    {
        public RewardItem(string name, string thumbnailAssetPath, string inlineImageTag, int amount, string unit, int? grade = null)
        {
            Name = name;
            ThumbnailAssetPath = thumbnailAssetPath;
            InlineImageTag = inlineImageTag;
            // A zero amount is stored as null, as in CardExpItem; grade stays null unless given.
            Amount = amount == 0 ? null : (int?)amount;
            ThumbnailBackgroundAssetPath = Constant.ItemDefaultThumbnailBackgroundAssetPath;
            Unit = unit;
            Grade = grade;
        }

        public string Name { get; private set; }
        public string ThumbnailAssetPath { get; private set; }
        public string InlineImageTag { get; private set; }
        public string ThumbnailBackgroundAssetPath { get; private set; }
        public int? Amount { get; private set; }
        public string Unit { get; private set; }
        public int? Grade { get; private set; }
    }
}
