using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ガチャを引く。
    /// </summary>
    public class GachaDraw : Rule<GachaDrawRequest, GachaDrawResponse, GachaDrawRecoverableExceptionResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/gacha/gachaDraw"; } }
    }
}
