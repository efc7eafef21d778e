/*
 * Full-screen medal shop with one tab per medal product category, a tiled product list and the
 * user's premier, gold and silver medal counts. OnAwake hooks tab changes to ResetShopItem, loads
 * the cell prefab and builds the first list. OnOpen refreshes the medal counts. Setup keeps the
 * optional callback created by CreateParameter. Every product cell receives PurchaseCallback,
 * which refreshes the counts and then forwards the success flag to that caller.
 */
using Jackpot;
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using static Penguin.DM.ShopDM;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Scroll;
using System;
using UnityEngine;

namespace Penguin.View.Shop
{
    /// <summary>
    /// メダルショップダイアログ情報
    /// </summary>
    public class MedalShopDialogItem : FullScreenDialogItemBase
    {
        /// <summary>
        /// タブグループ
        /// </summary>
        [SerializeField]
        private ToggleGroup tabGroup;

        /// <summary>
        /// 一覧表示
        /// </summary>
        [SerializeField]
        private PenguinTileList listView;

        /// <summary>
        /// プレミアメダル枚数表示
        /// </summary>
        [SerializeField]
        private LocalizedText premierMedalLabel;

        /// <summary>
        /// ゴールドメダル枚数表示
        /// </summary>
        [SerializeField]
        private LocalizedText goldMedalLabel;

        /// <summary>
        /// シルバーメダル枚数表示
        /// </summary>
        [SerializeField]
        private LocalizedText silverMedalLabel;

        /// <summary>
        /// メッセージテキスト
        /// </summary>
        [SerializeField]
        private LocalizedText messageText;

        /// <summary>
        /// 特殊コールバックキー
        /// </summary>
        private static readonly string CallbackKey = "CallbackKey";

        /// <summary>
        /// 購入後に呼ばれるコールバック
        /// </summary>
        private Action<bool> purchaseCallback;

        /// <inherit-doc/>
        public override string Title
        {
            get
            {
                return LocaleDM.GetText("shop", "ui_View_Shop_MedalShopDialogItem_1");
            }
        }

        /// <inherit-doc/>
        public override string Description
        {
            get
            {
                return MedalDM.DialogDescriptionText;
            }
        }

        /// <inherit-doc/>
        public override bool IsSceneTitleStyle
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// パラメーターを作成
        /// </summary>
        /// <param name="callback">商品購入後に呼ばれる、成功情報を持つコールバック</param>
        /// <returns>パラメーター</returns>
        public static IMemory CreateParameter(Action<bool> callback = null)
        {
            var memory = new Memory();
            // A null callback is stored as well, and PurchaseCallback copes with it through
            // NullSafeInvoke.
            memory.Set(CallbackKey, callback);
            return memory;
        }

        /// <inherit-doc/>
        public override void Setup(IMemory parameter)
        {
            purchaseCallback = parameter.Get<Action<bool>>(CallbackKey);
        }

        /// <inherit-doc/>
        public override void OnOpen()
        {
            this.ResetUserMedal();
        }

        /// <inhrt-doc/>
        protected override void OnAwake()
        {
            // Registered before the first build, so each tab switch fetches and rebinds the list
            // for the new category.
            tabGroup.OnActiveToggleChangedDelegates.Add(ResetShopItem);

            // The prefab must be set before ResetShopItem binds adaptors, or the list has no cell
            // template.
            listView.CellPrefab = Loader.AssetLoader.Load<UnityEngine.GameObject>(AssetPath.ShopItemPath);
            ResetShopItem();
        }

        /// <summary>
        /// ユーザーのメダル枚数をリセットする
        /// </summary>
        private void ResetUserMedal()
        {
            var medal = MedalDM.GetUserMedalInfo();
            // Counts missing from the medal info show as 0.
            premierMedalLabel.text = (medal.PremierMedal.Amount ?? 0).ToString();
            goldMedalLabel.text = (medal.GoldMedal.Amount ?? 0).ToString();
            silverMedalLabel.text = (medal.SilverMedal.Amount ?? 0).ToString();
        }

        /// <summary>
        /// 商品一覧情報を作り直す
        /// </summary>
        private void ResetShopItem()
        {
            // Tab indices start at 0 while the category values start at 1, so the first tab (index
            // 0) requests category 1.
            var medalProductCategory = (MedalProductCategory)(tabGroup.ActiveToggleIndex + 1);
            MedalDM.GetMedalProductList(medalProductCategory, (shopItems) =>
            {
                // The per-adaptor callback rebuilds the whole list, fetching the products again
                // rather than updating one cell.
                var adaptors = CellAdaptor<ShopProduct>.CreateAdaptorList(shopItems, null, (adaptor) =>
                {
                    ResetShopItem();
                });

                for (var i = 0; i < adaptors.Count; i++)
                {
                    // The cast turns the method group into the Action<bool> the cell reads under
                    // ShopItem.CallbackKey.
                    adaptors[i].AddParameter(ShopItem.CallbackKey, (Action<bool>)PurchaseCallback);
                }

                // メダル商品が存在しないならメッセージを表示
                messageText.gameObject.SetActive(shopItems.Count == 0);

                // The list is rebound even when empty, so products from the previous tab do not
                // remain.
                listView.BindAdaptors(adaptors);
            });
        }

        /// <summary>
        /// 購入後に呼ばれるコールバック
        /// </summary>
        /// <param name="success">成功したか</param>
        private void PurchaseCallback(bool success)
        {
            // Balances are refreshed before the caller is told the result, so the labels are
            // already current when the caller's callback runs.
            this.ResetUserMedal();
            this.purchaseCallback.NullSafeInvoke(success);
        }
    }
}
