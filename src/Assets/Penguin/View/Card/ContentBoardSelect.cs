/*
 * Pages the content board's card list through a fixed grid of 14 reused cells. Every filter or
 * sort change rebuilds the full adaptor list from ContentBoardDM. SetPage then clamps PageIndex
 * and sets which buttons can be clicked, and RefreshPage binds that page's adaptors to the cells.
 * The buttons and left or right swipes move one page at a time, except while a dialog is open.
 * Given a nonzero card ID, Setup opens that card's dialog and OnLoad later jumps to the page
 * holding the card. Tapping a card checks storage for its package before opening the same dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Jackpot;
using Jigbox.Components;
using Jigbox.Gesture;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.CardList;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Scroll;

namespace Penguin.View.Card
{
    /// <summary>
    /// コンテンツボード一覧サブタスク
    /// </summary>
    public class ContentBoardSelect : SubSceneBase
    {
        /// <summary>
        /// 1ページの表示可能数
        /// </summary>
        private static readonly int MaxCellCount = 14;

        /// <summary>
        /// エントリポイント
        /// </summary>
        private EntryPoint entryPoint;

        /// <summary>
        /// カードのソート、並び順などのコントロール用ボタン
        /// </summary>
        [SerializeField]
        private CardListControlButton cardListControlButton;

        /// <summary>
        /// ページ表示テキスト
        /// </summary>
        [SerializeField]
        private LocalizedText pageText;

        /// <summary>
        /// 次のページへ遷移するボタン
        /// </summary>
        [SerializeField]
        private Extends.SimpleButton nextButton;

        /// <summary>
        /// 前のページへ遷移するボタン
        /// </summary>
        [SerializeField]
        private Extends.SimpleButton prevButton;

        /// <summary>
        /// 画面端でのページ移動のスワイプ
        /// </summary>
        [SerializeField]
        private SwipeGestureUmpire swipeUmpire;

        /// <summary>
        /// 使用するレイアウトグループ
        /// </summary>
        [SerializeField]
        private GridLayoutGroup layoutGroup;

        /// <summary>
        /// 作成したセルの保持Map
        /// </summary>
        private List<GameObject> cells;

        /// <summary>
        /// 用意した割当情報
        /// </summary>
        private IList<CellAdaptor<ContentBoardDM.CardContentThumbnail>> adaptors;

        /// <summary>
        /// Cell
        /// </summary>
        private GameObject cellPrefab;

        /// <summary>
        /// 最後に読んだストーリーカードID
        /// </summary>
        private int lastReadStoryCardId;

        /// <summary>
        /// トランジションで使用するアセットパス
        /// </summary>
        public override string TransitionAssetPath
        {
            get
            {
                return AssetPath.ClearFadeTransitionPath;
            }
        }

        /// <summary>
        /// 表示中のページ番号
        /// </summary>
        public int PageIndex
        {
            get;
            private set;
        }

        /// <summary>
        /// 表示可能な最大ページ数
        /// </summary>
        public int MaxPageIndex
        {
            get
            {
                // This gives the zero-based last page. With 28 cards, 28/14 is 2, less 1 for the
                // exact fit, so 1. With 29 cards it is 2. With 0 cards it is -1, which Mathf.Max
                // raises to 0.
                int maxIndex = adaptors.Count / MaxCellCount;

                if (adaptors.Count % MaxCellCount == 0)
                {
                    maxIndex--;
                }
                return Mathf.Max(0, maxIndex);
            }
        }

        /// <summary>
        /// Entry point のBind
        /// </summary>
        /// <param name="e">EntryPoint</param>
        public void BindEntryPoint(EntryPoint e)
        {
            entryPoint = e;
        }

        /// <summary>
        /// 利用するアセットのロード
        /// </summary>
        /// <returns>ロード中のIAsyncOperation</returns>
        public override IAsyncOperation LoadAssets()
        {
            // cellPrefab is set only when this load completes. OnLoad instantiates cells from it,
            // so OnLoad relies on the load having finished.
            return AssetLoader.LoadAsync<GameObject>(
                AssetPath.ContentBoardCardCellPath, prefab =>
                {
                    cellPrefab = prefab;
                });
        }

        /// <summary>
        /// setup
        /// </summary>
        /// <param name="param">SUBSCENEの起動時に渡されるパラメータ</param>
        public override void Setup(object param)
        {
            if (param == null)
            {
                // Without a parameter, lastReadStoryCardId keeps its previous value.
                return;
            }
            // param must be an IMemory; for any other type, m is null.
            IMemory m = param as IMemory;
            lastReadStoryCardId = m.Get<int>(ContentBoardDialogItem.CardIdParamKey);

            // An ID of 0 means there is no card to reopen, so no dialog is shown.
            if (lastReadStoryCardId == 0)
            {
                return;
            }

            // The same memory, holding the card ID, is passed on to the dialog.
            FullScreenDialog.Open(AssetPath.ContentBoardDialogItemPath, m);

            // ダイアログを閉じたあとにセットアップするため
            InfoTriggerDM.PushInfoTrigger(SubSceneInfo.ContentBoardSelect.SceneName, SubSceneInfo.ContentBoardSelect.SubSceneName);
        }

        /// <summary>
        /// サブタスク読込タイミングでの処理
        /// </summary>
        public override void OnLoad()
        {
            // Cells are created only on the first load. Later loads reuse and rebind them.
            if (cells == null)
            {
                cells = new List<GameObject>();

                for (int i = 0; i < MaxCellCount; i++)
                {
                    GameObject g = Instantiate(cellPrefab);
                    g.transform.SetParent(layoutGroup.transform, false);
                    cells.Add(g);
                }
            }

            // DMからフィルタソートを取得
            FilterSorterQuery query = FilterSorterDM.GetFilterSorterQuery(FilterSorterScene.ContentBoardList);
            cardListControlButton.Initialize(FilterSorterScene.ContentBoardList, query, OnCloseCardFilterDialog, OnCloseCardFilterDialog);
            // The stored query is applied right away. This builds adaptors and shows the current
            // page, which the card jump below needs.
            OnCloseCardFilterDialog(query);

            if (lastReadStoryCardId != 0)
            {
                // The ID is cleared after the jump, so later loads stay on the current page.
                SetPage(GetPageIndexFromCardId(lastReadStoryCardId));
                RefreshPage();
                lastReadStoryCardId = 0;
            }

            // Swiping is enabled only when there is more than one page.
            swipeUmpire.IsEnable = MaxPageIndex > 0;
        }

        /// <summary>
        /// Awake時の処理を記述
        /// </summary>
        protected override void OnAwake()
        {
            // 各種イベントの登録
            nextButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnNextPage);
            // A rightward swipe goes to the previous page and a leftward swipe goes to the next.
            prevButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnPrevPage);
            swipeUmpire.AddEvent(SwipeGestureType.SwipeRight, OnPrevPage);
            swipeUmpire.AddEvent(SwipeGestureType.SwipeLeft, OnNextPage);
        }

        /// <summary>
        /// Cell内のボタンをクリックした時に起動
        /// </summary>
        /// <param name="adaptor">ボタンをクリックしたCellAdaptor</param>
        private void OnClickCard(IAdaptor adaptor)
        {
            // そのカードのSTILLの解放状態をみ取得する
            CellAdaptor<ContentBoardDM.CardContentThumbnail> contentBoardSelectCellAdaptor = adaptor as CellAdaptor<ContentBoardDM.CardContentThumbnail>;
            // The dialog gets a fresh memory holding only the tapped card's ID.
            IMemory param = new Memory();
            param.Set(ContentBoardDialogItem.CardIdParamKey, contentBoardSelectCellAdaptor.ValueObject.CardId);

            // パッケージのダウンロード
            string packageName = ContentBoardDM.GetStillPackageName(contentBoardSelectCellAdaptor.ValueObject.CardId);
            // The dialog opens only once the card's still package is downloaded or there is room
            // to download it.
            CheckDownloadableCapacity(packageName, () =>
            {
                FullScreenDialog.Open(AssetPath.ContentBoardDialogItemPath, param, p =>
                {
                    // When the dialog closes, the list is fetched again with the saved query and
                    // the tapped card's entry is replaced. If the card no longer matches,
                    // FirstOrDefault yields null and the adaptor receives null.
                    FilterSorterQuery query = FilterSorterDM.GetFilterSorterQuery(FilterSorterScene.ContentBoardList);
                    IList<ContentBoardDM.CardContentThumbnail> list = ContentBoardDM.GetCardList(query);
                    ContentBoardDM.CardContentThumbnail newCard = list.FirstOrDefault(x => x.CardId == contentBoardSelectCellAdaptor.ValueObject.CardId);
                    contentBoardSelectCellAdaptor.UpdateValueObject(newCard);
                });
            });
        }

        /// <summary>
        /// 絞り込み、並び絞りダイアログの閉じたときに呼ばれるメソッド
        /// </summary>
        /// <param name="cardQuery">絞り込み、並び順の状態 </param>
        private void OnCloseCardFilterDialog(FilterSorterQuery cardQuery)
        {
            // カード・カードボード絞り込み、並び順の状態をDMに保管する
            FilterSorterDM.SaveFilterSorterQuery(FilterSorterScene.ContentBoardList, cardQuery);

            // 状態より表示するカードをDMよりうけとる
            IList<ContentBoardDM.CardContentThumbnail> cardList = ContentBoardDM.GetCardList(cardQuery);

            // AdaptorListを作製しなおす
            adaptors = CellAdaptor<ContentBoardDM.CardContentThumbnail>.CreateAdaptorList(cardList, OnClickCard);

            // The previous PageIndex is kept but clamped, because the new list may have fewer
            // pages.
            SetPage(PageIndex);
            RefreshPage();
        }

        /// <summary>
        /// 次のページを表示する
        /// </summary>
        private void OnNextPage()
        {
            // ダイアログ起動時は抜ける
            if (Base.ExistAnyDialog())
            {
                return;
            }
            SetPage(PageIndex + 1);
            RefreshPage();
        }

        /// <summary>
        /// 前のページを表示する
        /// </summary>
        private void OnPrevPage()
        {
            // ダイアログ起動時は抜ける
            if (Base.ExistAnyDialog())
            {
                return;
            }
            SetPage(PageIndex - 1);
            RefreshPage();
        }

        /// <summary>
        /// 指定したページを表示する設定にする。
        /// </summary>
        /// <param name="nextIndex">指定するページ番号</param>
        private void SetPage(int nextIndex)
        {
            // A page past the data snaps to the last page. With 20 cards, page 2 needs 42 cards,
            // more than 20, so it becomes MaxPageIndex 1. The last partial page also takes this
            // branch (page 1 needs 28) and still lands on 1.
            if (adaptors.Count < MaxCellCount * (nextIndex + 1))
            {
                nextIndex = MaxPageIndex;
            }

            if (nextIndex < 0)
            {
                // A negative request, such as going back from page 0, becomes 0.
                nextIndex = 0;
            }

            if (this.nextButton != null)
            {
                // Next can be clicked only before the last page, and previous only after the
                // first.
                nextButton.Clickable = nextIndex < MaxPageIndex;
            }

            if (this.prevButton != null)
            {
                prevButton.Clickable = nextIndex > 0;
            }
            PageIndex = nextIndex;
        }

        /// <summary>
        /// ページを再表示する。
        /// </summary>
        private void RefreshPage()
        {
            // ページを表示できない状態に場合には抜ける
            if (adaptors == null)
            {
                return;
            }
           
            for (int i = 0; i < MaxCellCount; i++)
            {
                // Cell i shows item PageIndex*14+i; on page 1, cell 0 shows item 14.
                int index = PageIndex * MaxCellCount + i;
                if (index < adaptors.Count)
                {
                    cells[i].GetComponent<ICell>().RebindAdaptor(adaptors[index]);
                }
                else
                {
                    // Cells past the end of the list are bound to null.
                    cells[i].GetComponent<ICell>().RebindAdaptor(null);
                }
                cells[i].GetComponent<ICell>().OnUpdateCell();
            }

            // The page number is shown one-based, for example 2/3.
            pageText.text = string.Format("{0}/{1}", PageIndex + 1, MaxPageIndex + 1);
        }

        /// <summary>
        /// カードのIDからほしいページのIndexを求める
        /// </summary>
        /// <param name="cardId">カードID</param>
        /// <returns>ページIndex</returns>
        private int GetPageIndexFromCardId(int cardId)
        {
            // カードを表示できない状態に場合には抜ける
            if (adaptors == null || cardId == 0)
            {
                return 0;
            }

            for (int i = 0; i < adaptors.Count; i++)
            {
                // The first matching card decides the page: position 20 gives 20/14 = 1, which is
                // the second page.
                if (adaptors[i].ValueObject.CardId == cardId)
                {
                    int index = i / MaxCellCount;
                    return Mathf.Max(0, index);
                }
            }

            // 見つからなければ最初のページ
            return 0;
        }

        /// <summary>
        /// 空き容量のチェックと、容量不足の場合の通知を行います。
        /// </summary>
        /// <param name="packageKey">パッケージのキー</param>
        /// <param name="callback">チェック処理完了で呼ばれます。空き容量不足が発覚した場合には呼ばれません。</param>
        private void CheckDownloadableCapacity(string packageKey, Action callback)
        {
            // A package already on the device skips the capacity check.
            if (PackageManager.IsPackageDownloaded(packageKey))
            {
                callback.NullSafeInvoke();
                return;
            }
            PackageManager.CheckDownloadableCapacity(packageKey, dlInfo =>
            {
                // ダウンロードに必要な容量が、空き容量を上回るか？
                if (dlInfo.DownloadCapacity > dlInfo.StorageCapacity)
                {
                    // 空き容量不足を通知して、タイトルに戻る
                    MessageDialog.Open(ContentBoardDM.GetLowDiskSpaceDialogTitle(), ContentBoardDM.GetLowDiskSpaceDialogMessage(), CommonDialog.DialogAttribute.YesButton, (type, memory) =>
                    {
                        // When the download needs more space than is free, the callback never
                        // runs, and confirming the dialog returns to the title.
                        Transition.BackToTitle();
                    });
                    return;
                }
                callback.NullSafeInvoke();
            });
        }
    }
}
