/*
 * Request payload bundling a LiveStatus, a numeric transaction ID and a nested LiveResult score
 * record; the constructor sets all three, and the private setters keep them fixed afterwards.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary>
    /// ライブ終了通知APIのリクエスト
    /// </summary>
    public class FinishLiveRequest : ISerializable {
        public FinishLiveRequest(
            LiveStatus liveStatus,
            int transactionId,
            LiveResult liveResult)
        {
            LiveStatus = liveStatus;
            TransactionId = transactionId;
            LiveResult = liveResult;
        }
        public LiveStatus LiveStatus { get; private set; }
        public int TransactionId { get; private set; }
        public LiveResult LiveResult { get; private set; }
    }
}
