/*
 * Display item for a medal balance that holds the current count as text plus a localized preview
 * of the count after a change.
 */
using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    public class MedalItem : IItem
    {
        public MedalItem(string name, string thumbnailAssetPath, int beforeAmount, int? afterAmount = null)
        {
            Name = name;
            ThumbnailAssetPath = thumbnailAssetPath;
            // Always null; the counts are carried as text in BeforeAmount and AfterAmount instead.
            Amount = null;
            BeforeAmount = beforeAmount.ToString();
            // The is int test holds only when afterAmount has a value. With before 5 and after 8,
            // the first text gets 8 and 3; a null after value, or an equal count of 5, falls to
            // the second text with 5.
            if (afterAmount is int && beforeAmount != afterAmount)
            {
                AfterAmount = LocaleDM.GetText("card", "card_medal_after_amount_preview_1", afterAmount, afterAmount - beforeAmount);
            }
            else
            {
                AfterAmount = LocaleDM.GetText("card", "card_medal_after_amount_preview_2", beforeAmount);
            }
            ThumbnailBackgroundAssetPath = Constant.ItemDefaultThumbnailBackgroundAssetPath;
        }

        public string Name { get; private set; }
        public string ThumbnailAssetPath { get; private set; }
        public string ThumbnailBackgroundAssetPath { get; private set; }
        public int? Amount { get; private set; }
        public string BeforeAmount { get; private set; }
        public string AfterAmount { get; private set; }
    }
}
