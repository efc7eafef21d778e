using System.Collections.Generic;

namespace SelmeVel.Structure
{
    /// <summary>
    /// DrawCount and Cost are separate ints; GachaDiscount and GachaLimit stay null when not sent.
    /// SelectIdolList entries carry IsActive, so inactive idols can still be listed.
    /// </summary>
    public class Gacha : IDeserializable
    {
        public Gacha() { }
        /// <summary>
        /// ガチャID
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 抽選数
        /// </summary>
        public int DrawCount { get; set; }
        /// <summary>
        /// ガチャ名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// アイドル指定
        /// </summary>
        public bool IsSuperRareConfirm { get; set; }
        /// <summary>
        /// Ｓレア確定時に指定可能なアイドルリスト
        /// </summary>
		public List<GachaSelectIdol> SelectIdolList { get; set; }
        /// <summary>
        /// 制限情報
        /// </summary>
        public GachaLimit GachaLimit { get; set; }
        /// <summary>
        /// 割引情報
        /// </summary>
        public GachaDiscount GachaDiscount { get; set; }
        /// <summary>
        /// 消費金額
        /// </summary>
        public int Cost { get; set; }
        /// <summary>
        /// 表示優先度
        /// </summary>
        public int DisplayPriority { get; set; }
    }
}
