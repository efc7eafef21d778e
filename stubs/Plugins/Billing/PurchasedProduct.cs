// Stands in for Jackpot billing's bought product: the store's signed receipt and how often it was refreshed.
namespace Jackpot.Billing
{
    public class PurchasedProduct
    {
        public string Id { get; set; }

        public string SignedData { get; set; }

        public string Signature { get; set; }

        public int RetryRefreshReceiptCount { get; set; }
    }
}
