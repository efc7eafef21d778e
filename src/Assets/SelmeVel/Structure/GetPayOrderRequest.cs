using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary>
    /// SNSコイン購入取得リクエスト
    /// </summary>
    public class GetPayOrderRequest : ISerializable
    {
        /// <summary>
        /// GetPayOrderRequest　マスタテーブルに定義された決済サービスIDに対応した商品ID
        /// </summary>
        /// <param name="productId">product_id</param>
        /// <param name="method">PayType　課金方法</param>
        public GetPayOrderRequest(string productId, PayWay method)
        {
            // The method argument is stored as PayType. ProductId is the product id mapped to a
            // payment service in the master table, and the response OrderId is the billing
            // system's id.
            ProductId = productId;
            PayType = method;
        }

        /// <summary>
        /// マスタテーブルに定義された決済サービスIDに対応した商品ID
        /// </summary>
        public string ProductId { get; set; }
        /// <summary>
        /// PayType 課金方法
        /// </summary>
        public PayWay PayType { get; set; }
    }

    /// <summary>
    /// SNSコイン購入取得レスポンス
    /// </summary>
    public class GetPayOrderResponse : IDeserializable
    {
        //GetPayOrderResponse　インスタンス初期化
        public GetPayOrderResponse() { }

        /// <summary>
        /// 課金システムID
        /// </summary>
        public string OrderId { get; set; }

        /// <summary>
        /// 各決済支払方法拡張情報
        /// </summary>
        public string Extension { get; set; }
    }
}
