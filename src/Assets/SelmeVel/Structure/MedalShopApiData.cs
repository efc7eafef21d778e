using System.Collections.Generic;
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary> メダル交換所一覧リクエスト </summary>
    public class FetchMedalShopProductListRequest : ISerializable
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="category">カテゴリ</param>
        public FetchMedalShopProductListRequest(MedalProductCategory category)
        {
            // Each request carries exactly one category. Fetching several categories takes one
            // request per category.
            Category = category;
        }

        /// <summary> カテゴリ </summary>
        public MedalProductCategory Category { get; private set; }
    }

    /// <summary> メダル交換所一覧レスポンス </summary>
    public class FetchMedalShopProductListResponse : IDeserializable
    {
        /// <summary> 商品リスト </summary>
        public List<MedalShopProduct> ProductList { get; set; }
    }

    /// <summary> 商品情報 </summary>
    public class MedalShopProduct : IDeserializable
    {
        /// <summary> ID </summary>
        public int Id { get; set; }

        /// <summary> 商品名 (サーバー表示用) </summary>
        public string Name { get; set; }

        /// <summary> ショップ表示用商品名 </summary>
        public string ShopDisplayName { get; set; }

        /// <summary> 褒賞アイテムのItemType(商品が褒賞アイテムでなければnull) </summary>
        public ItemType? ItemType { get; set; }

        /// <summary> 褒賞アイテムのItemTypeに対応したItemId(ItemType==nullであればitemもnull) </summary>
        public int? ItemId { get; set; }

        /// <summary> 褒賞アイテムのItemTypeに対応したグレード (ItemType==nullであればitemもnull) </summary>
        public int? ItemGrade { get; set; }

        /// <summary> 交換で入手出来る個数 </summary>
        public int Amount { get; set; }

        /// <summary> サムネイルに使用するassetのパス </summary>
        public string ThumbnailAssetPath { get; set; }

        /// <summary> メダルの種類 </summary>
        public MedalType MedalType { get; set; }

        /// <summary> 価格(個数) </summary>
        public int Price { get; set; }

        /// <summary> 日毎限定販売商品かどうか </summary>
        public bool IsDayLimitedSale { get; set; }

        /// <summary> 週毎限定販売商品かどうか </summary>
        public bool IsWeekLimitedSale { get; set; }

        /// <summary> 月毎限定販売商品かどうか </summary>
        public bool IsMonthLimitedSale { get; set; }

        /// <summary> 常時限定販売商品かどうか </summary>
        public bool IsTotalLimitedSale { get; set; }

        /// <summary> 有効期限があるかどうか </summary>
        public bool IsExistTimelimit { get; set; }

        /// <summary> 有効期限(unix time) </summary>
        public long? SaleEndTime { get; set; }

        /// <summary> 交換上限値 </summary>
        public int? LimitAmount { get; set; }

        /// <summary> ユーザーの交換上限残数(商品が限定販売で無い場合はnull) </summary>
        public int? LimitedRemainingAmount { get; set; }

        /// <summary> バックグラウンドイメージ画像ID(販売していない場合はnull) </summary>
        public int? BackgroundImageId { get; set; }
    }

    /// <summary> カード変換リクエスト </summary>
    public class ExchangeCardToMedalRequest : ISerializable
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="userCardIds">ユーザーカードIDのリスト</param>
        public ExchangeCardToMedalRequest(List<int> userCardIds)
        {
            // The caller's list is stored itself, not a copy, and keeps a public setter. The IDs
            // sent are whatever the list holds at serialization time. Nothing here removes
            // duplicates or rejects an empty or null list.
            UserCardIds = userCardIds;
        }

        /// <summary> ユーザーカードIDのリスト </summary>
        public List<int> UserCardIds { get; set; }
    }
}
