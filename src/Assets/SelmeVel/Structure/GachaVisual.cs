using System.Collections.Generic;
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary>
    /// All asset paths are plain strings and stay null when not sent. StoryAlignment is nullable,
    /// so having no alignment is distinct from the enum's zero value.
    /// </summary>
    public class GachaVisual : IDeserializable
    {
        public GachaVisual() { }
        /// <summary>
        /// グループ名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// タブON/OFF
        /// </summary>
        public string TabOnImageAssetPath { get; set; }
        /// <summary>
        /// Pairs with TabOnImageAssetPath above, which carries the shared summary.
        /// </summary>
        public string TabOffImageAssetPath { get; set; }
        /// <summary>
        /// メイン画像
        /// </summary>
        public string MainImageAssetPath { get; set; }
        /// <summary>
        /// ガチャ動画リスト
        /// </summary>
        public List<GachaMovie> GachaMovieList { get; set; }
        /// <summary>
        /// 期間表示
        /// </summary>
        public bool IsShowTimeLimit { get; set; }
        /// <summary>
        /// ストーリーバナー
        /// </summary>
        public string StoryBannerAssetPath { get; set; }
        /// <summary>
        /// ストーリー名説明文
        /// </summary>
        public string StoryDescription { get; set; }
        /// <summary>
        /// 背景画像
        /// </summary>
        public string StoryBackgroundAssetPath { get; set; }
        /// <summary>
        /// 内容
        /// </summary>
		public TextHorizontalAlignment? StoryAlignment { get; set; }
    }
}
