using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ホーム画面の背景画像設定を行う
    /// </summary>
    public class SetSelectedBackgroundImage : Rule<SelectedBackgroundImageRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/idol/setSelectedBackgroundImage"; } }
    }
}
