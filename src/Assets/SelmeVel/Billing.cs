/*
 * Wraps the platform billing service for the shop: it loads store prices, starts purchases, and
 * replays pending transactions through a resume pass. Initialize registers one shared set of
 * handlers with the service. Purchase and Resume then each reset the shared static state before
 * starting, so those handlers can tell a user-started purchase from a resumed one. The app server
 * is asked for a payload before the store purchase, and it verifies the signed receipt afterwards.
 * Only after that does the service finish the transaction. BillingSubject holds the dialogs that
 * these handlers open.
 */
using UnityEngine;
using System.Collections.Generic;
using SelmeVel.Structure;
using SelmeVel.SVAPI;
using Penguin;
using Penguin.DM;
using Jackpot;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;
using static Penguin.DM.ShopDM;
using Penguin.View.Common.Dialog;
using CommonDialog = Penguin.View.Common.Dialog.CommonDialog;

using Product = Jackpot.Billing.Product;
using PrePurchaseProduct = Jackpot.Billing.PrePurchaseProduct;
using PurchasedProduct = Jackpot.Billing.PurchasedProduct;
using PurchasedResponse = Jackpot.Billing.PurchasedResponse;
using PurchaseError = Jackpot.Billing.PurchaseError;
using QueryContext = Jackpot.Billing.QueryContext;
using QueryError = Jackpot.Billing.QueryError;

namespace SelmeVel
{
    public static class Billing
    {
        /// <summary>
        /// True only during a Resume pass. SuccessPurchase and FailurePurchase use it to decide
        /// whether to show resume dialogs and fire onResumeFinish, and both clear it afterwards.
        /// </summary>
        static bool resumeFlag = false;

        /// <summary>
        /// Cache of store products keyed by platform id. GetProductList replaces the whole cache,
        /// and Purchase and PurchasedRequest read from it.
        /// </summary>
        static Dictionary<string, Product> productDict = new Dictionary<string, Product>();

        /// <summary>
        /// Result code from the last failed server receipt check. PurchasedRequest sets it, and
        /// FailurePurchase reads it to enrich the error and to detect the user-different case.
        /// </summary>
        static PurchasedResponseKind? purchasedResponseKind;

        /// <summary>
        /// Caller callback held back while resumed transactions are still being processed. It is
        /// invoked and cleared by whichever of SuccessPurchase or FailurePurchase runs first with
        /// resumeFlag set.
        /// </summary>
        static System.Action onResumeFinish;

        public static void Initialize()
        {
            // The guard keeps the handlers from being registered twice when Initialize is called
            // again.
            if (!Jackpot.Billing.BillingService.Instance.IsInitialized)
            {
                Jackpot.Billing.BillingService.Instance.Initialize(PrePurchaseRequest, PurchasedRequest, SuccessPurchase, FailurePurchase, RefreshReceipt);
                onResumeFinish = null;
            }
        }

        public static bool IsBillingSupported()
        {
            return Jackpot.Billing.BillingService.Instance.IsBillingSupported();
        }

        public static void Resume(System.Action callback = null)
        {
            // When billing is unsupported, the callback runs at once and no resume state is
            // touched.
            if (!IsBillingSupported())
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            resumeFlag = true;
            purchasedResponseKind = null;
            onResumeFinish = null;
            Jackpot.Billing.BillingService.Instance.Resume((bool isResume) =>
             {
                 if (callback != null)
                 {
                     // If isResume is true, pending transactions exist, so the callback waits for
                     // their outcome. Otherwise nothing is pending and the callback runs now.
                     if (isResume)
                     {
                         onResumeFinish = callback;
                     }
                     else
                     {
                         callback();
                     }
                 }
             });
        }

        public static void GetProductList(List<string> identiferList, System.Action<Dictionary<string, string>> onSuccess, System.Action<BillingQueryError> onFailure)
        {
            var context = new QueryContext();
            // The query asks for exactly the given ids. Its failure callback is not used here.
            context.OnQueryRequest((System.Action<List<string>> startQuery, System.Action<QueryError> failureQueryRequest) =>
            {
                startQuery(identiferList);
            }).OnSuccess((List<Product> products) =>
            {
                // The new products go into a fresh dictionary, which replaces the cache only after
                // all of them are added. A failed query leaves the old cache intact, and a
                // duplicate id in products would throw from Add.
                var productDict = new Dictionary<string, Product>();
                var result = new Dictionary<string, string>();
                foreach (var p in products)
                {
                    productDict.Add(p.Id, p);
                    result.Add(p.Id, p.FormattedPrice);
                }
                Billing.productDict = productDict;
                onSuccess(result);
            }).OnFailure((QueryError error) =>
            {
                PeLogger.Error(string.Format("Failure GetProductList:{0}, error:{1}", string.Join(",", identiferList.ToArray()), error.ToString()));
                onFailure(ConvertQueryError(error));
            }).Execute();
            return;
        }

        public static void Purchase(Penguin.DM.ShopDM.ShopProduct billingProduct, System.Action onSuccess, System.Action<Penguin.DM.ShopDM.PurchaseError> onFailure)
        {
            // A purchase still in flight makes a second call fail at once with a
            // duplicate-purchase error, and the flag stays as it is.
            if (State.Inst.IsBillingRequested)
            {
                var purchaseError = Jackpot.Billing.PurchaseError.FailedOnPurchasedRequest(billingProduct.PlatformProductId, "Failed purchase. purchase duplicate items.");
                onFailure(ConvertPurchaseError(purchaseError));
                return;
            }
            State.Inst.IsBillingRequested = true;
            PeLocalStorage.IsBillingPurchaseUserDifferentKey = null;
            State.Inst.IsExecuteBillingResume = false;
            // Clearing the resume state means the shared handlers treat this flow as a normal
            // purchase, with no resume dialogs and no resume callback.
            resumeFlag = false;
            purchasedResponseKind = null;
            onResumeFinish = null;
            // The product must already be cached by GetProductList, otherwise the indexer throws
            // KeyNotFoundException.
            var context = new Jackpot.Billing.PurchaseContext(productDict[billingProduct.PlatformProductId]);
            context.OnPurchasedRequest(PurchasedRequest).OnSuccessPurchase((Product successProduct) =>
            {
                // The caller's callback runs before the shared handler, which clears
                // IsBillingRequested. The same order holds on the failure path.
                onSuccess();
                SuccessPurchase(successProduct);
            }).OnRefreshReceipt(RefreshReceipt).OnFailurePurchase((PurchaseError error) =>
            {
                onFailure(ConvertPurchaseError(error));
                FailurePurchase(error);
            }).Execute();
        }

        static void PrePurchaseRequest(PrePurchaseProduct product, System.Action<PrePurchaseProduct> startPurchase, System.Action<PurchaseError> failurePrePurchase)
        {
            // Asks the app server for a payload for this product id. On success the payload is
            // attached and the platform purchase starts, and on error it fails as a pre-purchase
            // error.
            new PrePurchase().Send(new PrePurchaseRequest(product.Id), (PrePurchaseResponse response) =>
            {
                product.Payload = response.Payload;
                startPurchase(product);
            }, (PrePurchaseExceptionResponse error) =>
            {
                var purchaseError = Jackpot.Billing.PurchaseError.FailedOnPrePurchase(product.Id, error.Message);
                failurePrePurchase(purchaseError);
            });
        }

        static void PurchasedRequest(PurchasedProduct purchasedProduct, System.Action<PurchasedProduct> finishPurchase, System.Action<PurchaseError> failurePurchasedRequest)
        {
            // Receipts are sent to the server only for a logged-in user. Otherwise this step fails
            // without a server call.
            if (!Auth.IsLoggedIn)
            {
                var purchaseError = Jackpot.Billing.PurchaseError.FailedOnPurchasedRequest(purchasedProduct.Id, "Failed purchase product. not logged in still.");
                failurePurchasedRequest(purchaseError);
                return;
            }
            string price = string.Empty;
            string formattedPrice = string.Empty;
            Product product = null;

            // Products missing from the cache, such as ones from a resume before prices were
            // loaded, are sent with empty price strings.
            if (productDict.TryGetValue(purchasedProduct.Id, out product))
            {
                price = product.Price;
                formattedPrice = product.FormattedPrice;
            }

            new GooglePurchase().Send(new GooglePurchaseRequest(purchasedProduct.SignedData, purchasedProduct.Signature, price, formattedPrice), (GooglePurchaseResponse res) =>
             {
                 // The user model is updated from the server reply before the transaction is
                 // finished on the platform.
                 UserModelDiffDM.UpdateUserModel(res.UserModel);
                 finishPurchase(purchasedProduct);
             }, (GooglePurchaseExceptionResponse errorResponse) =>
             {
                 var purchaseError = Jackpot.Billing.PurchaseError.FailedOnPurchasedRequest(purchasedProduct.Id, "Google purchased Server Request Error.");
                 // The server's result code is stored in the shared field so the failure handler
                 // can report it.
                 purchasedResponseKind = (PurchasedResponseKind)errorResponse.ResultCode;
                 failurePurchasedRequest(purchaseError);
             });
        }

        static void SuccessPurchase(Product product)
        {
            State.Inst.IsBillingRequested = false;
            if (resumeFlag)
            {
                BillingSubject.ResumeSuccessPurchase();
                if (onResumeFinish != null)
                {
                    onResumeFinish();
                    onResumeFinish = null;
                }
                resumeFlag = false;
            }
        }

        static void FailurePurchase(PurchaseError error)
        {
            // State.Inst is null-checked here, unlike in the other handlers.
            if (State.Inst != null)
            {
                State.Inst.IsBillingRequested = false;
            }
            var shopError = ConvertPurchaseError(error);
            // The stored kind replaces the error's own kind only when it is set and not Unknown.
            if (purchasedResponseKind.HasValue && purchasedResponseKind != PurchasedResponseKind.Unknown)
            {
                shopError.PurchasedResponseKind = purchasedResponseKind.Value;
            }
            PeLogger.Error(string.Format("FailurePurchase. error:{0}, PurchasedResponseKind:{1}, resumeFlag:{2}", shopError.ToString(), shopError.PurchasedResponseKind, resumeFlag));
            if (resumeFlag)
            {
                if (purchasedResponseKind.HasValue && purchasedResponseKind == PurchasedResponseKind.UserDifferent)
                {
                    // The user-different dialog shows at most once until Purchase resets the local
                    // storage key to null.
                    if (!PeLocalStorage.IsBillingPurchaseUserDifferentKey.HasValue)
                    {
                        PeLocalStorage.IsBillingPurchaseUserDifferentKey = 1;
                        BillingSubject.ResumeFailurePurchase();
                    }
                }
                if (onResumeFinish != null)
                {
                    onResumeFinish();
                    onResumeFinish = null;
                }
                resumeFlag = false;
            }
        }

        static void RefreshReceipt(PurchasedProduct purchasedProduct, System.Action refreshReceipt, System.Action cancelRefreshReceipt)
        {
            // Once the retry count reaches the configured maximum, the refresh is cancelled
            // without asking. Below it, the user chooses in a dialog.
            if (purchasedProduct.RetryRefreshReceiptCount >= Jackpot.Billing.Config.MaxRetryRefreshReceiptCount)
            {
                cancelRefreshReceipt();
            }
            else
            {
                BillingSubject.ConfirmRefreshReceipt(refreshReceipt, cancelRefreshReceipt);
            }
        }

        /// <summary>
        /// Turns a raw result dictionary into a PurchasedResponse. A processed failure becomes a
        /// purchased-request error carrying the server message and result code, and any other
        /// result finishes the purchase.
        /// </summary>
        static void PurchasedRequestHandler(PurchasedProduct purchasedProduct, Dictionary<string, object> resultDict, System.Action<PurchaseError> failurePurchasedRequest, System.Action<PurchasedProduct> finishPurchase)
        {
            PurchaseError purchaseError = null;
            PurchasedResponse response = new PurchasedResponse(resultDict);
            if (response.IsProcessedFailure())
            {
                purchaseError = PurchaseError.FailedOnPurchasedRequest(purchasedProduct.Id, response.Message, response.ResultCode);
            }
            if (purchaseError != null)
            {
                failurePurchasedRequest(purchaseError);
            }
            else
            {
                finishPurchase(purchasedProduct);
            }
        }

        static BillingQueryError ConvertQueryError(QueryError error)
        {
            return new BillingQueryError(error.IsFailedOnQueryRequest, error.IsMaintenanceAppServer, error.IsStillPurchasing, error.IsFailedOnPlatformRequest, error.IsInvalidOperation, error.Message, error.FailureProductIdList);
        }

        static Penguin.DM.ShopDM.PurchaseError ConvertPurchaseError(PurchaseError error)
        {
            // Copies every flag across, casts the response kind to the shop enum, and converts the
            // nested query error only when one is present.
            return new Penguin.DM.ShopDM.PurchaseError(error.IsBillingNotSupported, error.IsFailedOnPrePurchase, error.IsDeferredOnPlatformPurchase, error.IsFailedOnPlatformPurchase, error.IsFailedOnPurchasedRequest, error.IsFailedOnPlatformFinishPurchase, error.IsFailedOnReQuery, error.IsCancelled, error.IsInvalidOperation, error.IsMaintenanceAppServer, error.IsFailedOnRefreshReceipt, error.IsCanceledByAppPausing, error.ProductId, error.Message, (PurchasedResponseKind)error.PurchasedResponseKind, error.QueryError == null ? null : ConvertQueryError(error.QueryError));
        }
    }

    static class BillingSubject
    {
        public static void ConfirmRefreshReceipt(System.Action updateCallback, System.Action cancellCallback)
        {
            MessageDialog.Open(ShopDM.GetReceiptReloadTitle(), ShopDM.GetReceiptReloadMessage(), CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton, delegate (CommonDialog.ButtonType t, IMemory p)
            {
                // Only Yes refreshes the receipt. Any other button cancels.
                if (t == CommonDialog.ButtonType.Yes)
                {
                    updateCallback();
                }
                else
                {
                    cancellCallback();
                }
            });
        }

        public static void ResumeSuccessPurchase()
        {
            MessageDialog.Open(ShopDM.GetResumeSuccessTitle(), ShopDM.GetResumeSuccessMessage());
        }

        public static void ResumeFailurePurchase()
        {
            MessageDialog.Open(ShopDM.GetResumeFailureTitle(), ShopDM.GetResumeFailureMessage());
        }

    }
}
