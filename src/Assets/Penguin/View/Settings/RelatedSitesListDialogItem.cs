/*
 * A large dialog listing related sites, with title, No text and white custom button text taken
 * from SettingsDM. The white custom button plays the common cancel sound. On start, the site list
 * is wrapped in cell adaptors, the list height is shrunk to fit that count, and the adaptors are
 * bound before scrolling to the first item.
 */
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Scroll;
using System.Collections.Generic;
using UnityEngine;

namespace Penguin.View.Settings
{

    // 共通情報ダイアログ表示処理
    public class RelatedSitesListDialogItem : CommonDialogItemBase
    {

        [SerializeField]
        private PenguinScrollList listView;

        public override CommonDialog.DialogAttribute Attribute
        {
            get
            {
                return CommonDialog.DialogAttribute.HorizonLarge | CommonDialog.DialogAttribute.WhiteCustomButton;
            }
        }

        // リストのタイトル
        public override string Title
        {
            get
            {
                return SettingsDM.GetSettingsRelatedSitesTitle();
            }
        }

        // リストの打ち切るボタン
        public override string NoButtonText
        {
            get
            {
                return SettingsDM.GetSettingsRelatedSitesNo();
            }
        }

        // カスタムボタンのテキスト
        public override string WhiteCustomButtonText
        {
            get
            {
                return SettingsDM.GetWhiteCustomButtonText();
            }
        }

        // キャンセルの音
        public override SoundCueInfo CustomButtonSE
        {
            get
            {
                return SoundDM.GetCueInfo(SoundEvent.CommonCancel);
            }
        }

        protected override void OnStart()
        {
            // The list is built once, when the dialog starts.
            UpdateScrollItem();
        }

        //共通リストを更新
        private void UpdateScrollItem()
        {
            // 共通リスト一覧の取得.
            IList<SettingsDM.RelatedSite> relatedSite = SettingsDM.GetRelatedSiteList();
            // アダプター一覧生成.
            IList<CellAdaptor<SettingsDM.RelatedSite>> adaptors = CellAdaptor<SettingsDM.RelatedSite>.CreateAdaptorList(relatedSite);

            // ダイアログ全体の大きさを調整する処理
            this.ReSizeList(adaptors.Count);
            // アイテム更新.
            this.listView.BindAdaptors(adaptors);
            // ジャンプ.
            this.listView.JumpByIndex(0);
        }

        private void ReSizeList(int itemCount)
        {
            var scrollView = listView.GetComponent<ListViewVertical>();
            // The height is every cell plus one Spacing between each pair of neighbours; with 0
            // items the gap count is clamped to zero.
            var itemsSize = scrollView.CellSize * itemCount + scrollView.Spacing * Mathf.Max((itemCount - 1), 0);
            var sizeDelta = scrollView.GetComponent<RectTransform>().sizeDelta;
            // One extra Spacing is added, and the result never goes past the current height. For
            // example, CellSize 80, Spacing 5 and 4 items give 335 + 5 = 340 at most.
            var newSizeDelta = new Vector2(sizeDelta.x, Mathf.Min(itemsSize + scrollView.Spacing, sizeDelta.y));
            scrollView.GetComponent<RectTransform>().sizeDelta = newSizeDelta;

        }
    }

}
