namespace SelmeVel.Structure
{
    /// <summary>
    /// Twitter連携解除レスポンス
    /// </summary>
    public class UnlinkTwitterResponse : IDeserializable
    {
        //UnlinkTwitterResponse インスタンス初期化
        public UnlinkTwitterResponse() { }
    }
}
