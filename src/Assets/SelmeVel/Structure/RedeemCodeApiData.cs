using Penguin.DM.Dbapi;
using System.Collections.Generic;

namespace SelmeVel.Structure
{
    /// <summary> ギフトコード交換リクエスト </summary>
    public class RedeemCodeExchangeRequest : ISerializable
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="code">ギフトコード</param>
        public RedeemCodeExchangeRequest(string code)
        {
            // The code is stored exactly as given. No trimming or case change happens here, and
            // the private setter fixes it.
            RedeemCode = code;
        }

        /// <summary> ギフトコード </summary>
        public string RedeemCode { get; private set; }
    }

    /// <summary> ギフトコード交換レスポンス </summary>
    public class RedeemCodeExchangeResponse : IDeserializable
    {
        /// <summary> アイテムリスト </summary>
        public List<Item> ItemList { get; set; }

        /// <summary> タイトル </summary>
        public string Title { get; set; }

        /// <summary> 使用不可能になる日時(unixtime) </summary>
        public long? ExpiredAt { get; set; }
    }
}
