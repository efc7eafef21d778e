/*
 * Turns the present list the server sends into pages the present box screen can show, and sends
 * receive requests for one present or for a whole page. RefreshPresentBox fetches the full list
 * into State.Inst.PresentAllList. Filtering, paging and the rebuild after each receive all go
 * through CreatePresentBox. CreatePresentBox reads only that cached list: it filters it by the
 * query's first PresentBox condition, slices out one page and maps each entry to a Present with a
 * localized name and description. The receive calls take the received ids out of the cached list
 * before rebuilding, so the new box no longer shows them.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using SelmeVel;
using SelmeVel.SVAPI;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    public static class PresentBoxDM
    {
        /// <summary>
        /// Holds one page of presents. CurrentPage is 1-based and already clamped to PageCount.
        /// UnreceivedCount is the size of the whole cached list before filtering. Query travels
        /// with the box so MovePage and the receive calls can rebuild the same filtered view.
        /// </summary>
        public class PresentBox
        {
            public List<Present> Presents { get; private set; }
            public int CurrentPage { get; private set; }
            public int PageCount { get; private set; }
            public int UnreceivedCount { get; private set; }
            public FilterSorterQuery Query { get; private set; }

            public PresentBox(
                List<Present> presents,
                int currentPage,
                int pageCount,
                int unreceivedCount,
                FilterSorterQuery query
                ) {
                Presents = presents;
                CurrentPage = currentPage;
                PageCount = pageCount;
                UnreceivedCount = unreceivedCount;
                Query = query;
            }
        }

        public class Present : IUserItem, IItem
        {
            public int Id { get; private set; }
            public ItemType ItemType { get; private set; }
            public int? ItemId { get; private set; }
            public string Name { get; private set; }
            public string ThumbnailAssetPath { get; private set; }
            public string InlineImageTag { get; private set; }
            public string ThumbnailBackgroundAssetPath { get; private set; }
            public int? Amount { get; private set; }
            public string Detail { get; private set; }
            public string Date { get; private set; }
            public long? ExpiredAt { get; private set; }
            public string Unit { get; private set; }
            public CardThumbnail Card { get; private set; }

            /// <summary>
            /// For a Card item, both itemId and grade must be non-null, because .Value on an empty
            /// nullable throws InvalidOperationException. For other item types they may be null and
            /// Card stays null.
            /// </summary>
            public Present(int id, ItemType itemType, int? itemId, string name, string thumbnailAssetPath, string inlineImageTag, int amount, string detail, long postedAt, long? expiredAt, int? grade) {
                Id = id;
                ItemType = itemType;
                ItemId = itemId;
                Name = name;
                ThumbnailAssetPath = thumbnailAssetPath;
                InlineImageTag = inlineImageTag;
                Amount = amount;
                Detail = detail;
                ExpiredAt = expiredAt;

                if (itemType == ItemType.Card) {
                    CardMaster.Row cardMasterRow = CardMaster.Get(itemId.Value);
                    Card = new CardThumbnail(cardMasterRow, grade.Value);
                }

                // ローカライズされた日付表示
                DateTimeOffset postedDate = TimeDM.ToLocalTime(postedAt);
                // postedAt is first converted through TimeDM.ToLocalTime, so the localized date
                // shows local time rather than the raw server value.
                Date = LocaleDM.GetText("present", "m_present_posted_date", postedDate);
                Unit = ItemDM.GetItemUnit(itemType);
                ThumbnailBackgroundAssetPath = Constant.ItemDefaultThumbnailBackgroundAssetPath;
            }
        }

        public static string GetReceiveMessageTitle() {
            return LocaleDM.GetText("present", "m_present_receive_title");
        }

        public static string GetReceiveErrorMessageTitle() {
            return LocaleDM.GetText("present", "ui_View_PresentBox_PresentBoxDialogItem_8");
        }
        
        public static string GetAllReceiveDialogTitle() {
            return LocaleDM.GetText("present", "ui_View_PresentBox_PresentBoxDialogItem_7");
        }

        /// <summary>
        /// When count is exactly PresentsPerPage, a second localized line is appended that is given
        /// the per-page limit. That is the case where a full page is about to be received.
        /// </summary>
        public static string GetAllReceiveDialogMessage(int count) {
            var result = LocaleDM.GetText("present", "ui_View_PresentBox_PresentBoxDialogItem_4", count);
            if (count == Constant.PresentsPerPage) {
                result += "\n" + LocaleDM.GetText("present", "ui_View_PresentBox_PresentBoxDialogItem_9", Constant.PresentsPerPage);
            }
            return result;
        }

        /// <summary>
        /// This is the only method here that reloads from the server. It replaces the whole cached
        /// list, then builds page 1 using the filter query FilterSorterDM has stored for the
        /// present box scene.
        /// </summary>
        public static void RefreshPresentBox(Action<PresentBox> callback) {
            var query = FilterSorterDM.GetFilterSorterQuery(FilterSorterScene.PresentBox);

            new FetchPresent().Send((res) => {
                State.Inst.PresentAllList = res.PresentItems;

                var presentBox = CreatePresentBox(1, query);

                callback(presentBox);
            });
        }

        /// <summary>
        /// This method and MovePage make no request. They rebuild from whatever
        /// State.Inst.PresentAllList holds at that moment.
        /// </summary>
        public static void FilterPresentBox(FilterSorterQuery query, Action<PresentBox> callback) {
            callback(CreatePresentBox(1, query));
        }

        public static void MovePage(PresentBox presentBox, int page, Action<PresentBox> callback) {
            callback(CreatePresentBox(page, presentBox.Query));
        }

        /// <summary>
        /// The comparison is strict: if AlertPresentsCount were 100, a count of exactly 100 shows
        /// no alert and 101 does.
        /// </summary>
        public static bool IsShowAlertUnreceivedCount(PresentBox presentBox) {
            return presentBox.UnreceivedCount > Constant.AlertPresentsCount;
        }

        /// <summary>
        /// Sends a request holding only this present's id. Both callbacks update the user model,
        /// prune the cached list and rebuild the box at the current page. They get the rebuilt box,
        /// a dialog title and a message.
        /// </summary>
        public static void ReceivePresent(PresentBox presentBox, Present present, Action<PresentBox, string, string> onSuccess, Action<PresentBox, string, string> onFailure) {
            // ソート・フィルタ情報
            var ofList = presentBox.Query.Filters[FilterCondType.PresentBox];
            var filterSorterQuery = ofList.Cast<PresentBoxFilter>();

            new ReceivePresent().Send(
                new SelmeVel.Structure.ReceivePresentRequest(new List<int>() { present.Id }),
                (res) => {
                    UserModelDiffDM.UpdateUserModel(res.UserModel);

                    // On success, only this present's id is dropped from the cache.
                    State.Inst.PresentAllList = State.Inst.PresentAllList.Where(r => present.Id != r.Id).ToList();

                    string successMessage = LocaleDM.GetText("present", "m_present_receive", present.InlineImageTag, present.Name, present.Amount, present.Unit);

                    var newPresentBox = CreatePresentBox(presentBox.CurrentPage, presentBox.Query) ?? presentBox;

                    onSuccess(newPresentBox, GetReceiveMessageTitle(), successMessage);
                },
                (res) => {
                    UserModelDiffDM.UpdateUserModel(res.UserModel);

                    // On failure, only the ids the server reports as received are dropped. The
                    // present stays cached unless it is in ReceivedIds.
                    State.Inst.PresentAllList = State.Inst.PresentAllList.Where(r => !res.ReceivedIds.Contains(r.Id)).ToList();

                    string failureMessage = string.Empty;
                    // The message is built only when some id went over the limit. Otherwise the
                    // failure callback gets an empty message.
                    if (res.LimitExceededIds.Count > 0) {
                        failureMessage = LocaleDM.GetText("present", "m_present_receive_limit_exceeded", present.InlineImageTag, present.Name);
                    }

                    var newPresentBox = CreatePresentBox(presentBox.CurrentPage, presentBox.Query) ?? presentBox;
                    onFailure(newPresentBox, GetReceiveErrorMessageTitle(), failureMessage);
                });
        }

        /// <summary>
        /// Receives every present on the currently shown page in one request. The failure callback
        /// gets the message lines as a list, while the success callback gets them joined into one
        /// string.
        /// </summary>
        public static void ReceivePagePresents(PresentBox presentBox, Action<PresentBox, string, string> onSuccess, Action<PresentBox, string, List<string>> onFailure) {
            // ソート・フィルタ情報
            var ofList = presentBox.Query.Filters[FilterCondType.PresentBox];
            var filterSorterQuery = ofList.Cast<PresentBoxFilter>();

            // The ids are taken from the page as it was shown, not from the cache, so only what
            // the user sees is requested.
            var receiveIds = presentBox.Presents.Select(p => p.Id).ToList();

            new ReceivePresent().Send(
                new SelmeVel.Structure.ReceivePresentRequest(receiveIds),
                (res) => {
                    UserModelDiffDM.UpdateUserModel(res.UserModel);

                    // On success, every requested id is assumed received and removed from the
                    // cache.
                    State.Inst.PresentAllList = State.Inst.PresentAllList.Where(r => !receiveIds.Contains(r.Id)).ToList();

                    var messageList = new List<string>();
                    messageList.Add(LocaleDM.GetText("present", "m_present_receive_page") + "\n");

                    // Presents sharing ItemType and ItemId collapse into one line with their
                    // amounts summed. For example, two coin presents of 100 and 50 become one line
                    // of 150. Name, tag and unit come from the group's first entry.
                    var groupedList = presentBox.Presents.GroupBy(row => new {
                        row.ItemType,
                        row.ItemId,
                    }).Select(row => new {
                        Name = row.First().Name,
                        InlineImageTag = row.First().InlineImageTag,
                        TotalAmount = row.Sum(x => x.Amount),
                        Unit = row.First().Unit
                    });
                    messageList.AddRange(
                        groupedList.Select(row => LocaleDM.GetText("present", "m_present_receive_page_item", row.InlineImageTag, row.Name, row.TotalAmount, row.Unit))
                    );

                    var newPresentBox = CreatePresentBox(presentBox.CurrentPage, presentBox.Query) ?? presentBox;

                    // 成功では明示的に受け取った数を表示する必要ないので、失敗時のみ受取数、受取リミット超過分を表示する
                    onSuccess(newPresentBox, GetReceiveMessageTitle(), string.Join("\n", messageList.ToArray()));
                },
                (res) => {
                    // The title starts as the error title and switches to the normal receive title
                    // if at least one present was received.
                    var errorMessage = GetReceiveErrorMessageTitle();
                    UserModelDiffDM.UpdateUserModel(res.UserModel);

                    State.Inst.PresentAllList = State.Inst.PresentAllList.Where(r => !res.ReceivedIds.Contains(r.Id)).ToList();

                    var messageList = new List<string>();

                    if (res.ReceivedIds.Count > 0) {
                        messageList.Add(LocaleDM.GetText("present", "m_present_receive_page", res.ReceivedIds.Count));
                        errorMessage = GetReceiveMessageTitle();
                    }

                    // A limit-exceeded notice is added only when the server lists such ids. It
                    // comes after the received-count line.
                    if (res.LimitExceededIds.Count > 0) {
                        messageList.Add(LocaleDM.GetText("present", "m_present_receive_page_limit_exceeded") + "\n");
                    }

                    // Unlike the success path, only presents whose ids the server reports as
                    // received are grouped and listed.
                    var groupedList = presentBox.Presents
                        .Where(row => res.ReceivedIds.Contains(row.Id))
                        .GroupBy(row => new {
                            row.ItemType,
                            row.ItemId,
                        }).Select(row => new {
                            Name = row.First().Name,
                            InlineImageTag = row.First().InlineImageTag,
                            TotalAmount = row.Sum(x => x.Amount),
                            Unit = row.First().Unit
                        });
                    messageList.AddRange(
                        groupedList.Select(row => LocaleDM.GetText("present", "m_present_receive_page_item", row.InlineImageTag, row.Name, row.TotalAmount, row.Unit))
                    );

                    var newPresentBox = CreatePresentBox(presentBox.CurrentPage, presentBox.Query) ?? presentBox;

                    onFailure(newPresentBox, errorMessage, messageList);
                });
        }

        /// <summary>
        /// Every visible page is built here. It writes the unfiltered count into
        /// HomeState.PresentCount as a side effect, then filters, paginates and converts the cached
        /// entries. query must contain a PresentBox filter list with at least one entry, or First()
        /// throws.
        /// </summary>
        private static PresentBox CreatePresentBox(int page, FilterSorterQuery query) {
            // ソート・フィルタ情報
            var ofList = query.Filters[FilterCondType.PresentBox];
            var filterSorterQuery = ofList.Cast<PresentBoxFilter>();

            // Only the first PresentBox filter's condition is used.
            var presentCondition = filterSorterQuery.First().Condition;

            List<SelmeVel.Structure.PresentItem> presentAllList = State.Inst.PresentAllList;
            int unreceivedCount = presentAllList.Count;

            List<Present> presents = new List<Present>();

            State.Inst.HomeState.PresentCount = unreceivedCount;

            var itemList = new List<Dbapi.ItemType>() {
                Dbapi.ItemType.Card,
                Dbapi.ItemType.SnsCoin,
                Dbapi.ItemType.LivePoint,
            };

            // Card, SnsCoin and LivePoint each keep only their own type. Other keeps everything
            // outside those three. Any other condition keeps every present.
            var filterdPresent = State.Inst.PresentAllList.Where(p => {
                if (presentCondition == PresentBoxFilterCond.Card) {
                    return p.Item.ItemType == ItemType.Card;
                }
                if (presentCondition == PresentBoxFilterCond.SnsCoin) {
                    return p.Item.ItemType == ItemType.SnsCoin;
                }
                if (presentCondition == PresentBoxFilterCond.LivePoint) {
                    return p.Item.ItemType == ItemType.LivePoint;
                }
                if (presentCondition == PresentBoxFilterCond.Other) {
                    return !itemList.Contains(p.Item.ItemType);
                }
                return true;
            }).ToList();

            int totalCount = filterdPresent.Count;

            int pageCount;

            if (totalCount != 0) {
                // This is ceiling division. If PresentsPerPage were 20, 45 presents give (45 + 19)
                // / 20 = 3 pages. An empty result still reports 1 page so the screen has a page to
                // show.
                pageCount = (totalCount + Constant.PresentsPerPage - 1) / Constant.PresentsPerPage;
            } else {
                pageCount = 1;
            }

            // A page past the end is pulled back to the last page. This covers receiving the last
            // presents of the final page, which then shows the new last page. With 3 pages, a
            // request for page 5 becomes page 3.
            page = Math.Min(page, pageCount);

            // With 20 per page, page 3 skips 40 entries and takes up to 20, so 45 presents leave 5
            // on it.
            presents = filterdPresent
                .Skip((page - 1) * Constant.PresentsPerPage)
                .Take(Constant.PresentsPerPage)
                .Select(p => {
                    RewardItem item = (RewardItem)ItemDM.ToIItem(p.Item);

                    var itemName = item.Name;
                    // Card presents get a display name made of rarity text, idol name and card
                    // name, wrapped in a localized template. This name is also passed to the
                    // description.
                    if (p.Item.ItemType == Dbapi.ItemType.Card) {
                        var cardMasterRow = CardMaster.Get(p.Item.ItemId.Value);
                        var idolMasterRow = IdolMaster.Get(cardMasterRow.IdolId);
                        var cardRaritySettingMaster = Dbapi.CardRaritySettingMaster.Get(cardMasterRow.Rarity);

                        itemName = LocaleDM.GetText("present"
                            , "ui_View_PresentBox_PresentBoxDialogItem_10"
                            , ItemDM.GetCardItemNameWithRarity(cardRaritySettingMaster.RarityText, idolMasterRow.Name, cardMasterRow.Name));
                    }

                    // A null amount becomes 0. The grade is passed through, which the Present
                    // constructor requires for cards.
                    return new Present(
                              p.Id
                            , p.Item.ItemType
                            , p.Item.ItemId
                            , itemName
                            , item.ThumbnailAssetPath
                            , item.InlineImageTag
                            , item.Amount ?? 0
                            , CreateDescription(p.PresentRouteType, p.ParamServer, p.ParamClient, itemName)
                            , p.PostedAt
                            , p.ExpiredAt
                            , item.Grade
                        );
                })
                .ToList();

            return new PresentBox(presents, page, pageCount, unreceivedCount, query);
        }

        /// <summary>
        /// Builds the description line by filling the route type's DescriptionBase template from
        /// master data. The arguments differ per route: the raw server or client parameter, or
        /// names looked up from it. Routes that use int.Parse throw if paramClient is null or not
        /// numeric. Routes whose master query matches no row throw from First().
        /// </summary>
        private static string CreateDescription(PresentRouteType presentRouteType, string paramServer, string paramClient, string itemName) {
            var presentRouteTypeSetting = PresentRouteTypeSettingMaster.Get(presentRouteType);

            switch (presentRouteType) {
                case PresentRouteType.Gacha: {
                        return string.Format(presentRouteTypeSetting.DescriptionBase, paramServer, itemName);
                    }
                case PresentRouteType.AdminPresent: {
                        // AdminPresent and Debug fall back to DescriptionDefault when there is no
                        // server parameter, rather than formatting with a null.
                        if (paramServer == null)
                            return presentRouteTypeSetting.DescriptionDefault;
                        return string.Format(presentRouteTypeSetting.DescriptionBase, paramServer);
                    }
                case PresentRouteType.LoginBonus: {
                        return string.Format(presentRouteTypeSetting.DescriptionBase);
                    }
                case PresentRouteType.SpecialLoginBonus: {
                        return string.Format(presentRouteTypeSetting.DescriptionBase, paramServer);
                    }
                case PresentRouteType.MemorialLoginBonus: {
                        return string.Format(presentRouteTypeSetting.DescriptionBase, paramServer);
                    }
                case PresentRouteType.EventMarathonPointReward: {
                        return string.Format(presentRouteTypeSetting.DescriptionBase, paramServer, paramClient);
                    }
                case PresentRouteType.EventMarathonRankingReward: {
                        return string.Format(presentRouteTypeSetting.DescriptionBase, paramServer, paramClient);
                    }
                case PresentRouteType.EventMarathonMissionReward: {
                        return string.Format(presentRouteTypeSetting.DescriptionBase, paramServer);
                    }
                case PresentRouteType.LiveAchievementReward: {
                        // paramClient is a live difficulty id. The live's name is reached through
                        // the difficulty row's LiveId.
                        var liveDifficultyMaster = LiveDifficultyMaster.Select("WHERE id = ?", int.Parse(paramClient)).First();
                        var liveId = liveDifficultyMaster.LiveId;
                        string liveName = LiveMaster.Get(liveId).Name;
                        return string.Format(presentRouteTypeSetting.DescriptionBase, liveName);
                    }
                case PresentRouteType.StillAcquisitionReward: {
                        return string.Format(presentRouteTypeSetting.DescriptionBase, paramClient);
                    }
                case PresentRouteType.ShopBonus: {
                        return string.Format(presentRouteTypeSetting.DescriptionBase, paramServer);
                    }
                case PresentRouteType.Mission: {
                        var row = MissionMaster.Select("WHERE id = ?", int.Parse(paramClient)).First();
                        // The mission's Detail is itself a template, filled with its Condition
                        // before it goes into the description.
                        string missionName = string.Format(row.Detail, row.Condition);
                        return string.Format(presentRouteTypeSetting.DescriptionBase, missionName);
                    }
                case PresentRouteType.StoryMain: {
                        // Integer division keeps only the part above the last four digits, so
                        // paramClient "30205" gives story number 3.
                        int storyNo = int.Parse(paramClient) / 10000;
                        return string.Format(presentRouteTypeSetting.DescriptionBase, storyNo);
                    }
                case PresentRouteType.StorySide: {
                        // The id string goes to the query as is, without being parsed to an int.
                        var storySideMaster = StorySideMaster.Select("WHERE id = ?", paramClient).First();

                        var cardMaster = CardMaster.Get(storySideMaster.CardId);
                        var idolMaster = IdolMaster.Get(cardMaster.IdolId);
                        var cardRaritySettingMaster = CardRaritySettingMaster.Get(cardMaster.Rarity);

                        string cardName = ItemDM.GetCardItemNameWithRarity(cardRaritySettingMaster.RarityText, idolMaster.Name, cardMaster.Name);

                        return string.Format(presentRouteTypeSetting.DescriptionBase, cardName, storySideMaster.EpisodeNo);
                    }
                case PresentRouteType.StoryEventMarathon: {
                        return string.Format(presentRouteTypeSetting.DescriptionBase, paramServer, paramClient);
                    }
                case PresentRouteType.UserBirthdayBonus: {
                        return string.Format(presentRouteTypeSetting.DescriptionBase);
                    }
                case PresentRouteType.IdolBirthdayBonus: {
                        var idolMaster = IdolMaster.Get(int.Parse(paramClient));
                        return string.Format(presentRouteTypeSetting.DescriptionBase, idolMaster.Name);
                    }
                case PresentRouteType.MaxLevelReward: {
                        var cardMaster = CardMaster.Get(int.Parse(paramClient));
                        var idolMasterRow = IdolMaster.Get(cardMaster.IdolId);
                        var cardRaritySettingMaster = CardRaritySettingMaster.Get(cardMaster.Rarity);

                        var cardName = ItemDM.GetCardItemNameWithRarity(cardRaritySettingMaster.RarityText, idolMasterRow.Name, cardMaster.Name);

                        return string.Format(presentRouteTypeSetting.DescriptionBase, cardName);
                    }
                case PresentRouteType.Debug: {
                        if (paramServer == null)
                            return presentRouteTypeSetting.DescriptionDefault;
                        return string.Format(presentRouteTypeSetting.DescriptionBase, paramServer);
                    }
                // A route type with no case here throws, so each new route type needs its own
                // branch.
                default: {
                        throw new NotImplementedException();
                    }
            }
        }
    }
}
