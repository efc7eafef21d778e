/*
 * Deserializable response type with no properties, holding no data.
 */
namespace SelmeVel.Structure
{
    /// <summary>
    /// 本人確認APIのレスポンス
    /// </summary>
    public class VerifyUserIdentityResponse : IDeserializable
    {
        public VerifyUserIdentityResponse() { }
    }
}
