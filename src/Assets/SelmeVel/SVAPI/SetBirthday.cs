using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ユーザーの誕生日を設定する。
    /// </summary>
    public class SetBirthday : Rule<SetBirthdayRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/user/setBirthday"; } }
    }
}
