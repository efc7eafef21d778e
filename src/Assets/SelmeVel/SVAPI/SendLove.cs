using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ホームでのタップを送信する。
    /// </summary>
    public class SendLove : Rule<SendLoveRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/home/sendLove"; } }
    }
}
