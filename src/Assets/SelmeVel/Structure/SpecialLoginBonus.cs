using System.Collections.Generic;

namespace SelmeVel.Structure
{
    public class SpecialLoginBonus : IDeserializable
    {
        /// <summary>
        /// Unlike LoginBonus it holds an item list and its own StartAt and EndAt, raw longs with no
        /// ordering check. Id distinguishes entries in the home reply's list.
        /// </summary>
        public SpecialLoginBonus() { }

        /// <summary>
        /// ログインボーナスID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// ログイン日数
        /// </summary>
        public int Day { get; set; }

        /// <summary>
        /// 獲得アイテムリスト
        /// </summary>
        public List<Item> ItemList { get; set; }

        /// <summary>
        /// タイトル
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 開始時刻
        /// </summary>
        public long StartAt { get; set; }
        /// <summary>
        /// 終了時刻
        /// </summary>
        public long EndAt { get; set; }
        /// <summary>
        /// 背景画像のアセットパス
        /// </summary>
        public string BackgroundAssetPath { get; set; }

        /// <summary>
        /// スタンプにするか否か
        /// </summary>
        public bool IsStamp { get; set; }
    }
}
