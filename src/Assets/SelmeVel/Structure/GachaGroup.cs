using System.Collections.Generic;

namespace SelmeVel.Structure
{
    /// <summary>
    /// EndLimit is nullable while StartAt and EndAt are not, so a group may lack a separate
    /// sale-check time. The gacha, rarity and card lists stay null when not sent.
    /// </summary>
    public class GachaGroup : IDeserializable
    {
        public GachaGroup() { }
        /// <summary>
        /// ガチャグループID
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 開始日時
        /// </summary>
        public long StartAt { get; set; }
        /// <summary>
        /// 終了日時
        /// </summary>
        public long EndAt { get; set; }
        /// <summary>
        /// 販売判定日時
        /// </summary>
        public long? EndLimit { get; set; }
        /// <summary>
        /// 表示優先度
        /// </summary>
        public int DisplayPriority { get; set; }
        /// <summary>
        /// 支払い情報
        /// </summary>
        public GachaPay GachaPay { get; set; }
        /// <summary>
        /// ガチャVisual情報
        /// </summary>
        public GachaVisual GachaVisual { get; set; }
        /// <summary>
        /// ガチャリスト
        /// </summary>
        public List<Gacha> GachaList { get; set; }
        /// <summary>
        /// レアリティ設定リスト
        /// </summary>
        public List<GachaRarity> GachaRarityList { get; set; }
        /// <summary>
        /// ガチャカードリスト
        /// </summary>
        public List<GachaCard> GachaCardList { get; set; }
        /// <summary>
        /// 新作ガチャ
        /// </summary>
        public bool IsNewArrival { get; set; }
    }
}
