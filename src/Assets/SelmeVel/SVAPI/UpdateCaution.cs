using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 警告の確認を送信する。
    /// </summary>
    public class UpdateCaution : RuleNoAuth<UpdateCautionRequest, EmptyResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/user/updateCaution"; } }
    }
}
