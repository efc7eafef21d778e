/*
 * Shop test scene. After Auth.Login completes, it creates the logger, shows the sum of billing and
 * free coins, and hooks the product list button. That button fetches virtual-money products from
 * ShopDM and stores them. It then labels each purchase button with a product and binds the button
 * to Purchase, which checks CanPurchase before calling ShopDM.Buy; results and errors are only
 * logged.
 */
using System.Collections.Generic;
using Penguin.DM;
using Penguin.DM.Dbapi;
using UnityEngine;
using UnityEngine.UI;
using Jackpot;

namespace Penguin.Sandbox.Shop
{
    public class EntryPoint : MonoBehaviour
    {
        /// <summary>
        /// Created in the login callback; the methods that use it are reachable only after that.
        /// </summary>
        private Jackpot.ILogger logger;
        /// <summary>
        /// Set by the GetProductList success callback; PurchaseButtonListener reads it by position.
        /// </summary>
        private List<ShopDM.ShopProduct> productList;

        [SerializeField]
        private Text snsCoin;

        [SerializeField]
        private Button productListButton;

        [SerializeField]
        private Button[] purchaseButton;

        // Use this for initialization
        private void Start()
        {
            Auth.Login(() =>
            {
                this.logger = Jackpot.Logger.Get<EntryPoint>();
                this.snsCoin.text = "所持仮想通貨: " + (ShopDM.BillingSnsCoin + ShopDM.FreeSnsCoin);
                // Registered only after login, so the list button does nothing before then.
                this.ShopListButtonListener();
            });
        }

        private void ShopListButtonListener()
        {
            this.productListButton.onClick.AddListener(() =>
            {
                this.GetProductList(this.PurchaseButtonListener);
            });
        }

        private void PurchaseButtonListener()
        {
            for (var i = 0; i < this.purchaseButton.Length; i++)
            {
                // Declared inside the loop so that each listener captures its own product.
                // Indexing needs at least as many products as buttons; otherwise it throws
                // ArgumentOutOfRangeException.
                var product = this.productList[i];
                this.purchaseButton[i].GetComponentInChildren<Text>().text = product.Name;
                this.purchaseButton[i].onClick.AddListener(() =>
                {
                    this.Purchase(product);
                });
            }
        }

        private void GetProductList(System.Action callback)
        {
            ShopDM.GetProductList(
                    ProductCategory.VirtualMoney,
                    (products) =>
                        {
                            this.logger.Debug("取得したよ");
                            this.productList = products;
                            foreach (var i in products)
                            {
                                this.logger.Debug(string.Format("{0} {1}", i.Name, i.Price));
                            }

                            // Runs after productList is stored, which PurchaseButtonListener
                            // depends on.
                            callback.Invoke();
                        },
                    (error) =>
                        {
                            this.logger.Debug("エラーです");
                        }, Penguin.View.Common.Dialog.SystemMessageDialog.NeedUpdateAssetError);
        }

        private void Purchase(ShopDM.ShopProduct product)
        {
            // A refused purchase is logged, and Buy is not called.
            if (!ShopDM.CanPurchase())
            {
                this.logger.Debug("購入できません");
                return;
            }

            ShopDM.Buy(
                    product,
                    (buyMessage) =>
                        {
                            this.logger.Debug(buyMessage.Message);
                        },
                    (error) =>
                        {
                            this.logger.Debug("エラーです");
                        });
        }
    }
}
