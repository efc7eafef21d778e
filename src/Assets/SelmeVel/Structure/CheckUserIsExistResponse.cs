/*
 * Deserializable response with an empty constructor and no properties, so it holds nothing.
 */
namespace SelmeVel.Structure
{
    /// <summary>
    /// ユーザー存在チェックAPIのレスポンス
    /// </summary>
    public class CheckUserIsExistResponse : IDeserializable
    {
        public CheckUserIsExistResponse() { }
    }
}
