namespace SelmeVel.Structure
{

    /// <summary>
    ///  キープアライブAPIのレスポンス
    /// </summary>
    public class KeepAliveResponse : IDeserializable
    {
        /// <summary>
        /// TotalTimeOnline defaults to 0 if the reply does not set it.
        /// </summary>
        public KeepAliveResponse()
        {
        }
        /// <summary>
        /// 総プレイ時間
        /// </summary>
        public int TotalTimeOnline { get; set; }
    }
}
