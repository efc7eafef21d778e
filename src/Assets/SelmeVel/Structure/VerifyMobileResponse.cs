/*
 * Deserializable response type declaring no properties, so it carries no data.
 */
namespace SelmeVel.Structure
{
    /// <summary>
    /// 携帯番号認証APIのレスポンス
    /// </summary>
    public class VerifyMobileResponse : IDeserializable
    {
        public VerifyMobileResponse() { }
    }
}
