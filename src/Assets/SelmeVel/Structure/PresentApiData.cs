using System.Collections.Generic;
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary> プレゼント </summary>
    public class PresentItem : IDeserializable
    {
        /// <summary> プレゼント個別ID </summary>
        public int Id { get; set; }

        /// <summary> プレゼントアイテム </summary>
        public Item Item { get; set; }

        /// <summary> アイテムの配布元 </summary>
        public PresentRouteType PresentRouteType { get; set; }

        /// <summary> パラメーター サーバー保存値 </summary>
        public string ParamServer { get; set; }

        /// <summary> パラメーター クライアント用(JSON形式) </summary>
        public string ParamClient { get; set; }

        /// <summary> 贈与日時(unixtime) </summary>
        public long PostedAt { get; set; }

        /// <summary> 使用不可能になる日時(unixtime) </summary>
        public long? ExpiredAt { get; set; }
    }

    /// <summary> プレゼント取得レスポンス </summary>
    public class FetchPresentResponse : IDeserializable
    {
        /// <summary> プレゼント </summary>
        public List<PresentItem> PresentItems { get; set; }
    }

    /// <summary> プレゼント受け取りリクエスト </summary>
    public class ReceivePresentRequest : ISerializable
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="ids">受け取るプレゼントIDリスト</param>
        public ReceivePresentRequest(List<int> ids)
        {
            // The caller's list is kept by reference. When a receive hits the limit,
            // ReceivePresentExceptionResponse splits the IDs into ReceivedIds and
            // LimitExceededIds, so only part of this list may be received.
            Ids = ids;
        }

        /// <summary> 受け取るプレゼントIDリスト </summary>
        public List<int> Ids { get; private set; }
    }

    /// <summary> プレゼント受け取りレスポンス </summary>
    public class ReceivePresentResponse : IDeserializable
    {
        /// <summary> ユーザーモデル </summary>
        public UserModel UserModel { get; set; }
    }

    /// <summary> プレゼント受け取り超過エラーレスポンス </summary>
    public class ReceivePresentExceptionResponse : IDeserializable
    {
        /// <summary> ユーザーモデル </summary>
        public UserModel UserModel { get; set; }

        /// <summary> 受取成功したプレゼントID </summary>
        public List<int> ReceivedIds { get; set; }

        /// <summary> 超過したプレゼントID </summary>
        public List<int> LimitExceededIds { get; set; }
    }
}
