namespace SelmeVel.Structure
{
    public class MemorialLoginBonus : IDeserializable
    {
        /// <summary>
        /// Same as LoginBonus plus a Title; Item stays null when not sent.
        /// </summary>
        public MemorialLoginBonus() { }

        /// <summary>
        /// ログイン日数
        /// </summary>
        public int Day { get; set; }
        /// <summary>
        /// 獲得アイテム
        /// </summary>
        public Item Item { get; set; }
        /// <summary>
        /// タイトル
        /// </summary>
        public string Title { get; set; }
    }
}
