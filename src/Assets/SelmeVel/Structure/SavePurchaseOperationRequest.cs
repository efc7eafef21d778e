/*
 * Request and response pair that records a status on a PurchaseOperation record, identified by its
 * id. The request is fixed at construction, and the response carries no fields.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class SavePurchaseOperationRequest : ISerializable
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="id">PurchaseOperationテーブルのレコードID</param>
        /// <param name="status">Purchaseの決定</param>
        public SavePurchaseOperationRequest(int id, PurchaseOperationStatus status)
        {
            Id = id;
            Status = status;
        }
        /// <summary>
        /// PurchaseOperaionテーブルのレコードID
        /// </summary>
        public int Id { get; private set; }
        /// <summary>
        /// Purchaseの決定
        /// </summary>
        public PurchaseOperationStatus Status { get; private set; }
    }

    /// <summary>
    /// Declares no members, so nothing is read from the reply beyond its arrival.
    /// </summary>
    public class SavePurchaseOperationResponse : IDeserializable
    {
        //SavePurchaseOperationResponse インスタンス初期化
        public SavePurchaseOperationResponse() { }
    }
}
