/*
 * Turns server notice data into view models for a paged notice list, single notices and appeal
 * notices, and expands the inline tags in their text. The public fetch methods send API requests
 * and pass their results through the private FetchNoticeListInfo, which builds an immutable
 * NoticeListInfo. Paging and read marks produce new NoticeListInfo objects that carry over the
 * read IDs and fetch timestamps from the previous one. Appeal notices come from the shared home
 * state and are filtered against a comma-separated ID list kept in local storage. Raw notice text
 * is converted by replacing date and duration tags with localized strings, then splitting it into
 * text and card parts.
 */
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;
using SelmeVel;
using SelmeVel.SVAPI;
using SelmeVel.Structure;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Text.RegularExpressions;

namespace Penguin.DM {
    public static partial class NoticeDM {
        /// <summary>
        /// Separator for the disabled appeal ID list in local storage. DisableAppealNotice writes
        /// with it and GetDisabledAppealNoticeIds reads with it, so both must use the same
        /// character.
        /// </summary>
        private static readonly char DisabledAppealNoticeSeparator = ',';

        /// <summary>
        /// Snapshot of one fetched page of a category. It is never changed in place: ReadNotice
        /// returns a new instance instead.
        /// </summary>
        public class NoticeListInfo {
            public IList<Notice> Notices { get; private set; }
            public NoticeCategory Category { get; private set; }
            public float MainContentHeight { get; private set; }
            public int CurrentPage { get; private set; }
            public int PageCount { get; private set; }
            public IDictionary<NoticeCategory, int> NewArrivalsCounts { get; private set; }
            public IList<int> ReadNoticeIds { get; private set; }
            public long LastFetchedAt { get; private set; }
            public long? PreLastFetchedAt { get; private set; }

            public NoticeListInfo(IList<Notice> notices, NoticeCategory category, int currentPage, int pageCount, IDictionary<NoticeCategory, int> newArrivalsCounts, IList<int> readNoticeIds, long lastFetchedAt, long? preLastFetchedAt) {
                Notices = notices;
                Category = category;
                // The category's setting master supplies the height, and multiplying by 1f
                // converts it to float.
                MainContentHeight = NoticeCategorySettingMaster.Get(category).MainContentHeight * 1f;
                CurrentPage = currentPage;
                PageCount = pageCount;
                NewArrivalsCounts = newArrivalsCounts;
                ReadNoticeIds = readNoticeIds;
                LastFetchedAt = lastFetchedAt;
                PreLastFetchedAt = preLastFetchedAt;
            }
        }

        /// <summary>
        /// One notice as shown in the list or detail view. The summary and detail stay raw and are
        /// expanded on demand by GetSummaryText and GetNoticeDetail.
        /// </summary>
        public class Notice {
            public int NoticeId { get; private set; }
            public string TitleText { get; private set; }
            public string RawSummary { get; private set; }
            public string RawDetail { get; private set; }
            public string PublishedDateText { get; private set; }
            public string LinkUrl { get; private set; }
            public bool IsNewArrivals { get; private set; }
            public NoticeDestination? Destination { get; private set; }
            public int? DestinationId { get; private set; }
            public string NoticeListBannerPath { get; private set; }
            public string NoticeDetailBannerPath { get; private set; }

            public Notice(int noticeId, string titleText, string rawSummary, string rawDetail, long publishedAt, string linkUrl, bool isNewArrivals, NoticeDestination? destination, int? destinationId, string noticeListBannerPath, string noticeDetailBannerPath) {
                NoticeId = noticeId;
                TitleText = titleText;
                RawSummary = rawSummary;
                RawDetail = rawDetail;
                LinkUrl = linkUrl;
                IsNewArrivals = isNewArrivals;
                Destination = destination;
                DestinationId = destinationId;
                NoticeListBannerPath = noticeListBannerPath;
                NoticeDetailBannerPath = noticeDetailBannerPath;

                // The published date is formatted once, here, in local time, using a localized
                // format string as the pattern for string.Format.
                DateTimeOffset publishedAtDate = TimeDM.ToLocalTime(publishedAt);
                string dateFormat = LocaleDM.GetText("notice", "m_notice_published_date");
                PublishedDateText = string.Format(dateFormat, publishedAtDate);
            }
        }

        public class AppealNotice {
            public int AppealNoticeId { get; private set; }
            public string Title { get; private set; }
            public string RawContent { get; private set; }
            public string AppealNoticeBannerPath { get; private set; }

            public AppealNotice(int appealNoticeId, string title, string rawContent, string bannerPath) {
                Title = title;
                AppealNoticeId = appealNoticeId;
                RawContent = rawContent;
                AppealNoticeBannerPath = bannerPath;
            }
        }

        /// <summary>
        /// Plain text segment produced by ConvertNoticeDetail between card tags.
        /// </summary>
        public class NoticeTextDetail : INoticeDetail {
            public string Text { get; private set; }

            public NoticeTextDetail(string text) {
                Text = text;
            }
        }

        /// <summary>
        /// Card segment produced by ConvertNoticeDetail for a card tag, holding the card's display
        /// data.
        /// </summary>
        public class NoticeCardDetail : INoticeDetail {
            public string Title { get; private set; }
            public string CenterImagePath { get; private set; }
            public AppealCard CardDetail { get; private set; }

            public NoticeCardDetail(int cardMasterId) {
                var cardTagDetail = CardNoticeMaster.Get(cardMasterId);
                CardDetail = new AppealCard(cardMasterId);
                Title = ItemDM.GetCardItemNameWithRarity(CardDetail.RarityName, CardDetail.IdolName, CardDetail.CardName);
                // The card notice master row may be absent, in which case the center image path is
                // null while the rest of the card data is still filled.
                CenterImagePath = cardTagDetail?.CenterImageAssetPath;
            }
        }

        /// <summary>
        /// Display data for one card, collected from several masters and taken at its maximum
        /// status.
        /// </summary>
        public class AppealCard {
            public CardImage CardImageBefore { get; private set; }
            public CardImage CardImageAfter { get; private set; }
            public string RarityName { get; private set; }
            public string CardName { get; private set; }
            public string IdolName { get; private set; }
            public string SkillDetail { get; private set; }
            public string LeaderSkillDetail { get; private set; }
            public string PerformanceDetail { get; private set; }

            public AppealCard(int cardMasterId) {
                var cardMaster = CardMaster.Get(cardMasterId);
                var idolMaster = IdolMaster.Get(cardMaster.IdolId);
                var cardMaxStatus = CardStatusDM.GetCardMaxStatus(cardMasterId);
                var raritySettingMaster = CardRaritySettingMaster.Get(cardMaster.Rarity);

                // Step1 and Step2 give the card's two image stages, stored as before and after
                // images.
                CardImageBefore = new CardImage(cardMasterId, CardImageStep.Step1);
                CardImageAfter = new CardImage(cardMasterId, CardImageStep.Step2);

                RarityName = raritySettingMaster.RarityText;
                CardName = cardMaster.Name;
                IdolName = idolMaster.Name;
                
                SkillDetail = null;
                // A card without a follower skill keeps SkillDetail null. Otherwise the
                // description is looked up at the rarity's maximum skill level.
                if (cardMaster.FollowerSkillId.HasValue) {
                    CardFollowerSkillMaster.Row followerDetail = CardFollowerSkillMaster.Get(cardMaster.FollowerSkillId.Value, raritySettingMaster.MaxSkillLevel);
                    SkillDetail = followerDetail.Description;
                }
                LeaderSkillDetail = cardMaster.LeaderSkillId.HasValue ? CardLeaderSkillMaster.Get(cardMaster.LeaderSkillId.Value).Description : null;

                // Performance text is a localized template filled with total ability and the three
                // ability values from the card's max status.
                PerformanceDetail = LocaleDM.GetText("notice", "ui_View_Notice_performance_dedail", cardMaxStatus.TotalAbility, cardMaxStatus.Ability1, cardMaxStatus.Ability2, cardMaxStatus.Ability3);
            }
        }

        #region 
        /// <summary>
        /// The request is sent even when callback is null; the null check only skips building the
        /// Notice from the response.
        /// </summary>
        public static void FetchNotice(int noticeId, Action<Notice> callback) {
            var api = new FetchNotice();
            var req = new FetchNoticeRequest(noticeId);
            api.Send(req, (FetchNoticeResponse res) => {
                if (callback == null) {
                    return;
                }
                callback(new Notice(res.Notice.NoticeId, res.Notice.Title, res.Notice.Summary, res.Notice.Detail, res.Notice.PublishedAt, res.Notice.LinkUrl, res.Notice.IsNewArrivals, res.Notice.Destination, res.Notice.DestinationId, res.Notice.NoticeListBannerPath, res.Notice.NoticeDetailBannerPath));
            });
        }

        /// <summary>
        /// Starts a list at page 1 with no fetch timestamps. Passing a null current list makes the
        /// private overload start an empty read list and take PreLastFetchedAt from the response.
        /// </summary>
        public static void FetchNoticeListInfo(NoticeCategory category, Action<NoticeListInfo> onSuccess, Action onUpdateAsset) {
            var request = new FetchNoticeListInfoRequest(PlatformDM.GetPlatform(), category, 1, null, null);
            FetchNoticeListInfo(request, null, onSuccess, onUpdateAsset);
        }

        /// <summary>
        /// Requests another page of the same category and keeps read IDs and PreLastFetchedAt from
        /// currentNoticeListInfo. Example with PageCount 3: page 4 wraps to 1 and is sent with a
        /// null lastFetchedAt, while page 2 is sent with the current LastFetchedAt.
        /// </summary>
        public static void MovePage(int page, NoticeListInfo currentNoticeListInfo, Action<NoticeListInfo> onSuccess, Action onUpdateAsset) {
            var targetPage = page;

            if (targetPage > currentNoticeListInfo.PageCount) {
                // reached last page: move to first page
                targetPage = 1;
            }

            long? lastFetchedAt = currentNoticeListInfo.LastFetchedAt;
            if (targetPage == 1) {
                // reached first page: move to latest data
                lastFetchedAt = null;
            }

            // PreLastFetchedAt always comes from the current info, so it stays as first received
            // across page moves.
            var request = new FetchNoticeListInfoRequest(PlatformDM.GetPlatform(), currentNoticeListInfo.Category, targetPage, lastFetchedAt, currentNoticeListInfo.PreLastFetchedAt);
            FetchNoticeListInfo(request, currentNoticeListInfo, onSuccess, onUpdateAsset);
        }

        /// <summary>
        /// Returns nothing at all when callback is null. Before the main-play tutorial is cleared
        /// it returns an empty list.
        /// </summary>
        public static void FetchAppealNotice(Action<IList<AppealNotice>> callback) {
            if (callback == null) {
                return;
            }

            if (!UserDM.IsTutorialMainPlayClear) {
                callback(new List<AppealNotice>());
                return;
            }

            var appealNotices = State.Inst.HomeState.AppealNotices;
            var currentDisabledNoticeIds = GetDisabledAppealNoticeIds();
            // Stored disabled IDs are kept only if they still exist in the current appeal list.
            // Intersect also drops duplicates. The query is deferred and is evaluated again by
            // each Count, Select and Contains below.
            var excludedIds = currentDisabledNoticeIds.Intersect(appealNotices.Select(x => x.AppealNoticeId));
            // DBからは削除されているが端末ローカルには残っているkeyをクリアしておく
            if (excludedIds.Count() != currentDisabledNoticeIds.Count) {
                // Example: stored "3,7" with only appeal 7 present gives one match against two
                // stored IDs, so storage is rewritten as "7".
                string[] ids = excludedIds.Select(x => x.ToString()).ToArray();
                string saveText = string.Join(DisabledAppealNoticeSeparator.ToString(), ids);
                PeLocalStorage.NoticeDisabledAppealNotice = saveText;
            }

            // データベースから取得したアピールのリストの中から、次の条件を満たすものの情報を返す
            // - ユーザーが「次回表示しない」を選択していないもの
            var notices = appealNotices
                .Where(x => !excludedIds.Contains(x.AppealNoticeId))
                .Select(x => new AppealNotice(x.AppealNoticeId, x.Title, x.Content, x.BannerPath))
                .ToList();
            // The list is returned synchronously from the shared home state; no request is sent.
            callback(notices);
        }

        /// <summary>
        /// Marks a notice as read locally. If it is already read, the same instance is returned.
        /// Otherwise a new info is returned with a copied read list plus this ID, and all other
        /// fields are shared.
        /// </summary>
        public static NoticeListInfo ReadNotice(NoticeListInfo noticeListInfo, Notice notice) {
            if (noticeListInfo.ReadNoticeIds.Contains(notice.NoticeId)) {
                return noticeListInfo;
            }

            var newReadNoticeIds = new List<int>(noticeListInfo.ReadNoticeIds);
            newReadNoticeIds.Add(notice.NoticeId);

            return new NoticeListInfo(noticeListInfo.Notices, noticeListInfo.Category, noticeListInfo.CurrentPage, noticeListInfo.PageCount, noticeListInfo.NewArrivalsCounts, newReadNoticeIds, noticeListInfo.LastFetchedAt, noticeListInfo.PreLastFetchedAt);
        }

        /// <summary>
        /// Appends the ID to the stored list, compared as a string, and skips duplicates. With
        /// nothing stored, Split on an empty string yields one empty entry, so disabling appeal 5
        /// saves ",5". GetDisabledAppealNoticeIds later skips the empty part because it fails
        /// int.TryParse.
        /// </summary>
        public static void DisableAppealNotice(AppealNotice notice) {
            // 前回までに選択し保存されている文言を取得
            string currentString = PeLocalStorage.NoticeDisabledAppealNotice ?? String.Empty;
            // 文言を分割したリストを作る
            var currentIds = currentString.Split(DisabledAppealNoticeSeparator).ToList();
            // 文言に現在選択しているアピールがすでに含まれている場合、処理を飛ばす
            if (currentIds.Contains(notice.AppealNoticeId.ToString())) {
                return;
            }

            // 保存する文言を作ってローカルに保存
            currentIds.Add(notice.AppealNoticeId.ToString());
            currentString = string.Join(DisabledAppealNoticeSeparator.ToString(), currentIds.ToArray());
            PeLocalStorage.NoticeDisabledAppealNotice = currentString;
        }

        /// <summary>
        /// A notice counts as new only if the server flagged it and it has not been read through
        /// ReadNotice in this list's read IDs.
        /// </summary>
        public static bool IsNewArrivalsNotice(NoticeListInfo noticeListInfo, Notice notice) {
            return notice.IsNewArrivals && !noticeListInfo.ReadNoticeIds.Contains(notice.NoticeId);
        }

        public static string GetSummaryText(Notice notice) {
            var rawText = notice.RawSummary;
            return ConvertRawText(rawText);
        }

        public static List<INoticeDetail> GetNoticeDetail(Notice notice) {
            var rawText = notice.RawDetail;
            return ConvertNoticeDetail(rawText);
        }

        public static List<INoticeDetail> GetAppealNoticeDetail(AppealNotice notice) {
            var rawText = notice.RawContent;
            return ConvertNoticeDetail(rawText);
        }

        /// <summary>
        /// Update and Bug have their own empty-list messages. Every other category, Info included,
        /// gets the third message.
        /// </summary>
        public static string GetEmptyText(NoticeCategory category) {
            switch (category) {
            case NoticeCategory.Update:
                return LocaleDM.GetText("notice", "ui_View_Notice_NoticeDialog_Message_1");
            case NoticeCategory.Bug:
                return LocaleDM.GetText("notice", "ui_View_Notice_NoticeDialog_Message_2");
            default:
                return LocaleDM.GetText("notice", "ui_View_Notice_NoticeDialog_Message_3");
            }
        }

        /// <summary>
        /// Destinations other than these four have no button text and get an empty string.
        /// </summary>
        public static string GetTransitionButtonText(NoticeDestination destination) {
            switch (destination) {
            case NoticeDestination.Event:
                return LocaleDM.GetText("notice", "ui_View_Notice_NoticeDialog_Button_1");
            case NoticeDestination.LiveCampaign:
                return LocaleDM.GetText("notice", "ui_View_Notice_NoticeDialog_Button_2");
            case NoticeDestination.Gacha:
                return LocaleDM.GetText("notice", "ui_View_Notice_NoticeDialog_Button_3");
            case NoticeDestination.Shop:
                return LocaleDM.GetText("notice", "ui_View_Notice_NoticeDialog_Button_4");
            default:
                return string.Empty;
            }
        }

        /// <summary>
        /// Replaces the live select state with a campaign live. It keeps the previous difficulty
        /// when a state exists and otherwise uses Easy.
        /// </summary>
        public static void CreateCampaignLiveSelectState(int liveId) {
            var difficultly = State.Inst.LiveSelectState != null ? State.Inst.LiveSelectState.Difficulty : LiveDifficulty.Easy;
            State.Inst.LiveSelectState = new LiveSelectState(liveId, LiveCategory.Campaign, difficultly);
        }
        #endregion

        #region Private メソッド
        /// <summary>
        /// Replaces each self-closing date or duration tag with a localized string, and leaves all
        /// other text as it is. A tag with an empty or unparsable number makes the replacement
        /// throw.
        /// </summary>
        private static string ConvertRawText(string raw) {
            raw = Regex.Replace(raw, @"<(date|duration) value=""([0-9]*)"" />", (m) => {
                long unixTime;
                if (!long.TryParse(m.Groups[2].Value, out unixTime)) {
                    throw new System.Exception("long.TryParse failure");
                }

                switch (m.Groups[1].Value) {
                case "date":
                    return GetDateString(unixTime);
                case "duration":
                    return GetDurationString(unixTime);
                default:
                    throw new System.Exception("Regex.Replace error");
                }
            });

            return raw;
        }

        private static List<INoticeDetail> ConvertNoticeDetail(string raw) {
            raw = ConvertRawText(raw);

            var riplaceChar = '\u0007';
            var contents = new List<INoticeDetail>();
            var dict = new Dictionary<int, INoticeDetail>();

            // index counts every card tag, including ones whose number fails to parse, so that it
            // matches the position of the segment that precedes each marker.
            int index = 0;
            raw = Regex.Replace(raw, @"<(card) value=""([0-9]*)"" />", (m) => {
                long masterId;
                if (!long.TryParse(m.Groups[2].Value, out masterId)) {
                    PeLogger.Error("Invalid value used in Notice tag");
                    index++;
                    // An unparsable tag still becomes a marker and uses up an index, but no detail
                    // is stored for it, so the text on both sides stays separate.
                    return riplaceChar.ToString();
                }

                switch (m.Groups[1].Value) {
                case "card":
                    var card = GetNoticeCardDetail(masterId);
                    if (card != null) {
                        dict.Add(index++, card);
                    } else {
                        index++;
                    }                                        
                    break;
                default:
                    throw new System.Exception("Regex.Replace error");
                }

                return riplaceChar.ToString();
            });

            // Segment i is the text before marker i, so the card for tag i is added right after
            // it. Empty segments, such as those between adjacent tags, are skipped while their
            // cards are still added.
            var splittedTexts = raw.Split(riplaceChar);
            for (int i = 0; i < splittedTexts.Length; i++) {
                if (!string.IsNullOrEmpty(splittedTexts[i])) {
                    contents.Add(new NoticeTextDetail(splittedTexts[i]));
                }

                if (dict.ContainsKey(i)) {
                    contents.Add(dict[i]);
                }
            }

            return contents;
        }

        /// <summary>
        /// Formats the absolute time in local time using the localized date pattern.
        /// </summary>
        private static string GetDateString(long unixTime) {
            return string.Format(LocaleDM.GetText("notice", "m_notice_param_date"), TimeDM.ToLocalTime(unixTime));
        }

        /// <summary>
        /// Rounds the remaining time up to its largest nonzero unit and shows only that unit.
        /// Examples: 1 day 3 hours gives ceil(1.125) = 2 days, 2 h 10 min gives 3 hours, and 5 min
        /// 20 s gives 6 minutes. For 23 h 30 min, rounding gives 24 hours, which becomes 1 day, so
        /// the day text is used with 1.
        /// </summary>
        private static string GetDurationString(long unixTime) {
            var remainingTime = TimeDM.GetRemainingTime(unixTime);

            if (remainingTime.Days > 0) {
                remainingTime = TimeSpan.FromDays(System.Math.Ceiling(remainingTime.TotalDays));
            } else if (remainingTime.Hours > 0) {
                remainingTime = TimeSpan.FromHours(System.Math.Ceiling(remainingTime.TotalHours));
            } else {
                remainingTime = TimeSpan.FromMinutes(System.Math.Ceiling(remainingTime.TotalMinutes));
            }

            // The checks are made again after rounding because rounding up can carry into the next
            // unit.
            if (remainingTime.Days > 0) {
                return string.Format(LocaleDM.GetText("notice", "m_notice_param_duration_day"), remainingTime.Days);
            }

            if (remainingTime.Hours > 0) {
                return string.Format(LocaleDM.GetText("notice", "m_notice_param_duration_hour"), remainingTime.Hours);
            }

            return string.Format(LocaleDM.GetText("notice", "m_notice_param_duration_minute"), remainingTime.Minutes);
        }

        /// <summary>
        /// Shared by the first fetch and page moves. currentNoticeListInfo decides whether read IDs
        /// and PreLastFetchedAt are new or carried over.
        /// </summary>
        private static void FetchNoticeListInfo(FetchNoticeListInfoRequest request, NoticeListInfo currentNoticeListInfo, Action<NoticeListInfo> callback, Action onUpdateAsset) {
            var api = new FetchNoticeListInfo();
            api.Send(request, (FetchNoticeListInfoResponse res) => {
                // When the local asset database is not the latest, the response is dropped and
                // onUpdateAsset is called instead of callback. onUpdateAsset is invoked without a
                // null check.
                if (!MasterData.IsLatestAssetDb) {
                    onUpdateAsset();
                    return;
                }

                if (callback == null) {
                    return;
                }

                IList<int> readNoticeIds;
                long? preLastFetchedAt;
                if (currentNoticeListInfo == null) {
                    readNoticeIds = new List<int>();
                    preLastFetchedAt = res.PreFetchedAt;
                } else {
                    readNoticeIds = currentNoticeListInfo.ReadNoticeIds;
                    preLastFetchedAt = currentNoticeListInfo.PreLastFetchedAt;
                }

                // Home unread counters are updated only for categories present in the response.
                // Missing categories keep their previous values.
                if (res.NewArrivalsCounts.ContainsKey(NoticeCategory.Info)) {
                    State.Inst.HomeState.NoticeInfoUnreadCount = res.NewArrivalsCounts[NoticeCategory.Info];
                }
                if (res.NewArrivalsCounts.ContainsKey(NoticeCategory.Update)) {
                    State.Inst.HomeState.NoticeUpdateUnreadCount = res.NewArrivalsCounts[NoticeCategory.Update];
                }
                if (res.NewArrivalsCounts.ContainsKey(NoticeCategory.Bug)) {
                    State.Inst.HomeState.NoticeBugUnreadCount = res.NewArrivalsCounts[NoticeCategory.Bug];
                }

                var notices = res.Notices.Select(notice => new Notice(notice.NoticeId, notice.Title, notice.Summary, notice.Detail, notice.PublishedAt, notice.LinkUrl, notice.IsNewArrivals, notice.Destination, notice.DestinationId, notice.NoticeListBannerPath, notice.NoticeDetailBannerPath)).ToList();

                // The category comes from the request, while the page data and the new
                // LastFetchedAt come from the response.
                callback(new NoticeListInfo(notices, request.Category, res.CurrentPage, res.PageCount, res.NewArrivalsCounts, readNoticeIds, res.FetchedAt, preLastFetchedAt));
            });
        }

        /// <summary>
        /// Parses the stored list and skips any part that is not an integer, such as the empty
        /// entry in ",5".
        /// </summary>
        private static IList<int> GetDisabledAppealNoticeIds() {
            string str = PeLocalStorage.NoticeDisabledAppealNotice ?? string.Empty;
            string[] strs = str.Split(DisabledAppealNoticeSeparator);
            List<int> ret = new List<int>();
            foreach (var v in strs) {
                int id;
                if (int.TryParse(v, out id)) {
                    ret.Add(id);
                }
            }
            return ret;
        }

        private static NoticeCardDetail GetNoticeCardDetail(long tagId) {
            // The tag number is cast to int for the master lookups. The result is never null here.
            return new NoticeCardDetail((int)tagId);
        }
        #endregion
    }
}
