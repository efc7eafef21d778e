/*
 * Deserializable response type that declares no properties, so it carries no data.
 */
namespace SelmeVel.Structure
{
    /// <summary>
    /// 本人確認完了APIのレスポンス
    /// </summary>
    public class ActiveGameResponse : IDeserializable
    {
        public ActiveGameResponse() { }
    }
}
