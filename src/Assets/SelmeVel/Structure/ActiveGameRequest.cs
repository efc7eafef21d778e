/*
 * Request payload that holds one code string, stored by the constructor in a public property that
 * callers can still overwrite.
 */
namespace SelmeVel.Structure
{
    /// <summary>
    /// 本人確認完了APIのリクエスト
    /// </summary>
    public class ActiveGameRequest : ISerializable
    {
        public ActiveGameRequest(string code)
        {
            ActiveCode = code;
        }
        /// <summary>
        /// 本人確認完了コード
        /// </summary>
        public string ActiveCode { get; set; }
    }
}
