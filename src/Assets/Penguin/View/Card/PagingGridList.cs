/*
 * Shows a list of adaptors one page at a time in a fixed pool of cell objects, split between a
 * left and a right grid. BindAdaptors stores the data, sizes the pool with FitCellLength, moves to
 * page 0 and rebinds the cells. NextPage, PrevPage and PageTo then clamp the page in SetPage and
 * rebind with RefreshPage. Cells are reused across pages and only rebound, and slots with no item
 * get a null adaptor.
 */
using Jigbox.Components;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Penguin.View.Common.Scroll;
using Penguin.Extends;

namespace Penguin.View.Card
{
	/// <summary>
    /// ページングするグリッドリスト
    /// </summary>
    public class PagingGridList : ViewBase
    {
        /// <summary>
        /// 1ページ毎の表示カード数
        /// </summary>
        [SerializeField]
        private int maxCellCount;

        /// <summary>
        /// 次ページボタン
        /// </summary>
        [SerializeField]
        private SimpleButton nextButton;

        /// <summary>
        /// 前ページボタン
        /// </summary>
        [SerializeField]
        private SimpleButton prevButton;

        /// <summary>
        /// セルの表示に使用するグリッド
        /// </summary>
        [SerializeField]
        private GridLayoutGroup rightGrid;

        /// <summary>
        /// セルの表示に使用するグリッド
        /// </summary>
        [SerializeField]
        private GridLayoutGroup leftGrid;

        /// <summary>
        /// セルの各データ
        /// </summary>
        private IList<IAdaptor> adaptors;

        /// <summary>
        /// 表示中のセルのオブジェクトリスト
        /// </summary>
        private List<GameObject> cells = new List<GameObject>();

        /// <summary>
        /// セルのプレハブ
        /// </summary>
        public GameObject CellPrefab { get; set; }

        /// <summary>
        /// ページングされた際に呼ばれる関数
        /// </summary>
        public Action<int> OnPageChangeAction { get; set; }

        /// <summary>
        /// 1ページ毎の表示カード数
        /// </summary>
        public int MaxCellCount
        {
            get
            {
                return this.maxCellCount;
            }

            set
            {
                // A zero value is rejected with an error log and the previous count is kept, since
                // MaxPageIndex divides by it.
                if (value == 0)
                {
                    PeLogger.Error("maxCellCountが0です。1ページで表示する最大数を入力してください");
                    return;
                }

                // An odd value is still stored after the log; the left grid then gets one cell
                // fewer than the right, because FitCellLength splits at maxCellCount / 2.
                if (value % 2 != 0)
                {
                    PeLogger.Error("maxCellCountが奇数です 左右に同量のカードを表示する場合は偶数を設定してください");
                }

                this.maxCellCount = value;
            }
        }

        /// <summary>
        /// 現在のページインデックス
        /// </summary>
        public int PageIndex { get; private set; }

        /// <summary>
        /// 現在表示されている最大のページのインデックス
        /// </summary>
        public int MaxPageIndex
        {
            get
            {
                // This is the last page that holds at least one item. With 4 cells per page, 10
                // items give 10/4 = 2 with remainder 2, so 2. 8 items give 2 minus 1 for the exact
                // fit, so 1. 0 items give -1, which is raised to 0.
                var maxPage = this.adaptors.Count / this.maxCellCount;
                if (this.adaptors.Count % this.maxCellCount == 0)
                {
                    maxPage = maxPage - 1;
                }

                return Mathf.Max(0, maxPage);
            }
        }

        /// <summary>
        /// セルに表示するアダプタを登録する。
        /// </summary>
        /// <param name="adaptors">登録するアダプタ</param>
        public void BindAdaptors<T>(IList<CellAdaptor<T>> adaptors)
        {
            // The adaptors are copied into a new list, so later additions or removals in the
            // caller's list are not seen.
            this.adaptors = adaptors.Cast<IAdaptor>().ToList();
            this.FitCellLength();
            this.SetPage(0);
            this.RefreshPage();
        }

        /// <summary>
        /// セルの長さを指定された長さにあわせる
        /// </summary>
        public void FitCellLength()
        {
            if (this.maxCellCount != this.cells.Count)
            {
                // 多い場合に減らす
                while (this.maxCellCount < this.cells.Count)
                {
                    // Surplus cells are destroyed from the end of the list.
                    Destroy(this.cells[this.cells.Count - 1]);
                    this.cells.RemoveAt(this.cells.Count - 1);
                }

                // 配布数が定義数より少ない場合に足りない分を追加
                while (this.cells.Count < this.maxCellCount)
                {
                    var obj = Instantiate(this.CellPrefab);
                    // The first half of the indices go to the left grid and the rest to the right;
                    // 6 cells put 0-2 left and 3-5 right, and 5 cells put 0-1 left and 2-4 right.
                    if (this.cells.Count < this.maxCellCount / 2)
                    {
                        obj.transform.SetParent(this.leftGrid.transform, false);
                    }
                    else
                    {
                        obj.transform.SetParent(this.rightGrid.transform, false);
                    }

                    this.cells.Add(obj);
                }
            }
        }

        /// <summary>
        /// ページの各要素をアップデート
        /// </summary>
        public void RefreshPage()
        {
            if (this.adaptors == null) { return; }
            // Cells are indexed up to maxCellCount, so FitCellLength must already have made the
            // pool that size.
            for (var i = 0; i < this.maxCellCount; i++)
            {
                // This maps slot i to an item on the current page; page 2 with 4 cells reads items
                // 8 to 11, and with 10 items slots 2 and 3 get a null adaptor.
                var index = this.PageIndex * this.maxCellCount + i;
                if (index < this.adaptors.Count)
                {
                    this.cells[i].GetComponent<ICell>().RebindAdaptor(this.adaptors[index]);
                }
                else
                {
                    // 配布上限に足りなかった場合はアダプタのみ空にする。
                    // セル(GameObject)はMaxCellCountに応じて定数数を事前に確保しているので破棄しない
                    this.cells[i].GetComponent<ICell>().RebindAdaptor(null);
                }

                this.cells[i].GetComponent<ICell>().OnUpdateCell();
            }
        }

        /// <summary>
        /// すべてのセルを空にする
        /// </summary>
        public void ClearAllCells()
        {
            for (var i = 0; i < this.cells.Count; i++)
            {
                Destroy(this.cells[i]);
            }

            // The pool is empty afterwards, so FitCellLength has to rebuild it before RefreshPage
            // runs again.
            this.cells.Clear();
        }

        /// <summary>
        /// 次ページ
        /// </summary>
        public void NextPage()
        {
            this.SetPage(this.PageIndex + 1);
            this.RefreshPage();
        }

        /// <summary>
        /// 前ページ
        /// </summary>
        public void PrevPage()
        {
            this.SetPage(this.PageIndex - 1);
            this.RefreshPage();
        }

        /// <summary>
        /// 指定したページに移動
        /// </summary>
        /// <param name="page">移動先のページ</param>
        public void PageTo(int page)
        {
            this.SetPage(page);
            this.RefreshPage();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void OnAwake()
        {
            // ボタンイベントの設定
            if (this.nextButton != null)
            {
                this.nextButton.AddEvent(InputEventType.OnClick, NextPage);
            }

            if (this.prevButton != null)
            {
                this.prevButton.AddEvent(InputEventType.OnClick, PrevPage);
            }
        }

        /// <summary>
        /// ページを設定する関数。
        /// 指定したページが存在しない場合は一番最後のページに設定。0より小さい値はセットしない。
        /// </summary>
        /// <param name="value">設定したいページ数</param>
        private void SetPage(int value)
        {
            // そのページが存在しなければボタンをだめにする
            if (this.nextButton != null)
            {
                // Button states use the requested value before clamping, and MaxPageIndex reads
                // adaptors, so BindAdaptors must have run first.
                this.nextButton.Clickable = value < MaxPageIndex;
            }

            if (this.prevButton != null)
            {
                this.prevButton.Clickable = value > 0;
            }

            var tmpValue = value;
            // Any page not completely filled is replaced by MaxPageIndex. With 10 items and 4
            // cells, page 1 stays 1 because 10 < 8 is false, and pages 2 and 5 both become 2. A
            // page of -1 fails the test and is raised to 0 below.
            if (this.adaptors.Count < this.maxCellCount * (tmpValue + 1))
            {
                tmpValue = this.MaxPageIndex;
            }

            if (tmpValue < 0)
            {
                tmpValue = 0;
            }

            this.PageIndex = tmpValue;
            // Listeners receive the clamped page, not the requested one.
            this.OnPageChangeAction.NullSafeInvoke(this.PageIndex);
        }
    }
}
