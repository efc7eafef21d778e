/*
 * Draw request holding a gacha ID, the group ID list and an optional idol ID; all three are set by
 * the constructor through private setters.
 */
using System.Collections.Generic;

namespace SelmeVel.Structure
{
    /// <summary>
    /// ガチャAPIのリクエストで使うクラス
    /// </summary>
    public class GachaDrawRequest : ISerializable
    {
        public GachaDrawRequest(int gachaId, List<int> gachaGroupIds, int? selectIdolId)
        {
            GachaId = gachaId;
            // Stores the caller's list reference itself, so later edits to that list also change
            // this request.
            GachaGroupIds = gachaGroupIds;
            SelectIdolId = selectIdolId;
        }
        /// <summary>
        /// IDにあてたガチャ識別子
        /// </summary>
        public int GachaId { get; private set; }
        /// <summary>
        /// 引きたいグループIDのリスト
        /// </summary>
        public List<int> GachaGroupIds { get; private set; }
        /// <summary>
        /// 引きたいアイドルのIDを指定しなかった場合はnull
        /// </summary>
		public int? SelectIdolId { get; private set; }
    }
}
