/*
 * Drives one product cell in the shop's scroll list. RebindAdaptor and OnUpdateCell bind a
 * ShopProduct from a CellAdaptor and refresh the name, price, sale balloon, thumbnail layout and
 * purchasable state. A one-off scheduler re-reads the sale detail. A button click runs
 * ShopDM.CheckItemDialog, which routes through confirmation, bonus or failure dialogs. Platform
 * builds with Avalon support then order and pay through the third-party platform. Other builds
 * open a pre-pay dialog, and the Buy path calls ShopDM.Buy and shows the result dialog. After a
 * purchase, the cell re-enables its adaptor events and fires the refresh event.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Jackpot;
using Jigbox.Components;
using Jigbox.Delegatable;
using static Penguin.DM.ShopDM;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common.Scroll;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Penguin.Extends;
using Avalon;

namespace Penguin.View.Shop {
	public class ShopItem : ViewBase, ICell {
		/// <summary>
		/// Keys that callers place in adaptor.Param. CallbackKey holds an Action&lt;bool&gt; for
		/// the purchase outcome, ResultCloseCallbackKey an Action run after the result dialog
		/// closes, and ProductCategoryKey the category used by the age input dialog.
		/// </summary>
		public static readonly string CallbackKey = "CallbackKey";
		public static readonly string ResultCloseCallbackKey = "ResultCloseCallbackKey";
		public static readonly string ProductCategoryKey = "ProductCategoryKey";

		EntryPoint entryPoint;

		[SerializeField]
		private RectTransform thumbnailRect;
		[SerializeField]
		private TextView itemName;
		[SerializeField]
		private TextView price;
		[SerializeField]
		private SimpleButton selectButton;
		[SerializeField]
		private ShopItemThumbnail itemThumbnail;
		[SerializeField]
		private AsyncImage itemNoticeBanner;
		[SerializeField]
		private GameObject balloonPrefab;
		[SerializeField]
		private Transform balloonAnchor;
		[SerializeField]
		private TextSwapper textSwapper;
		[SerializeField]
		private GameObject soldOut;
		[SerializeField]
		private GameObject purchasableFilter;
		/// <summary>
		/// The product currently bound to the cell. It is replaced on each OnUpdateCell, and the
		/// click and purchase handlers read it.
		/// </summary>
		private ShopProduct shopItem;

		private CellAdaptor<ShopProduct> adaptor;

		/// <summary>
		/// Handle for the pending sale-text schedule. OnUpdateCell and OnFinish finish it so a
		/// recycled cell leaves no old schedule running.
		/// </summary>
		private IScheduler scheduler;

		/// <summary>
		/// Set while a platform order request is pending, so repeated taps don't place duplicate
		/// orders.
		/// </summary>
		private bool isInOrder;



		public ShopItem() {
		}
        
		/// <summary>
		/// Events on the previous adaptor are turned off before switching, so a recycled cell
		/// doesn't keep reacting to an item it no longer shows.
		/// </summary>
		public void RebindAdaptor(IAdaptor adaptor) {

			if (this.adaptor != null) {
				this.adaptor.SetCellEventEnabled(false);
			}

			this.adaptor = adaptor as CellAdaptor<ShopProduct>;
			this.adaptor.SetCellEventEnabled(true);
		}
        
		public void OnUpdateCell() {

			shopItem = adaptor.ValueObject;
            
			if (itemName != null) {
				itemName.Text = shopItem.ShopDisplayName;
			}
            
			if (balloonAnchor != null) {
				balloonAnchor.gameObject.SetActive(shopItem.IsSale);
			}

			// Finishes any schedule left from the previous binding before a new one starts.
			if (scheduler != null) {
				scheduler.Finish();
			}

			string[] sale = shopItem.GetSaleDetail();
			if (textSwapper != null) {
				textSwapper.SetText(sale, true);
			}

			// The closure reads the shopItem field, not the local sale array, so it uses whatever
			// product the cell holds when it runs.
			scheduler = Scheduler.Schedule(1, () => {
				string[] s = shopItem.GetSaleDetail();
				if (textSwapper != null) {
					textSwapper.SetText(s, false);
				}
			});

			price.Text = shopItem.Price;

			if (thumbnailRect != null) {
				// Background-image thumbnails and other thumbnails get two fixed layouts. The
				// second layout is also scaled down to 0.88.
				if (this.shopItem.IsBackgroundImageThumbnail) {
					thumbnailRect.anchoredPosition = new Vector2(0, 34);
					thumbnailRect.sizeDelta = new Vector2(182, 102);
					thumbnailRect.localScale = Vector3.one;
				} else {
					thumbnailRect.anchoredPosition = new Vector2(0, 38);
					thumbnailRect.sizeDelta = new Vector2(112, 112);
					thumbnailRect.localScale = Vector3.one * 0.88f;
				}
			}

			soldOut.SetActive(shopItem.SoldOut);

			if (itemThumbnail != null) {
				itemThumbnail.LoadImage(shopItem.ThumbnailAssetPath);
			}

			if (itemNoticeBanner != null) {
				itemNoticeBanner.LoadImage(shopItem.ThumbnailAssetPath);
			}

			// Non-purchasable products get a disabled button, a visible filter and a greyed
			// thumbnail, all driven by the same IsPurchasable flag.
			selectButton.Clickable = shopItem.IsPurchasable;

			if (purchasableFilter != null) {
				purchasableFilter.SetActive(!shopItem.IsPurchasable);
			}

			if (shopItem.IsPurchasable) {
				if (itemThumbnail != null) {
					itemThumbnail.SetEnableColor();
				}
			} else {
				if (itemThumbnail != null) {
					itemThumbnail.SetDisableColor();
				}
			}
		}

		protected override void OnAwake() {
			selectButton.AddEvent(InputEventType.OnClick, OnButtonClick);
            
			// The balloon is created under balloonAnchor, and its TextSwapper replaces the
			// serialized one. OnUpdateCell later toggles the anchor's visibility with IsSale.
			if (balloonPrefab) {
				GameObject balloon = Instantiate(balloonPrefab, balloonAnchor, false);
				textSwapper = balloon.GetComponent<TextSwapper>();
			}
		}

		protected override void OnFinish() {
			if (scheduler != null) {
				scheduler.Finish();
				scheduler = null;
			}
		}
        
		private void OnButtonClick() {
			CheckPurchase(shopItem);
		}

		private void CheckPurchase(ShopProduct shopItem) {
			// buyAct is the purchase step. CheckPurchase's bonus path passes it on, so confirming
			// a bonus dialog leads here instead of to Buy.
			Action buyAct = () => {
                if (AvalonSupport.IsSupport) {
                    if (isInOrder) {
                        return;
                    }
                    // Cleared in both the order success and error callbacks. The payment result
                    // itself is not awaited before another order can start.
                    isInOrder = true;
                    PayDM.GetOrder((shopItem.Id).ToString(), PayWay.Wechatpay, (orderId, extension) => {
                        isInOrder = false;
                        // The success path and the "failed" result fall through to Loading.Reset.
                        // The "cancel" and "unknown" results return before it.
                        AvalonSupport.Instance.PayPlatform(orderId, extension, (isSuc, result) => {
                            if (isSuc) {
                                // 以下にサーバ判定成功時の処理
                                MessageDialog.Open(LocaleDM.GetText("shop", "m_shop_buy"), (t, m) => {
                                    adaptor.SetCellEventEnabled(true);
                                    adaptor.InvokeRefreshEvent();
                                });

                                // The gold balance is refreshed several times on the timings in
                                // TimeDurion. A copy of that list is passed, so the shared list
                                // isn't handed over.
                                ThirdPlatformSupport.Instance.RunMethodMuplie(() => {
                                    HomeDM.RefreshGold();
                                }, new List<int>(ThirdPlatformSupport.TimeDurion));
                            } else {
                                if (result == "cancel") {
                                    MessageDialog.Open(LocaleDM.GetText("shop", "ui_View_Shop_ShopItem_3"));
                                    return;
                                } else if (result == "unknown") {
                                    // unknown
                                    ThirdPlatformSupport.Instance.RunMethodMuplie(() => {
                                        HomeDM.RefreshGold();
                                    }, new List<int>(ThirdPlatformSupport.TimeDurion));
                                    return;
                                } else {
                                    // result == "failed"
                                    MessageDialog.Open(LocaleDM.GetText("shop", "ui_View_Shop_ShopItem_2"));
                                }
                            }
                            Loading.Reset();
                        });
                    }, (err_text) => {
                        MessageDialog.Open("下单失败");
                        isInOrder = false;
                    });
                } else {
					// Builds without platform support hand the product and a refresh action to the
					// pre-pay dialog under the "item" and "refresh" keys.
					Memory memory = new Memory();
					memory.Set<ShopProduct>("item", shopItem);
					memory.Set<Action>("refresh", () => {
						adaptor.SetCellEventEnabled(true);
						adaptor.InvokeRefreshEvent();
					});
					CommonDialog.Open(AssetPath.ShopPrePay, memory);
				}
			};

			// CheckItemDialog picks one of four outcomes: a single-product confirmation, a
			// multi-product confirmation, the bonus check, or a failure dialog. The bonus check
			// then either buys straight away or shows previews whose Yes runs buyAct.
			ShopDM.CheckItemDialog(shopItem,
				OpenShopPurchaseDialog,
				OpenShopPurchaseMultiDialog,
				()=> { ShopDM.CheckBonus(shopItem, buyAct, (message1, message2)=> {
						PresentBoxAlertDialogItem.Open(message1, () => {
							ShopPurchaseMultiDialogItem.Open(message2, buyAct);
						});
					},
					productPreview => {
						ShopPurchaseMultiDialogItem.Open(productPreview, buyAct);
					});
				},
				message => {
					ShopPurchaseFailureDialogItem.Open(message);
				}
			);
		}

		/// <summary>
		/// Age-check flow. Depending on the ShopDM result, it asks for an age, goes on to
		/// CheckBonus, shows a child message that continues to CheckBonus, or shows a child message
		/// that stops.
		/// </summary>
		private void CheckAgeDialog() {
			ShopDM.CheckAgeDialog(shopItem, OpenInputAgeDialog,
				CheckBonus, 
				message => {
					CheckChildMessageDialogItem.Open(message, CheckBonus);
				},
				message => {
					CheckChildMessageDialogItem.Open(message, null);
				}
			);
		}

		private void OpenInputAgeDialog() {
			// Requires that the adaptor's Param holds a ProductCategory under ProductCategoryKey.
			// After input, the age dialog calls CheckAgeDialog again.
			var category = adaptor.Param.Get<ProductCategory>(ProductCategoryKey);
			var parameter = AgeInputDialogItem.CreateParameter(CheckAgeDialog, category);
			CommonDialog.Open(AssetPath.AgeInputDialogItemPath, parameter);
		}

		private void CheckBonus() {
			ShopDM.CheckBonus(shopItem, Buy,
				(message1, message2) => {
					PresentBoxAlertDialogItem.Open(message1, () => {
						ShopPurchaseMultiDialogItem.Open(message2, Buy);
					});
				},
				OpenShopPurchaseMultiDialog
			);
		}

		private void OpenShopPurchaseDialog() {
			ShopPurchaseDialogItem.Open(shopItem, Buy);
		}

		private void OpenShopPurchaseMultiDialog(ProductMultiPreview productPreview) {
			ShopPurchaseMultiDialogItem.Open(productPreview, Buy);
		}

		private void Buy() {
			// Money purchases stop here on devices without billing support, before the loading
			// overlay appears.
			if (shopItem.BuyType == ShopBuyType.Money && !ShopDM.IsBillingSupported) {
				MessageDialog.Open(ShopDM.GetBillingNotSupportedTitle(),
					ShopDM.GetBillingNotSupported());
				return;
			}

			// The guarded overlay is hidden in both the success and the error callback.
			Loading.Show(Loading.LoadingType.Guarded);
			ShopDM.Buy(shopItem, buyMessage => {
				adaptor.Param.Get<Action<bool>>(CallbackKey).NullSafeInvoke(true);
				// The close callback is read before the result dialog opens. On close, the cell
				// refreshes first and then runs the caller's callback.
				var closeCallback = adaptor.Param.Get<Action>(ResultCloseCallbackKey);
				ShopPurchaseResultDialogItem.Open(buyMessage, () => {
					adaptor.InvokeRefreshEvent();
					if (closeCallback != null) {
						closeCallback();
					}
				});
				Loading.Hide();
			}, error => {
				// The caller receives false, and the cell refreshes when the error dialog closes.
				adaptor.Param.Get<Action<bool>>(CallbackKey).NullSafeInvoke(false);
				MessageDialog.Open(ShopDM.GetPurchaseErrorTitle(error),
				                   ShopDM.GetPurchaseErrorMessage(error),
				                   (t, p) => adaptor.InvokeRefreshEvent());
				Loading.Hide();
			});
		}
	}
}
