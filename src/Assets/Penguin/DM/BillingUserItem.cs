/*
 * Immutable record for one billing history entry. It joins the user-item fields (name, detail,
 * amount, date) with a billing breakdown of paid and free amounts and an inline image tag. Every
 * value comes in through the constructor and is read-only afterwards; only the thumbnail
 * background is not a parameter.
 */
using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    public class BillingUserItem : IBillingBreakdown, IUserItem, IInlineImage, IItem
    {
        public BillingUserItem(ItemType itemType, int? itemId, string name, string thumbnailAssetPath, string inlineImageTag, string detail, int amount, string date, int billingAmount, int freeAmount, string unit)
        {
            ItemType = itemType;
            ItemId = itemId;
            Name = name;
            ThumbnailAssetPath = thumbnailAssetPath;
            InlineImageTag = inlineImageTag;
            Detail = detail;
            Amount = amount;
            Date = date;
            BillingAmount = billingAmount;
            FreeAmount = freeAmount;
            Unit = unit;
            // Every instance gets the shared default background path, and callers cannot choose
            // another one.
            ThumbnailBackgroundAssetPath = Constant.ItemDefaultThumbnailBackgroundAssetPath;
        }

        public ItemType ItemType { get; private set; }
        public int? ItemId { get; private set; }
        public string Name { get; private set; }
        public string ThumbnailAssetPath { get; private set; }
        public string InlineImageTag { get; private set; }
        public string ThumbnailBackgroundAssetPath { get; private set; }
        /// <summary>
        /// Assigned from a plain int, so it is never null here; a zero amount stays 0 rather than
        /// becoming null as in CardExpItem.
        /// </summary>
        public int? Amount { get; private set; }
        public string Detail { get; private set; }
        public string Date { get; private set; }
        public int BillingAmount { get; private set; }
        public int FreeAmount { get; private set; }
        public string Unit { get; private set; }
    }
}
