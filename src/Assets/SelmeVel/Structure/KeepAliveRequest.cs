/*
 * Keep-alive request that carries no properties; its constructor does nothing.
 */
namespace SelmeVel.Structure
{
    /// <summary>
    ///  キープアライブAPIのリクエスト
    /// </summary>
    public class KeepAliveRequest : ISerializable
    {
        public KeepAliveRequest()
        {
        }
    }
}
