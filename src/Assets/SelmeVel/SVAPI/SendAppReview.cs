using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// アプリレビューの有無を送信する。
    /// </summary>
    public class SendAppReview : Rule<SendAppReviewRequest, SendAppReviewResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/user/sendAppReview"; } }
    }
}
