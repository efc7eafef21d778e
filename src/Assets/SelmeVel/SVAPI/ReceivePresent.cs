using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// プレゼントを受け取る。
    /// </summary>
    public class ReceivePresent : Rule<ReceivePresentRequest, ReceivePresentResponse, ReceivePresentExceptionResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/present/receivePresent"; } }
    }
}
