using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    /// <summary>
    /// Generic owned-item row with detail text and date.
    /// </summary>
    public class UserItem : IUserItem, IItem
    {
        public UserItem(string name, string thumbnailAssetPath, string detail, int amount, string date)
        {
            Name = name;
            ThumbnailAssetPath = thumbnailAssetPath;
            Detail = detail;
            // Zero is kept as 0 here, not turned into null.
            Amount = amount;
            Date = date;
            ThumbnailBackgroundAssetPath = Constant.ItemDefaultThumbnailBackgroundAssetPath;
        }

        public string Name { get; private set; }
        public string ThumbnailAssetPath { get; private set; }
        public string ThumbnailBackgroundAssetPath { get; private set; }
        public int? Amount { get; private set; }
        public string Detail { get; private set; }
        public string Date { get; private set; }
    }
}
