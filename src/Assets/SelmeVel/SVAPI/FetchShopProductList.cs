using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ショップの商品一覧を取得する。
    /// </summary>
    public class FetchShopProductList : Rule<FetchShopProductListRequest, FetchShopProductListResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/shop/fetchShopProductList"; } }
    }
}
