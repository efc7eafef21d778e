/*
 * A full-screen shop that lists products for the category chosen by a tab. CreateParameter packs
 * the category, a purchase callback, a close callback and a flag; Setup reads these, selects the
 * matching tab and hooks tab changes to ResetShopItem. ResetShopItem runs on open and on each tab
 * change: it refreshes the coin texts and, for Item and VirtualMoney, requires a platform or
 * linked account and runs BillingResume before GetProductList. GetProductList fetches the
 * products, wraps them in adaptors with per-cell parameters and binds them to one of two lists.
 * Between OnStart and OnFinish the dialog is registered with ViewObserver, so SnsCoin
 * notifications update the coin texts.
 */
using System.Collections.Generic;
using System.Linq;
using Jackpot;
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using UnityEngine;

using System;
using SelmeVel;
using static Penguin.View.Common.Loading;
using static Penguin.DM.SettingsDM;
using Penguin.View.LivePerformance;
using Penguin.View.Common.Scroll;
using static Penguin.DM.ShopDM;
using Dbapi = Penguin.DM.Dbapi;
using HelpCategory = Penguin.DM.SettingsDM.HelpCategory;
using Penguin.View.Settings;

namespace Penguin.View.Shop
{
    public class ShopDialogItem : FullScreenDialogItemBase, IObservable
    {
        static readonly string ProductCategoryKey = "ProductCategoryKey";
        static readonly string CallbackKey = "CallbackKey";
        static readonly string IsLPResultCloseWithDialogKey = "IsLPResultCloseWithDialogKey";
        /// <summary>
        /// Static, so other code can read it; true from OnOpen until OnClose.
        /// </summary>
        public static bool IsShow = false;

        /// <summary>
        /// シリアライズ
        /// </summary>
        [SerializeField] ToggleGroup tabGroup; //!< タブグループ
        [SerializeField] PenguinTileList listView; //!< ビュー
        [SerializeField] PenguinTileList limitListView; //!< 限定ビュー
        [SerializeField] TextView billingSnsCoin; //!< SNSコイン
        [SerializeField] TextView freeSnsCoin; //!< フリーSNSコイン
        [SerializeField] SimpleButton actOnSctButton; //!< 特商法ボタン
        [SerializeField] LocalizedText messageText; //!< メッセージ
        /// <summary>
        /// 非シリアライズ
        /// </summary>
        ProductCategory productCategory;
        /// <summary>
        /// Passed to every cell as ShopItem.CallbackKey.
        /// </summary>
        Action<bool> purchaseCallback;
        Action onCloseCallback;
        /// <summary>
        /// Set only when the flag in the parameters is true, and handed only to LivePoint cells.
        /// </summary>
        Action lpResultCloseCallback;

        /// <summary>
        /// Read by the observer; it is built in OnAwake, so it is null before that.
        /// </summary>
        public Dictionary<ObserveType, Action<bool?>> OnNotified
        {
            get { return onNotified; }
        }

        Dictionary<ObserveType, Action<bool?>> onNotified;

        public override string Title
        {
            get { return LocaleDM.GetText("shop", "ui_View_Shop_ShopDialogItem_1"); }
        }

        public override string Description
        {
            get { return ShopDM.DialogDescriptionText; }
        }

        public override bool IsSceneTitleStyle
        {
            get { return true; }
        }

        /// <summary>
        /// パラメーター作成
        /// </summary>
        /// <param name="productCategory"></param>
        /// <param name="callback"></param>
        /// <param name="isLPResultCloseWithDialog"></param>
        /// <param name="onClose"></param>
        /// <returns></returns>
        public static IMemory CreateParameter(ProductCategory productCategory, 
                                              Action<bool> callback = null,
                                              bool isLPResultCloseWithDialog = false,
                                              Action onClose = null)
        {
            var parameter = new Memory();
            parameter.Set(ProductCategoryKey, productCategory);
            parameter.Set(CallbackKey, callback); 
            // The "OnClose" literal must match the one in Setup; the callback may be null.
            parameter.Set("OnClose", (Action)onClose);
            parameter.Set(IsLPResultCloseWithDialogKey, isLPResultCloseWithDialog);

            return parameter;
        }

        #region Impl FullScreenDialogItemBase
        /// <summary>
        /// リソースの読み込み命令を行い、読み込みの管理に使われる AsyncOperation を取得する。
        /// </summary>
        /// <returns></returns>
        public override IAsyncOperation LoadAssets()
        {
            // Both cell prefabs load together under one MixedAsyncOperation, and each list gets
            // its CellPrefab when its own load completes.
            List<IAsyncOperation> operations = new List<IAsyncOperation>();

            operations.Add(
                AssetLoader.LoadAsync<GameObject>(
                    AssetPath.ShopItemPath, 
                           (GameObject prefab) => { listView.CellPrefab = prefab;}
                )
            );

            operations.Add(
                AssetLoader.LoadAsync<GameObject>(
                    AssetPath.ShopLimitItemPath, 
                           (GameObject prefab) => { limitListView.CellPrefab = prefab; }
                )
            );

            return new MixedAsyncOperation(operations.ToArray());
        }
        #endregion Impl FullScreenDialogItemBase

        #region Impl AbstractDialogItemBase
        /// <summary>
        /// ダイアログがシーンに配置され、ダイアログが表示された際に行われる処理
        /// </summary>
        /// <param name="parameter"></param>
        public override void Setup(IMemory parameter)
        {
            // Falls back to VirtualMoney when no category was given.
            productCategory = parameter.Get<ProductCategory>(ProductCategoryKey, ProductCategory.VirtualMoney);
            purchaseCallback = parameter.Get<Action<bool>>(CallbackKey);
            onCloseCallback = parameter.Get<Action>("OnClose");
            if (parameter.Get<bool>(IsLPResultCloseWithDialogKey))
            {
                // Cells can then close this whole dialog through DialogBase.Close.
                lpResultCloseCallback = DialogBase.Close;
            }

            // The tab index is the category value minus one, and ResetShopItem adds the one back;
            // for example, a category of value 2 selects tab 1, and tab 1 reads back as 2.
            tabGroup.SetActive((int)productCategory - 1);
            // From here on, any tab change reloads the list.
            tabGroup.OnActiveToggleChangedDelegates.Add(new DelegatableObject.Callback(ResetShopItem));
        }

        /// <summary>
        /// ダイアログが開かれた際に行われる処理
        /// </summary>
        public override void OnOpen()
        {
            IsShow = true;
            // First load of the product list for the selected tab.
            ResetShopItem();
        }

        /// <summary>
        /// ダイアログが閉じられた際に行われる処理
        /// </summary>
        public override void OnClose()
        {
            IsShow = false;
            if (onCloseCallback != null)
            {
                onCloseCallback();
            }
        }

        protected override void OnStart()
        {
            // Paired with UnRegister in OnFinish, so notifications reach this dialog only while it
            // is live.
            ViewObserver.Instance.Register(this);
        }

        protected override void OnFinish()
        {
            ViewObserver.Instance.UnRegister(this);
        }
        #endregion Impl AbstractDialogItemBase

        protected override void OnAwake()
        {
            actOnSctButton.AddEvent(InputEventType.OnClick, OnClickActOnSctButton);

            // 通知された時の処理
            onNotified = new Dictionary<ObserveType, Action<bool?>>();
            onNotified.Add(ObserveType.SnsCoin, (increased) =>
            {
                // The bool in the notification is ignored; both counts are read again from ShopDM.
                billingSnsCoin.Text = ShopDM.BillingSnsCoin.ToString();
                freeSnsCoin.Text = ShopDM.FreeSnsCoin.ToString();
            });
        }

        #region Private method

        /// <summary>
        /// カテゴリーによって商品を変更する
        /// </summary>
        void ResetShopItem()
        {
            // ResetShopItem is also reached from asynchronous callbacks, and it does nothing once
            // the dialog is gone.
            if (DialogBase == null) {
                return;
            }

            ProductCategory category = (ProductCategory)(tabGroup.ActiveToggleIndex + 1);
            productCategory = category;

            billingSnsCoin.Text = ShopDM.BillingSnsCoin.ToString();
            freeSnsCoin.Text = ShopDM.FreeSnsCoin.ToString();

            if (category == ProductCategory.Item || category == ProductCategory.VirtualMoney) {
		        // With no platform and no linked account, a bind dialog opens, both lists are
		        // hidden and nothing is fetched.
		        if(UserKey.GetUserPlatForm().HasValue == false && State.Inst.VerifyFlag.IsLinked == false)
		        {
					CommonDialog.Open(AssetPath.BindAccountPanel);
					limitListView.gameObject.SetActive(false);
					listView.gameObject.SetActive(false);
					return;
		        }
                // These two categories resume billing before fetching; other categories fetch at
                // once.
                ShopDM.BillingResume(() => {
                    GetProductList(category);
                });
            }else{
                GetProductList(category);
            }
        }

        /// <summary>
        /// 商品一覧を取得する
        /// </summary>
        /// <param name="category"></param>
        void GetProductList(ProductCategory category)
        {
            // The default error handler; it is dropped when the live screen is the current entry
            // point.
            Action callback = SystemMessageDialog.NeedUpdateAssetError;

            // ライブ画面からの時はモーダル以外でエラーダイアログを表示（ライブ継続可能とするため）
            if (ViewUtility.GetCurrentEntryPoint() as Penguin.View.LivePerformance.EntryPoint != null)
            {
                callback = null;
            }

            // A guarded loading overlay is shown, and every path of the response below hides it.
            Loading.Show(Loading.LoadingType.Guarded);
            ShopDM.GetProductList(category, (shopItems) => 
            {
                // If the dialog closed while waiting, the results are dropped.
                if (DialogBase == null) {
                    Loading.Hide();
                    return;
                }

                // A cell's update callback refetches the whole category instead of using the
                // adaptor it passes.
                var adaptors = CellAdaptor<ShopProduct>.CreateAdaptorList(shopItems, null, (adaptor) =>
                {
                    // 更新データを表示する為、渡されたアダプタは使わない
                    ResetShopItem();
                });
                for (int i = 0; i < adaptors.Count; i++)
                {
                    // These use the productCategory field set by the latest ResetShopItem.
                    adaptors[i].AddParameter(ShopItem.ProductCategoryKey, productCategory);
                    adaptors[i].AddParameter(ShopItem.CallbackKey, purchaseCallback);
                    if (productCategory == ProductCategory.LivePoint)
                    {
                        adaptors[i].AddParameter(ShopItem.ResultCloseCallbackKey, lpResultCloseCallback);
                    }
                }

                // The empty-list message shows only when no products came back.
                messageText.gameObject.SetActive(shopItems.Count == 0);

                // Item products use limitListView; all other categories use listView.
                if (productCategory == ProductCategory.Item) {
                    limitListView.gameObject.SetActive(true);
                    listView.gameObject.SetActive(false);
                    limitListView.BindAdaptors(adaptors);
                } else {
                    limitListView.gameObject.SetActive(false);
                    listView.gameObject.SetActive(true);
                    listView.BindAdaptors(adaptors);
                }
                
                Loading.Hide();
            }, (e) =>
            {
                // On error an empty list is bound to listView, the empty message is shown and the
                // billing query error dialog opens.
                IList<CellAdaptor<ShopProduct>> adaptors = CellAdaptor<ShopProduct>.CreateAdaptorList(new List<ShopProduct>(), null, null);
                listView.BindAdaptors(adaptors);
                limitListView.gameObject.SetActive(false);
                listView.gameObject.SetActive(true);
                messageText.gameObject.SetActive(true);
                MessageDialog.Open(ShopDM.GetBillingQueryErrorTitle(), ShopDM.GetBillingQueryErrorMessage(e));
                Loading.Hide();
            }, callback);
        }

        void OnClickActOnSctButton()
        {
            // Opens the help detail page for the ActOfSettlement category.
            HelpCategory helpCategory = SettingsDM.GetHelpCategory(Dbapi.HelpCategory.ActOfSettlement);
            var parameter = HelpDetailDialogItem.CreateParameter(helpCategory);
            CommonDialog.Open(AssetPath.HelpDetailDialogItemPath, parameter);
        }
        #endregion Private method
    }

}
