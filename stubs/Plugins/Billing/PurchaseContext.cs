// Stands in for Jackpot's store purchase (Jackpot.Billing.PurchaseContext): there is no store, so a purchase
// fails as billing not supported (unpaid) and nothing is charged or granted.
using System;

namespace Jackpot.Billing
{
    public class PurchaseContext
    {
        private readonly Product product;
        private Action<PurchaseError> onFailure;

        public PurchaseContext(Product product)
        {
            this.product = product;
        }

        public PurchaseContext OnPurchasedRequest(Action<PurchasedProduct, Action<PurchasedProduct>, Action<PurchaseError>> purchasedRequest)
        {
            return this;
        }

        public PurchaseContext OnSuccessPurchase(Action<Product> onSuccess)
        {
            return this;
        }

        public PurchaseContext OnRefreshReceipt(Action<PurchasedProduct, Action, Action> refreshReceipt)
        {
            return this;
        }

        public PurchaseContext OnFailurePurchase(Action<PurchaseError> onFailure)
        {
            this.onFailure = onFailure;
            return this;
        }

        public void Execute()
        {
            this.onFailure(new PurchaseError { IsBillingNotSupported = true, ProductId = this.product.Id, Message = "billing is not supported" });
        }
    }
}
