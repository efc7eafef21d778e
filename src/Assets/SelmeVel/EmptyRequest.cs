namespace SelmeVel
{
    /// <summary>
    /// リクエストボディを持たないAPIのリクエスト. 送信時は空の辞書 {} になる.
    /// </summary>
    public class EmptyRequest : ISerializable
    {
    }
}
