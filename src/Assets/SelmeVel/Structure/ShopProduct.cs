/*
 * Plain data types for deserialization: a shop product with its price, sale flags, limits and
 * contents, one content entry of a product, and the user's billing limits. Each has a public
 * parameterless constructor and settable properties, which a deserializer that creates an object
 * and then fills it needs.
 */
using Penguin.DM.Dbapi;
using System.Collections.Generic;
namespace SelmeVel.Structure
{
    public class ShopProduct : IDeserializable
    {
        public ShopProduct() { }

        public int Id { get; set; }
        public int PlatformProductMasterId { get; set; }
        public string PlatformProductId { get; set; }
        public string Name { get; set; }
        public string ShopDisplayName { get; set; }
        public string ThumbnailAssetPath { get; set; }
        public ShopBuyType BuyType { get; set; }
        /// <summary>
        /// BuyId is nullable, so a product may carry no buy id at all.
        /// </summary>
        public int? BuyId { get; set; }
        public int Price { get; set; }
        public bool IsNewCommerSale { get; set; }
        public bool IsDayLimitedSale { get; set; }
        public bool IsWeekLimitedSale { get; set; }
        public bool IsMonthLimitedSale { get; set; }
        public bool IsTotalLimitedSale { get; set; }
        public bool IsExistTimelimit { get; set; }
        /// <summary>
        /// SaleEndTime, LimitAmount and LimitedRemainingAmount are nullable, so readers must check
        /// HasValue before using Value.
        /// </summary>
        public long? SaleEndTime { get; set; }
        public int? LimitAmount { get; set; }
        public int? LimitedRemainingAmount { get; set; }
        public List<ShopProductContent> Contents { get; set; }
    }

    public class ShopProductContent : IDeserializable
    {
        public ShopProductContent() { }
        public string Name { get; set; }
        public ItemType ItemType { get; set; }
        /// <summary>
        /// ItemId and ItemGrade are nullable, so a content entry can exist without either of them.
        /// </summary>
        public int? ItemId { get; set; }
        public int? ItemGrade { get; set; }
        public int Amount { get; set; }
        public bool IsPaid{ get; set; }
    }

    public class UserBilling : IDeserializable
    {
        public UserBilling() { }
        public int? PurchaseLimit { get; set; }
        public int PurchasedSnsCoinInThisMonth { get; set; }
    }
}
