// Stands in for Jackpot billing's purchase failure: where the purchase stopped, for which product, and why.
namespace Jackpot.Billing
{
    public class PurchaseError
    {
        public bool IsBillingNotSupported { get; set; }
        public bool IsFailedOnPrePurchase { get; set; }
        public bool IsDeferredOnPlatformPurchase { get; set; }
        public bool IsFailedOnPlatformPurchase { get; set; }
        public bool IsFailedOnPurchasedRequest { get; set; }
        public bool IsFailedOnPlatformFinishPurchase { get; set; }
        public bool IsFailedOnReQuery { get; set; }
        public bool IsCancelled { get; set; }
        public bool IsInvalidOperation { get; set; }
        public bool IsMaintenanceAppServer { get; set; }
        public bool IsFailedOnRefreshReceipt { get; set; }
        public bool IsCanceledByAppPausing { get; set; }
        public string ProductId { get; set; }
        public string Message { get; set; }
        public int PurchasedResponseKind { get; set; }
        public QueryError QueryError { get; set; }

        public static PurchaseError FailedOnPrePurchase(string productId, string message)
        {
            return new PurchaseError { IsFailedOnPrePurchase = true, ProductId = productId, Message = message };
        }

        public static PurchaseError FailedOnPurchasedRequest(string productId, string message)
        {
            return FailedOnPurchasedRequest(productId, message, 0);
        }

        public static PurchaseError FailedOnPurchasedRequest(string productId, string message, int purchasedResponseKind)
        {
            return new PurchaseError { IsFailedOnPurchasedRequest = true, ProductId = productId, Message = message, PurchasedResponseKind = purchasedResponseKind };
        }

        public override string ToString()
        {
            return string.Format("PurchaseError({0}: {1})", this.ProductId, this.Message);
        }
    }
}
