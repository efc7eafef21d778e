namespace SelmeVel
{
    /// <summary>
    /// サーバーへ送るリクエストの印. <see cref="Serialization.Serialize"/> で JSON の辞書になる.
    /// </summary>
    public interface ISerializable
    {
    }
}
