/*
 * A large dialog with a close button that lists the user's items. On start, it wraps the items
 * from ItemListDM in cell adaptors, binds them to the scroll list and scrolls to the top. On
 * close, it clears the cells.
 */
using Penguin.DM;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Scroll;
using System.Linq;
using UnityEngine;

namespace Penguin.View.Settings
{

    // 所持アイテムリストダイアログ表示処理
    public class UserItemListDialogItem : CommonDialogItemBase
    {

        [SerializeField]
        private PenguinScrollList scrollList;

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
                return SettingsDM.GetUserItemListTitle();
            }
        }

        /// <summary>
        /// Cells are cleared on close so a later opening starts with an empty list.
        /// </summary>
        public override void OnClose()
        {
            // セルのクリア
            this.scrollList.ClearAllCells();
        }

        protected override void OnStart()
        {
            // スクロールリスト更新処理
            UpdateScrollItem();
        }

        // 所持アイテムリストを更新
        private void UpdateScrollItem()
        {
            // 所持アイテム一覧の取得.
            var userItemList = ItemListDM.GetUserItemList();
            // アダプター一覧生成.
            var adaptors = CellAdaptor<IUserItem>.CreateAdaptorList(userItemList.Cast<IUserItem>().ToList());
            // アイテム更新.
            this.scrollList.BindAdaptors(adaptors);
            // ジャンプ.
            this.scrollList.JumpByIndex(0);
        }

    }

}
