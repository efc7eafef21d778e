namespace SelmeVel.Structure
{
    public class LoginBonus : IDeserializable
    {
        /// <summary>
        /// Day is an int count; Item stays null when the reply omits it.
        /// </summary>
        public LoginBonus() { }

        /// <summary>
        /// ログイン日数
        /// </summary>
        public int Day { get; set; }
        /// <summary>
        /// 獲得アイテム
        /// </summary>
        public Item Item { get; set; }
    }
}
