/*
 * Runs a paged notice dialog with three tabs (info, update, bug), each with its own unread badge
 * and an empty-list message. LoadDM fetches the info category first, and LoadAssets then preloads
 * the banner textures of that result, so LoadAssets depends on LoadDM having finished. A tab
 * change or page change refetches the list, clears the old banners from AssetCache, preloads the
 * new ones behind a guarded loading screen, and only then rebuilds the list. noticeListInfo and
 * bannerList are the shared state that these paths replace. OnClose releases the banners and the
 * cells.
 */
using Jigbox.Delegatable;
using Penguin.View.Common;
using Penguin.AsyncRunner;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Jigbox.Components;
using Penguin.View.Common;
using Penguin.View.Common.Scroll;
using Penguin.View.Common.Dialog;
using Penguin.Extends;
using Penguin.Loader;
using System.Linq;
using System.Collections.Generic;

namespace Penguin.View.Notice
{
    public sealed class NoticeDialogItem : CommonDialogItemBase
    {
        [UnityEngine.SerializeField]
        private PenguinScrollList scrollRect;
        [UnityEngine.SerializeField]
        private Jigbox.Components.ToggleGroup tabGroup;
        [UnityEngine.SerializeField]
        private UnityEngine.RectTransform[] unreadTransforms;
        [UnityEngine.SerializeField]
        private LocalizedText[] unreadTexts;
        [UnityEngine.SerializeField]
        private Pager pager;
        [UnityEngine.SerializeField]
        private LocalizedText messageText;

        /// <summary>
        /// Holds the most recently fetched page for the active category. It is replaced on every
        /// tab or page change and read by ReloadUI, ReloadMessage and the read marking.
        /// </summary>
        private NoticeDM.NoticeListInfo noticeListInfo;
        /// <summary>
        /// Holds the distinct non-null banner paths of the current list, kept so that exactly these
        /// entries can be cleared from AssetCache before the list is replaced or the dialog closes.
        /// </summary>
        private string[] bannerList;

        /// <summary>
        /// These indices must match the toggle order in tabGroup. UpdateAllUnreadCount uses the
        /// same positions, 0 to 2, in unreadTexts and unreadTransforms.
        /// </summary>
        private const int InfoTabIndex = 0;
        private const int UpdateTabIndex = 1;
        private const int BugTabIndex = 2;

        public override CommonDialog.DialogAttribute Attribute
        {
            get
            {
                return CommonDialog.DialogAttribute.CloseButton | CommonDialog.DialogAttribute.HorizonExLarge;

            }
        }

        public override string Title
        {
            get { return LocaleDM.GetText("notice", "ui_View_Notice_NoticeDialogItem_1"); }
        }

        /// <summary>
        /// The completer finishes only inside the fetch callback, after the UI and the empty
        /// message have been built from the info category.
        /// </summary>
        public override ICompleter LoadDM()
        {
            return new Completer(complete =>
            {


                //メニュー表示時に情報お知らせを取得
                NoticeDM.FetchNoticeListInfo(NoticeCategory.Info, (newNoticeListInfo) =>
                {
                    noticeListInfo = newNoticeListInfo;

                    //UI更新
                    ReloadUI();
                    // タブが非アクティブの時にメッセージを先に表示
                    ReloadMessage(NoticeCategory.Info);

                    complete.NullSafeInvoke();
                },
                SystemMessageDialog.NeedUpdateAssetError);

            });
        }

        /// <summary>
        /// Must run after LoadDM has set noticeListInfo. For example, banner paths A, null, A, B
        /// give bannerList {A, B}. Returning null means there is nothing to wait for.
        /// </summary>
        public override IAsyncOperation LoadAssets()
        {
            //バナー画像のロードと画面への適用
            bannerList = noticeListInfo.Notices
                .Select(x => x.NoticeListBannerPath).Where(x => x != null).Distinct().ToArray();
            if (bannerList.Length > 0)
            {
                return Penguin.Loader.AssetLoader.PreloadAll<UnityEngine.Texture2D>(bannerList);
            }
            return null;
        }

        /// <summary>
        /// Setting bannerList to null after clearing keeps a later close or tab change from
        /// clearing the same entries again.
        /// </summary>
        public override void OnClose()
        {
            //バナー画像のキャッシュを削除
            if (bannerList != null && bannerList.Length > 0)
            {
                AssetCache.Clear(bannerList);
                bannerList = null;
            }

            //スクロールのセルをクリア
            scrollRect.ClearAllCells();

        }

        protected override void OnAwake()
        {
            //タブの初期化
            tabGroup.OnActiveToggleChangedDelegates.Add(OnActiveTabChanged);

            //ページャ初期化
            pager.Setup(OnPageChange, 1,1);
        }

        [AuthorizedAccess]
        protected void OnActiveTabChanged()
        {
            // Info is the default, so index 0 and any index other than 1 or 2 both map to the info
            // category.
            var category = NoticeCategory.Info;

            switch (tabGroup.ActiveToggleIndex)
            {
                case UpdateTabIndex:
                    category = NoticeCategory.Update;
                    break;
                case BugTabIndex:
                    category = NoticeCategory.Bug;
                    break;
            }

            Loading.Show(Loading.LoadingType.GuardedText);
            NoticeDM.FetchNoticeListInfo(category, (newNoticeListInfo) =>
           {

               // バナー画像のアンロード
               if (bannerList != null && bannerList.Length > 0)
               {
                   AssetCache.Clear(bannerList);
                   bannerList = null;
               }

               noticeListInfo = newNoticeListInfo;

               //バナー画像のロードと画面への適用
               bannerList = noticeListInfo.Notices
                   .Select(x => x.NoticeListBannerPath).Where(x => x != null).Distinct().ToArray();

               // When no notice has a banner, preloading is skipped and the UI is rebuilt at once.
               // The loading screen is hidden on both paths.
               if (bannerList.Length == 0)
               {
                   Loading.Hide(Loading.LoadingType.GuardedText);

                   //UI更新
                   ReloadUI();

                   ReloadMessage(category);

                   return;
               }

               // The list is rebuilt only after the textures are preloaded, so the cells are
               // created once their banners are in the cache.
               AssetLoader.PreloadAll<UnityEngine.Texture2D>(bannerList, () =>
               {
                   Loading.Hide(Loading.LoadingType.GuardedText);

                   //UI更新
                   ReloadUI();

                   ReloadMessage(category);
               });

           },
    SystemMessageDialog.NeedUpdateAssetError);

        }

        /// <summary>
        /// Only counts of 1 or more show the badge with the number, for example 3 gives "3". A
        /// count of 0 or less hides the badge.
        /// </summary>
        protected void ApplyUnreadCount(int index, int count)
        {
            if (count >= 1)
            {
                unreadTexts[index].text = count.ToString();
                unreadTransforms[index].gameObject.SetActive(true);
            }
            else
            {
                unreadTransforms[index].gameObject.SetActive(false);
            }
        }

        protected void UpdateAllUnreadCount()
        {
            // Indexing the dictionary requires an entry for each of the three categories.
            var newArrivalsCounts = noticeListInfo.NewArrivalsCounts;
            ApplyUnreadCount(0, newArrivalsCounts[NoticeCategory.Info]);
            ApplyUnreadCount(1, newArrivalsCounts[NoticeCategory.Update]);
            ApplyUnreadCount(2, newArrivalsCounts[NoticeCategory.Bug]);
        }

        protected void ReloadUI()
        {
            //セルの高さを記事ごとに決められた高さに変更
            scrollRect.ListView.CellSize = noticeListInfo.MainContentHeight
                + NoticeDialogItemContent.HeightWithoutMainContent;

            IList<CellAdaptor<NoticeDM.Notice>> newCellList = CellAdaptor<NoticeDM.Notice>.CreateAdaptorList(
                noticeListInfo.Notices,
                OnNoticeContentClick
                );

            //ページャをセット
            pager.SetPage(noticeListInfo.CurrentPage, noticeListInfo.PageCount);

            //NoticeListInfoをセットしておく
            foreach (CellAdaptor<NoticeDM.Notice> adaptor in newCellList)
            {
                // Each adaptor carries the whole list info under NoticeListParamKey, so a cell can
                // read list-wide values along with its own notice.
                adaptor.AddParameter(NoticeDialogItemContent.NoticeListParamKey, noticeListInfo);
            }

            //セルに値（Notice)をセットして適用し、リストビューに表示
            scrollRect.BindAdaptors(newCellList);

            //スクロールリストをトップにスクロールさせる
            scrollRect.JumpByIndex(0);


            //未読数を表示、ゼロなら非表示
            UpdateAllUnreadCount();
        }

        /// <summary>
        /// The category's empty text is always set, but it is shown only when the fetched list has
        /// no notices.
        /// </summary>
        protected void ReloadMessage(NoticeCategory category)
        {
            //記事がない場合は，ない旨をセット
            messageText.text = NoticeDM.GetEmptyText(category);

            //記事がなかったら、記事なしのテキストを表示
            messageText.gameObject.SetActive(noticeListInfo.Notices.Count == 0);
        }

        /// <summary>
        /// Opens the detail dialog for the clicked notice, then marks that notice as read against
        /// the current list info.
        /// </summary>
        private void OnNoticeContentClick(IAdaptor adaptor)
        {
            var noticeCellAdaptor = adaptor as CellAdaptor<NoticeDM.Notice>;


            //dialogpathに飛ぶ
            CommonDialog.Open(AssetPath.NoticeDetailDialogItemPath,
                NoticeDetailDialogItem.CreateDialogParameter(noticeCellAdaptor.ValueObject));

            //既読処理
            NoticeDM.ReadNotice(noticeListInfo, noticeCellAdaptor.ValueObject);
        }

        private void OnPageChange()
        {
            Loading.Show(Loading.LoadingType.GuardedText);
            // pager.CurrentPage already holds the page the user chose. The current list info is
            // passed along with it to the page move.
            NoticeDM.MovePage(pager.CurrentPage, noticeListInfo, (newNoticeListInfo) =>
            {

                // バナー画像のアンロード
                if (bannerList != null && bannerList.Length > 0)
                {
                    AssetCache.Clear(bannerList);
                    bannerList = null;
                }

                noticeListInfo = newNoticeListInfo;

                //バナー画像のロードと画面への適用
                bannerList = noticeListInfo.Notices
                    .Select(x => x.NoticeListBannerPath).Where(x => x != null).Distinct().ToArray();
                
                if(bannerList.Length == 0)
                {
                    Loading.Hide(Loading.LoadingType.GuardedText);

                    //UI更新
                    ReloadUI();

                    return;
                }

                AssetLoader.PreloadAll<UnityEngine.Texture2D>(bannerList, () =>
                {
                    Loading.Hide(Loading.LoadingType.GuardedText);

                //UI更新
                ReloadUI();
                });

            },
                SystemMessageDialog.NeedUpdateAssetError);
        }



    }
}
