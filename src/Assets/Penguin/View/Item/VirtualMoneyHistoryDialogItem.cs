/*
 * Shows a dialog with the virtual money history of one user item. A caller builds the parameter
 * with CreateParameter, and Setup reads the item back with the same key. LoadDM then fetches the
 * history asynchronously, fills the balance and label texts, and sizes the fixed-area list to the
 * number of history entries. Each list cell is created from cellTemplate and filled by UpdateCell,
 * which is registered in OnAwake. Closing the dialog clears all cells.
 */
using Penguin.View.Common.Dialog;
using UnityEngine;
using Jigbox.Components;
using Penguin.DM;

namespace Penguin.View.Item
{
    public class VirtualMoneyHistoryDialogItem : CommonDialogItemBase
    {

        [SerializeField]
        private TextView freeItem;

        [SerializeField]
        private TextView freeSnsCoin;

        [SerializeField]
        private TextView paymentItem;

        [SerializeField]
        private TextView paymentSnsCoin;

        [SerializeField]
        private TextView billingBalanceTitle;

        [SerializeField]
        private GameObject cellTemplate;

        [SerializeField]
        private Penguin.Extends.FixedAreaListViewVertical fixedAreaListViewVertical;

        [SerializeField]
        private TextView infoLabel;

        /// <summary>
        /// This key is shared by CreateParameter and Setup, so the item is stored and read under
        /// the same name.
        /// </summary>
        private static readonly string ItemKey = "ItemKey";

        /// <summary>
        /// This stays null until the LoadDM callback runs, and UpdateCell reads its entry list.
        /// </summary>
        private ItemListDM.VirtualMoneyHistory history;

        private IUserItem item;

        /// <summary>仮想通貨履歴ビューダイアログの属性.</summary>
        public override CommonDialog.DialogAttribute Attribute
        {
            get
            {
                return CommonDialog.DialogAttribute.CloseButton | CommonDialog.DialogAttribute.HorizonLarge;
            }
        }

        public override string Title
        {
            get
            {
                // Until both the item and the loaded history exist, the title is built from empty
                // icon path and name strings.
                var iconSpritePath = string.Empty;
                var itemName = string.Empty;
                if (item != null && history != null)
                {
                    iconSpritePath = history.IconSpritePath;
                    itemName = item.Name;
                }
                return Penguin.DM.SettingsDM.GetVirtualMoneyHistoryTitle(iconSpritePath, itemName);
            }
        }

        /// <summary>
        /// Wraps the item in a memory object that Setup can later unpack by ItemKey.
        /// </summary>
        public static Jackpot.IMemory CreateParameter(IUserItem item)
        {
            var parameter = new Jackpot.Memory();
            parameter.Set<IUserItem>(ItemKey, item);
            return parameter;
        }

        public override void Setup(Jackpot.IMemory parameter)
        {
            this.item = parameter.Get<IUserItem>(ItemKey);
        }

        public override AsyncRunner.ICompleter LoadDM()
        {
            // The completer's complete action is only invoked inside the history callback, so
            // loading ends after every text and the list are filled.
            return new AsyncRunner.Completer((complete) =>
            {
                Penguin.DM.ItemListDM.GetVirtualMoneyHistory(item, history =>
                {
                    this.freeSnsCoin.Text = history.FreeSnsCoin;
                    this.paymentSnsCoin.Text = history.PaymentSnsCoin;

                    // The history is stored before the cell count is set and FillCells runs,
                    // because UpdateCell indexes this.history.
                    this.history = history;

                    // There is one virtual cell per history entry; an empty history gives zero
                    // cells.
                    this.fixedAreaListViewVertical.VirtualCellCount = history.VirtualMoneyHistoryItems.Count;
                    this.fixedAreaListViewVertical.FillCells(this.GenerateCellObject);

                    this.infoLabel.Text = Penguin.DM.ItemListDM.GetInfo(history.IconSpritePath, item.Name);

                    this.freeItem.Text = Penguin.DM.LocaleDM.GetText("history", "history_item_unit_text_free_item", history.IconSpritePath);

                    this.paymentItem.Text = Penguin.DM.LocaleDM.GetText("history", "history_item_unit_text_billing_item", history.IconSpritePath);

                    this.billingBalanceTitle.Text = Penguin.DM.LocaleDM.GetText("history", "history_item_unit_text_billing_item_balance", history.IconSpritePath);

                    complete.NullSafeInvoke();
                }
                );
            });
        }

        public override void OnClose()
        {
            this.fixedAreaListViewVertical.ClearAllCells();
        }

        public override void OnOpen()
        {
            RebuildCommonParts();
        }

        protected override void OnAwake()
        {
            // The update callback is registered by the method name string, so this string must
            // keep matching the private UpdateCell method.
            this.fixedAreaListViewVertical.OnUpdateCellDelegates.Add(this, "UpdateCell", null, 0);
        }

        private GameObject GenerateCellObject()
        {
            // Each new cell is a copy of the template and is activated, so the template itself can
            // stay inactive.
            var go = GameObject.Instantiate(cellTemplate);
            go.SetActive(true);
            return go;
        }
        private void UpdateCell(GameObject gameObject, int index)
        {
            var item = gameObject.GetComponent<SnsCoinHistoryItem>();
            // The flags are first row, last row and odd row. For example, with 5 entries, index 0
            // is first, index 4 is last, and indices 1 and 3 get the odd flag.
            item.Setup(history.VirtualMoneyHistoryItems[index], index == 0, index == (history.VirtualMoneyHistoryItems.Count - 1), index % 2 == 1);
        }
    }
}
