namespace SelmeVel.Structure
{
    /// <summary>
    /// アカウント紐付け解除レスポンス
    /// </summary>
    public class UnlinkGameServiceResponse : IDeserializable
    {
        //UnlinkGameServiceResponse インスタンス初期化
        public UnlinkGameServiceResponse() { }
    }
}
