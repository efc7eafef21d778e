/*
 * Holds the settings for a dialog that shows only a No button, with its title and button text
 * taken from SettingsDM. It keeps a scroll list and has a helper that fits the list's height to a
 * given number of cells. OnStart and UpdateScrollItem are empty here, so nothing fills the list or
 * calls the resize.
 */
using Jigbox.Components;
using Penguin.DM;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Scroll;
using UnityEngine;

namespace Penguin.View.Friend
{
    // 言語選択画面ダイアログ処理
    public class LanguageDialogItem : CommonDialogItemBase
    {

        [SerializeField]
        private PenguinScrollList listView;

        public override CommonDialog.DialogAttribute Attribute
        {
            get
            {
                return CommonDialog.DialogAttribute.NoButton;
            }
        }


        // 言語の打ち切るボタン
        public override string NoButtonText
        {
            get
            {
                return SettingsDM.GetChangeLanguageNo();
            }
        }

        // リストのタイトル
        public override string Title
        {
            get
            {
                return SettingsDM.GetChangeLanguageTitle();
            }
        }

        protected override void OnStart()
        {
        }

        private void UpdateScrollItem() { }

        private void ReSizeList(int itemCount)
        {
            var scrollView = listView.GetComponent<ListViewVertical>();
            // The height is all cells plus one gap between each pair of neighbours; Mathf.Max
            // keeps the gap count at zero when there are no items.
            var itemsSize = scrollView.CellSize * itemCount + scrollView.Spacing * Mathf.Max((itemCount - 1), 0);
            var sizeDelta = scrollView.GetComponent<RectTransform>().sizeDelta;
            // One more Spacing is added, and the result is capped at the current height, so the
            // list can only shrink. For example, with CellSize 100, Spacing 10 and 3 items, 320 +
            // 10 gives 330, unless the current height is already smaller.
            var newSizeDelta = new Vector2(sizeDelta.x, Mathf.Min(itemsSize + scrollView.Spacing, sizeDelta.y));
            scrollView.GetComponent<RectTransform>().sizeDelta = newSizeDelta;
        }

    }

}
