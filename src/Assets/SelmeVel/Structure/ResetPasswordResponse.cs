/*
 * Deserializable response type that declares no properties and so carries no data.
 */
namespace SelmeVel.Structure
{
    /// <summary>
    /// パスワードリセットAPIのレスポンス
    /// </summary>
    public class ResetPasswordResponse : IDeserializable
    {
        public ResetPasswordResponse() { }
    }
}
