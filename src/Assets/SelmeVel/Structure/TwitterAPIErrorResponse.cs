namespace SelmeVel.Structure
{
    /// <summary>
    /// Twitter連携エラーレスポンス
    /// </summary>
    public class TwitterAPIErrorResponse : IDeserializable
    {
        //TwitterAPIErrorResponse インスタンス初期化
        public TwitterAPIErrorResponse() { }
    }
}
