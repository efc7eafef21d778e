/*
 * Static helpers for the medal feature: fetching medal-shop products filtered by the user's story
 * progress, listing cards that can be expended, previewing medal totals, checking item limits, and
 * exchanging cards for medals. Master tables are read through Select() and user state through the
 * UserDM dictionaries, while the two server calls deliver their results only through callbacks.
 * Exchange reads medal amounts before applying the server's user model and again afterwards, so
 * the gained amounts depend on that order.
 */
using SelmeVel;
using SelmeVel.SVAPI;
using SelmeVel.Structure;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Penguin.DM
{
    public static class MedalDM
    {
        /// <summary>
        /// Looked up again on every access, so it follows the current locale.
        /// </summary>
        public static string DialogDescriptionText => LocaleDM.GetText("shop", "ui_View_Shop_MedalShopDialogItem_2");

        /// <summary>
        /// A fixed value; nothing in this class reads it.
        /// </summary>
        public static int GetMaxConsumedCard()
        {
            return 10;
        }

        /// <summary>
        /// Each call builds a new snapshot, so amounts reflect UserDM at the moment of the call and
        /// do not update afterwards.
        /// </summary>
        public static UserMedalInfo GetUserMedalInfo()
        {
            return new UserMedalInfo();
        }

        /// <summary>
        /// Sends the fetch request; onSuccess runs only from the response callback, after the
        /// products are filtered against the user's owned backgrounds and story progress.
        /// </summary>
        public static void GetMedalProductList(MedalProductCategory productCategory, Action<List<ShopDM.ShopProduct>> onSuccess)
        {
            var req = new FetchMedalShopProductListRequest(productCategory);
            new FetchMedalShopProductList().Send(req, (res) =>
            {
                var storyMains = StoryMainMaster.Select().ToArray();
                // Keeps the ids of main-story parts whose last episode the user has read:
                // ReadEpisodeNo must equal the highest EpisodeNo among main stories with the same
                // chapter and part. For example, if a part has episodes 1 to 5, a ReadEpisodeNo of
                // 5 includes it and 4 does not.
                var storyMainPartIds = StoryMainPartMaster.Select().Where(p =>
                {
                    return UserDM.UserStoryMainPartById.ContainsKey(p.Id)
                        && UserDM.UserStoryMainPartById[p.Id].ReadEpisodeNo == storyMains.Where(e =>
                        {
                            return e.ChapterNo == p.ChapterNo
                                && e.PartNo == p.PartNo;
                        }).Select(e => e.EpisodeNo).Max();
                }).Select(p => p.Id).ToArray();
                // Products name a background by id, and the indexer below expects every such id to
                // exist in this master table.
                var backgroundImageById = BackgroundImageMaster.Select().ToDictionary(m => m.Id);

                // A product with no background is kept, an owned background is hidden, and a
                // story-linked background is kept only when that story has been finished.
                var productList = res.ProductList.Where(p =>
                {
                    if (p.BackgroundImageId == null)
                    {
                        return true;
                    }
                    else if (UserDM.UserBackgroundImageById.ContainsKey(p.BackgroundImageId.Value))
                    {
                        return false;
                    }

                    var backgroundImageMaster = backgroundImageById[p.BackgroundImageId.Value];
                    if (backgroundImageMaster.StoryType == StoryType.Main)
                    {
                        if (!storyMainPartIds.Contains(backgroundImageMaster.StoryId.Value))
                        {
                            return false;
                        }
                    }

                    if (backgroundImageMaster.StoryType == StoryType.Event)
                    {
                        // Event backgrounds need their event to be in the current live event list;
                        // otherwise the product is hidden.
                        var liveEvent = State.Inst.LiveEventList.FirstOrDefault(e => e.EventId == backgroundImageMaster.StoryId.Value);
                        if (liveEvent == null)
                        {
                            return false;
                        }

                        // The event's episode with the highest EpisodeNo stands for the whole
                        // event; the product shows only if the user has a record for it with
                        // ReadAt set.
                        var storyEventEpisode = liveEvent.StoryEventEpisodeList.OrderByDescending(e => e.EpisodeNo).First();
                        if (!UserDM.UserStoryEventMarathonById.ContainsKey(storyEventEpisode.UniqueId)
                            || UserDM.UserStoryEventMarathonById[storyEventEpisode.UniqueId].ReadAt == null)
                        {
                            return false;
                        }
                    }

                    return true;
                }).Select(p => new ShopDM.ShopProduct(p));

                // ToList runs the deferred filtering here, inside the callback, using UserDM as it
                // is at response time.
                onSuccess(productList.ToList());
            });
        }

        public static IList<CardThumbnail> GetMedalExchangeCards(FilterSorterQuery query)
        {
            // Joins the user's cards to card master rows where can_expend is true and keeps only
            // the user card keys, which are then filtered and sorted by the query.
            var expendableUserCardIds = UserDM.UserCardById
                .Join(CardMaster.Select("WHERE can_expend = ?", true), u => u.Value.CardMasterId, m => m.Id, (u, m) => u.Key);
            return UserCardFilterSorterDM.FilterAndSortUserCardIds(expendableUserCardIds, query)
                .Select(id => new CardThumbnail(id))
                .ToList();
        }

        public static IList<MedalItem> GetPreviewMedalList(IEnumerable<CardThumbnail> selectedList)
        {
            var medalTypeSettingMasterDictionary = MedalTypeSettingMaster.Select()
                .ToDictionary(k => k.MedalType);
            // Only rarities with an exchange medal type are loaded, so each selected card's rarity
            // is expected to have one.
            var cardRaritySettingMasterDictionary = CardRaritySettingMaster.Select("WHERE exchange_medal_type IS NOT NULL")
                .ToDictionary(k => k.Rarity);

            // Each selected card contributes its rarity's medal type and amount; several cards of
            // one rarity each add separately.
            var medalAmountList = selectedList.Select(v =>
                new { medalType = cardRaritySettingMasterDictionary[v.Rarity].ExchangeMedalType.Value, amount = cardRaritySettingMasterDictionary[v.Rarity].ExchangeMedalAmount.Value })
              .ToList();

            // Yields one item for each MedalType value in enum order, including types that gain
            // nothing. For example, with 10 Silver owned and two cards worth 3 Silver each, the
            // Silver item shows 10 before and 16 after.
            return ((MedalType[])Enum.GetValues(typeof(MedalType))).Cast<MedalType>()
                .Select(v =>
                    new
                    {
                        name = medalTypeSettingMasterDictionary[v].Name,
                        thumbnailAssetPath = medalTypeSettingMasterDictionary[v].ThumbnailAssetPath,
                        beforeAmount = UserDM.UserMedalByType.ContainsKey(v) ? UserDM.UserMedalByType[v].Amount : 0,
                        addAmount = medalAmountList.Where(m => m.medalType == v)
                            .Select(m => m.amount)
                            .Sum(),
                    }
                  )
                .Select(v => new MedalItem(v.name, v.thumbnailAssetPath, v.beforeAmount, v.beforeAmount + v.addAmount))
                .ToList();
        }

        public static void ValidateMedalLimit(IEnumerable<CardThumbnail> cards, Action onSuccess, Action<string, string> onError)
        {
            var medalTypeSettingMasterDictionary = MedalTypeSettingMaster.Select()
                .ToDictionary(k => k.MedalType);
            var cardRaritySettingMasterDictionary = CardRaritySettingMaster.Select("WHERE exchange_medal_type IS NOT NULL")
                .ToDictionary(k => k.Rarity);
            // Totals the medals per type across the selected cards, with the groups sorted by that
            // type's ItemRarity before going into the dictionary.
            var medalTypeItemRarityDictionary = cards
                .GroupBy(c => cardRaritySettingMasterDictionary[c.Rarity].ExchangeMedalType)
                .OrderBy(c => medalTypeSettingMasterDictionary[c.Key.Value].ItemRarity)
                .ToDictionary(
                    c => c.Key,
                    c => new
                    {
                        Amount = c.Sum(row => cardRaritySettingMasterDictionary[row.Rarity].ExchangeMedalAmount.Value),
                        InlineImageTag = medalTypeSettingMasterDictionary[c.Key.Value].InlineImageTag,
                        Name = medalTypeSettingMasterDictionary[c.Key.Value].Name
                    }
                );
            foreach (var medalTypeItemRarity in medalTypeItemRarityDictionary)
            {
                try
                {
                    // The medal type's integer value serves as the item id, and ItemDM reports an
                    // overflow by throwing.
                    ItemDM.ValidateItemLimit(ItemType.Medal, (int)medalTypeItemRarity.Key.Value, medalTypeItemRarity.Value.Amount);
                }
                catch (ItemDM.InvalidItemLimitException)
                {
                    // The first type over its limit reports a title and a message naming that
                    // medal, then returns, so onSuccess is not called.
                    onError(LocaleDM.GetText("card", "ui_View_Card_MedalExchange_3"),
                            LocaleDM.GetText("card", "ui_View_Card_MedalExchange_4", medalTypeItemRarity.Value.InlineImageTag, medalTypeItemRarity.Value.Name));
                    return;
                }
            }
            onSuccess();
        }

        public static void Exchange(IEnumerable<CardThumbnail> cards,
            Action<IList<IItem>> onSuccess)
        {
            // Only the user card ids are sent; the medal amounts come back through the server's
            // user model.
            var req = new ExchangeCardToMedalRequest(cards.Select(v => v.UserCardId).ToList());
            new ExchangeCardToMedal().Send(req, (res) =>
            {
                // Taken before the update below, because the reward amounts are the difference
                // between these values and the updated ones.
                var beforeMedalList = ((MedalType[])Enum.GetValues(typeof(MedalType))).Cast<MedalType>()
                    .Select(m =>
                        new
                        {
                            medalType = m,
                            amount = UserDM.UserMedalByType.ContainsKey(m) ? UserDM.UserMedalByType[m].Amount : 0
                        })
                    .ToList();

                // Once this runs, UserDM.UserMedalByType holds the server's post-exchange amounts.
                Penguin.DM.SelmeVelDM.UserModelDiffDM.UpdateUserModel(res.UserModel);

                var medalTypeSettingMasterDictionary = MedalTypeSettingMaster.Select()
                    .ToDictionary(k => k.MedalType);

                // Keeps only types whose amount grew. For example, Gold going from 4 to 7 gives a
                // reward of 3, and an unchanged type is dropped.
                var afterMedalList = beforeMedalList
                    .Select(m =>
                        new
                        {
                            medalType = m.medalType,
                            amount = (UserDM.UserMedalByType.ContainsKey(m.medalType) ? UserDM.UserMedalByType[m.medalType].Amount : 0) - m.amount
                        }
                    )
                    .Where(m => m.amount > 0)
                    .ToList();
                onSuccess(afterMedalList.Select(m =>
                     new RewardItem(medalTypeSettingMasterDictionary[m.medalType].Name,
                        medalTypeSettingMasterDictionary[m.medalType].ThumbnailAssetPath,
                        medalTypeSettingMasterDictionary[m.medalType].InlineImageTag,
                        m.amount,
                        ItemDM.GetItemUnit(ItemType.Medal))
                ).Cast<IItem>().ToList());
            });
        }

        /// <summary>
        /// The three getters below return localized strings from the card table.
        /// </summary>
        public static string GetExcecuteButtonName()
        {
            return LocaleDM.GetText("card", "ui_View_Card_MedalExchange_1");
        }

        public static string GetErrorTitle()
        {
            // Same key that ValidateMedalLimit passes as the error title.
            return LocaleDM.GetText("card", "ui_View_Card_MedalExchange_3");
        }

        public static string GetNoCardSelected()
        {
            return LocaleDM.GetText("card", "ui_View_Card_MedalExchange_2");
        }

        /// <summary>
        /// Builds a reward item for each MedalType value from master names and images plus the
        /// user's amount (0 when missing), then exposes the Premier, Gold and Silver entries.
        /// </summary>
        public class UserMedalInfo
        {
            public UserMedalInfo()
            {
                var medalTypeSettingMasterDictionary = MedalTypeSettingMaster.Select()
                     .ToDictionary(k => k.MedalType);
                var medalTypeItemDictionary = ((MedalType[])Enum.GetValues(typeof(MedalType))).Cast<MedalType>()
                    .ToDictionary(k => k, v =>
                        new RewardItem(medalTypeSettingMasterDictionary[v].Name,
                            medalTypeSettingMasterDictionary[v].ThumbnailAssetPath,
                            medalTypeSettingMasterDictionary[v].InlineImageTag,
                            UserDM.UserMedalByType.ContainsKey(v) ? UserDM.UserMedalByType[v].Amount : 0,
                            ItemDM.GetItemUnit(ItemType.Medal))
                    );
                PremierMedal = medalTypeItemDictionary[MedalType.Premier];
                GoldMedal = medalTypeItemDictionary[MedalType.Gold];
                SilverMedal = medalTypeItemDictionary[MedalType.Silver];
            }

            public IItem PremierMedal { get; private set; }

            public IItem GoldMedal { get; private set; }

            public IItem SilverMedal { get; private set; }
        }
    }
}
