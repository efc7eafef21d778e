/*
 * Shared error payload whose only content is an ErrorCode enum value.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary>
    /// 共通エラー
    /// </summary>
    public class CommonErrorResponse : IDeserializable
    {
        public CommonErrorResponse() { }
        public ErrorCode ErrorCode { get; set; }
    }
}
