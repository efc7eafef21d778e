/*
 * Shows a paged history list whose kind is passed in by the opener as a HistoryType under
 * HistoryTypeKey. Setup stores that kind, which also drives the title, header and empty text, and
 * fetches page index 0. The pager shows one-based pages while fetches use zero-based indexes, and
 * each fetch result updates the pager, the header, the empty label and the list. The header is
 * shown only on the first page.
 */
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Scroll;
using UnityEngine;
using Jackpot;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

namespace Penguin.View.Shop
{
    /// <summary>
    /// 履歴詳細ダイアログ
    /// </summary>
    public class HistoryDetailDialogItem : CommonDialogItemBase
    {
        /// <summary>
        /// パラメーターのキー
        /// </summary>
        public static readonly string HistoryTypeKey = "HistoryTypeKey";

        /// <summary>
        /// ヘッダーラベル
        /// </summary>
        [SerializeField]
        private LocalizedText headerLabel;

        /// <summary>
        /// 表示項目なしラベル
        /// </summary>
        [SerializeField]
        private LocalizedText emptyLabel;

        /// <summary>
        /// スクロールビュー
        /// </summary>
        [SerializeField]
        private PenguinScrollList scrollList;

        /// <summary>
        /// 履歴種類
        /// </summary>
        private HistoryType historyType;

        /// <summary>
        /// ページャー
        /// </summary>
        [SerializeField]
        private Pager pager;

        /// <inherit-doc/>
        public override CommonDialog.DialogAttribute Attribute
        {
            get
            {
                return CommonDialog.DialogAttribute.CloseButton | CommonDialog.DialogAttribute.HorizonLarge;
            }
        }

        /// <inherit-doc/>
        public override string Title
        {
            get
            {
                return HistoryDM.GetTitle(historyType);
            }
        }

        /// <inherit-doc/>
        public override void Setup(IMemory parameter)
        {
            // historyType has to be set before UpdateItem runs, because the fetch and the
            // callback's header and empty text all read it.
            historyType = parameter.Get<HistoryType>(HistoryTypeKey);

            // 初回表示
            this.UpdateItem(0);
        }

        /// <inhrt-doc/>
        protected override void OnAwake()
        {
            // The pager starts as page 1 of 1 until the first fetch callback reports the real
            // maximum page.
            pager.Setup(OnPageChange, 1, 1);
        }

        /// <summary>
        /// ページ変更時
        /// </summary>
        private void OnPageChange()
        {
            // Pager pages are one-based and fetch indexes zero-based: selecting page 3 requests
            // index 2.
            this.UpdateItem(pager.CurrentPage - 1);
        }

        /// <summary>
        /// 項目更新
        /// </summary>
        /// <param name="index">ページ番号</param>
        private void UpdateItem(int index)
        {
            HistoryDM.FetchHistories(historyType, index, FetchHistoriesCallback);
        }

        /// <summary>
        /// リスト更新コールバック
        /// </summary>
        /// <param name="historyItems">履歴</param>
        /// <param name="maxPage">最大ページ数</param>
        /// <param name="currentPage">再取得ページ数</param>
        private void FetchHistoriesCallback(IList<HistoryDM.HistoryItem> historyItems, int maxPage, int currentPage)
        {
            // Uses the page index returned by the fetch rather than the requested one, converted
            // back to one-based: index 0 becomes page 1.
            pager.SetPage(currentPage + 1, maxPage);

            var headerText = HistoryDM.GetInfo(historyType);
            // The header appears only when the info text is non-empty and the result is the first
            // page; a result for index 1 hides it even if text exists.
            headerLabel.gameObject.SetActive(!string.IsNullOrEmpty(headerText) && currentPage == 0);
            headerLabel.text = headerText;

            // Binding waits two frames. The items are copied with ToList into fresh adaptors, and
            // the list jumps to index 0 so each new page starts at its first row.
            Scheduler.DelayFrame(2, () =>
                                     {
                                         var adaptors = CellAdaptor<HistoryDM.HistoryItem>.CreateAdaptorList(historyItems.ToList());
                                         scrollList.BindAdaptors(adaptors);
                                         scrollList.JumpByIndex(0);
                                     });

            // The empty label is set immediately, outside the delayed block, so it changes before
            // the list is rebound.
            if (historyItems.Count == 0)
            {
                emptyLabel.text = HistoryDM.GetEmptyLabel(historyType);
            }
            else
            {
                emptyLabel.text = string.Empty;
            }
        }
    }
}
