using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 利用規約の既読を送信する。
    /// </summary>
    public class ReadTermsOfUse : Rule<ReadTermsOfUseRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/user/readTermsOfUse"; } }
    }
}
