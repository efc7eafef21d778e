namespace SelmeVel.Structure
{
    /// <summary>
    /// Rate is text, so it must be parsed before any numeric comparison.
    /// </summary>
    public class GachaCard : IDeserializable
    {
        public GachaCard() { }
        /// <summary>
        /// カードID
        /// </summary>
        public int CardId { get; set; }
        /// <summary>
        /// レート
        /// </summary>
        public string Rate { get; set; }
        /// <summary>
        /// 表示優先度
        /// </summary>
        public int DisplayPriority { get; set; }
    }
}
