using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 課金前に入力する誕生日の保存処理
    /// </summary>
    public class SaveUserBirth : Rule<SaveUserBirthRequest, SaveUserBirthResponse, SaveUserBirthErrorResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/billing/saveUserBirth"; } }
    }
}
