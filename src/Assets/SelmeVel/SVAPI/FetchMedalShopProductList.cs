using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// メダルショップの商品一覧を取得する。
    /// </summary>
    public class FetchMedalShopProductList : Rule<FetchMedalShopProductListRequest, FetchMedalShopProductListResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/medalShop/fetchMedalShopProductList"; } }
    }
}
