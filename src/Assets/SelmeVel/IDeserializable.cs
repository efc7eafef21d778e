namespace SelmeVel
{
    /// <summary>
    /// サーバーから受け取るレスポンスの印. <see cref="Serialization.Deserialize"/> で JSON の辞書から作られる.
    /// </summary>
    public interface IDeserializable
    {
    }
}
