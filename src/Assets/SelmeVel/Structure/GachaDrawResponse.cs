/*
 * Draw result that combines the list of drawn cards with one Gacha object and the user model
 * returned by the draw call.
 */
using System.Collections.Generic;

namespace SelmeVel.Structure
{
    /// <summary>
    /// ガチャAPIのレスポンスで使うクラス
    /// </summary>
    public class GachaDrawResponse : IDeserializable
    {
        public GachaDrawResponse() { }
        /// <summary>
        /// ガチャで取れたカードリスト
        /// </summary>
        public List<GachaDrawResultCard> CardList { get; set; }
        /// <summary>
        /// 在庫が0になったn個元のガチャ（在庫が残ってるガチャならnullで返します
        /// </summary>
		public Gacha ActiveGacha { get; set; }
        /// <summary>
        /// User model delivered together with the draw result.
        /// </summary>
        public UserModel UserModel { get; set; }
    }
}
