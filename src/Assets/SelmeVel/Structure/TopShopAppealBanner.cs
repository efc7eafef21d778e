using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary>
    /// TOP SHOP告知
    /// </summary>
    public class TopShopAppealBanner : IDeserializable
    {
        /// <summary>
        /// Category falls back to the enum's zero value if the reply leaves it unset.
        /// </summary>
        public TopShopAppealBanner() { }
        /// <summary>
        /// 画像パス
        /// </summary>
        public string ImagePath { get; set; }
        /// <summary>
        /// テキスト
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// 初期表示商品区分
        /// </summary>
        public ProductCategory Category { get; set; }
    }
}
