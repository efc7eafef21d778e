// Stands in for Jackpot's store billing service (Jackpot.Billing.BillingService): there is no store here, so
// billing is not supported, nothing is left to resume, and every purchase answers unpaid.
using System;
using System.Collections.Generic;

namespace Jackpot.Billing
{
    public class BillingService
    {
        private static readonly BillingService instance = new BillingService();

        public static BillingService Instance
        {
            get { return instance; }
        }

        public bool IsInitialized { get; private set; }

        public void Initialize(
            Action<PrePurchaseProduct, Action<PrePurchaseProduct>, Action<PurchaseError>> prePurchaseRequest,
            Action<PurchasedProduct, Action<PurchasedProduct>, Action<PurchaseError>> purchasedRequest,
            Action<Product> successPurchase,
            Action<PurchaseError> failurePurchase,
            Action<PurchasedProduct, Action, Action> refreshReceipt)
        {
            this.IsInitialized = true;
        }

        public bool IsBillingSupported()
        {
            return false;
        }

        /// <summary>Finishes purchases left open by the store: there are none (false: nothing resumed).</summary>
        public void Resume(Action<bool> callback)
        {
            callback(false);
        }
    }
}
