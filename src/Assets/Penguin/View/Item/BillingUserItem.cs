/*
 * Shows one user item as a reusable scroll-list cell. OnAwake runs once per cell: it loads and
 * instantiates a thumbnail prefab under the container and hooks up the popup button. The list then
 * binds an adaptor through RebindAdaptor and calls OnUpdateCell. That call redraws the name,
 * detail and date, and shows the coin breakdown and popup button only for billing items that are
 * not gacha points. A click opens a history dialog built from whatever value the adaptor currently
 * holds.
 */
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Item;
using Penguin.View.Common.Dialog;
using UnityEngine;
using Penguin.View.Common.Scroll;

namespace Penguin.View.Item
{
    /// <summary>
    /// 課金アイテムViewItem
    /// </summary>
    public class BillingUserItem : ViewBase, ICell
    {
        /// <summary>
        /// アイテムサムネイルコンテナ
        /// </summary>
        [SerializeField]
        private Transform thumbnailContainer;

        /// <summary>
        /// アイテム名ラベル
        /// </summary>
        [SerializeField]
        private LocalizedText itemName;

        /// <summary>
        /// 詳細ラベル
        /// </summary>
        [SerializeField]
        private LocalizedText detail;

        /// <summary>
        /// SNSコインラベル
        /// </summary>
        [SerializeField]
        private LocalizedText snsCoin;

        /// <summary>
        /// 日付
        /// </summary>
        [SerializeField]
        private LocalizedText date;

        /// <summary>
        /// ポップアップボタン
        /// </summary>
        [SerializeField]
        private SimpleButton popupButton;

        /// <summary>
        /// <see cref="ItemElement"/>
        /// </summary>
        private ItemElement item;
        /// <summary>
        /// アダプタ
        /// </summary>
        private CellAdaptor<IUserItem> adaptor;

        /// <inherit-doc/>
        public BillingUserItem()
        {
        }

        /// <inheritdoc />
        public void RebindAdaptor(IAdaptor adaptor)
        {
            // Turns off cell events on the previously bound adaptor before the new one is stored,
            // so the old adaptor is left disabled when this cell is reused.
            if (this.adaptor != null)
            {
                this.adaptor.SetCellEventEnabled(false);
            }
            // The adaptor must be a CellAdaptor<IUserItem>; otherwise the as-cast yields null and
            // the next line throws a NullReferenceException.
            this.adaptor = adaptor as CellAdaptor<IUserItem>;
            this.adaptor.SetCellEventEnabled(true);
        }

        /// <inheritdoc />
        public void OnUpdateCell()
        {
            this.UpdateView();
        }

        /// <inheritdoc />
        protected override void OnAwake()
        {
            // The thumbnail is created once per cell and reused by every later bind; passing false
            // to SetParent keeps the prefab's local transform instead of its world position.
            var itemPrefab = AssetLoader.Load<GameObject>(AssetPath.ItemThumbnailPath);
            var itemObject = Instantiate(itemPrefab);
            item = itemObject.GetComponent<ItemElement>();
            item.transform.SetParent(thumbnailContainer, false);
            popupButton.AddEvent(InputEventType.OnClick, OnButtonClick);
        }

        /// <summary>
        /// View 更新
        /// </summary>
        private void UpdateView()
        {
            // An adaptor must be bound before this runs; ValueObject is read fresh on every
            // refresh, so a recycled cell shows its newly bound item.
            var target = adaptor.ValueObject;

            item.ApplyItem(target, null, false, false, false);
            itemName.text = target.Name;
            detail.text = target.Detail;

            // 日付表示は通常アイテムも含めて全てのアイテムに表示
            date.text = target.Date;
            // This is an exact type comparison, so any subclass of Penguin.DM.BillingUserItem
            // takes the plain-item branch below.
            if (target.GetType() == typeof(Penguin.DM.BillingUserItem))
            {
                var billingItem = (Penguin.DM.BillingUserItem)target;

                // GachaPointはポップアップボタンを表示しない（ポップアップ内で明示的に説明をしているため）
                if (billingItem.ItemType != ItemType.GachaPoint)
                {
                    // 課金アイテム用SNSコイン表示
                    snsCoin.text = LocaleDM.GetText("shop", "ui_View_Shop_BillingUserItem", billingItem.FreeAmount, billingItem.BillingAmount, billingItem.Unit);
                    popupButton.gameObject.SetActive(true);
                }
                else
                {
                    // Both hidden cases clear the label and hide the button because a recycled
                    // cell may still show a previous billing item's coin text and active button.
                    snsCoin.text = string.Empty;
                    popupButton.gameObject.SetActive(false);
                }
            }
            else
            {
                // 通常アイテムSNS表示
                snsCoin.text = string.Empty;
                popupButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// ボタン押下時処理
        /// </summary>
        private void OnButtonClick()
        {
            // The parameter comes from the value bound at click time, so the dialog always matches
            // the item this cell currently shows.
            var parameter = VirtualMoneyHistoryDialogItem.CreateParameter(adaptor.ValueObject);
            CommonDialog.Open(AssetPath.VirtualMoneyHistoryDialogItemPath, parameter);
        }
    }
}
