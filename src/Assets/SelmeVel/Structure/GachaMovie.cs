namespace SelmeVel.Structure
{
    /// <summary>
    /// SoundCue and MovieAssetPath are plain strings and stay null when unset.
    /// </summary>
    public class GachaMovie : IDeserializable
    {
        public GachaMovie() { }
        /// <summary>
        /// 動画アセットパス
        /// </summary>
        public string MovieAssetPath { get; set; }
        /// <summary>
        /// ループ有無
        /// </summary>
        public bool IsLoop { get; set; }
        /// <summary>
        /// 効果音
        /// </summary>
		public string SoundCue { get; set; }
    }
}
