namespace SelmeVel.Structure
{
    /// <summary>
    /// RennotoId連携エラーレスポンス
    /// </summary>
    public class RennotoIdAPIErrorResponse : IDeserializable
    {
        //RennotoIdAPIErrorResponse インスタンス初期化
        public RennotoIdAPIErrorResponse() { }

        /// <summary>
        /// リンクしているユーザーが存在しないか
        /// </summary>
        public bool IsNotExistLinkUser { get; set; }

        /// <summary>
        /// ログインが必要かどうか
        /// </summary>
        public bool IsNeedLogin { get; set; }
    }
}
