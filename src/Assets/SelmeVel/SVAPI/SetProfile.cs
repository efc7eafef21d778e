using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 名前とメッセージを設定する。
    /// </summary>
    public class SetProfile : Rule<SetProfileRequest, UserModelResponse, UserRecoverableExceptionResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/user/setProfile"; } }
    }
}
