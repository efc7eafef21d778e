/*
 * Builds the text and data for history screens: info text and title come from the settings master,
 * and history pages come from the server. FetchHistories picks a request by history type and hands
 * the response to a GetHistories overload. For card-consumed and gacha records, that overload
 * looks up each card id in the card master, then the idol and rarity tables, to build the detail
 * line. For other types the server's detail text is used as is. Each overload pairs the detail
 * with a localized creation date. The class holds no state of its own.
 */
using System.Collections.Generic;
using System.Linq;
using static SelmeVel.Clock;
using SelmeVel.SVAPI;
using SelmeVel.Structure;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    public static class HistoryDM
    {
        public static string GetInfo(HistoryType type)
        {
            // Fills the {display_days} and {platform_store} placeholders in the master info text.
            // GetDisplayDays throws NotImplementedException for any type outside its six cases, so
            // GetInfo throws for those types too.
            return SettingsHistoryMaster.Get(type).Info.Replace("{display_days}",
                GetDisplayDays(type).ToString())
                .Replace("{platform_store}", LocaleDM.GetText("history", "history_platform_store_google"));
        }

        public static string GetEmptyLabel(HistoryType type)
        {
            return LocaleDM.GetText("history", "history_historyempty_message");
        }

        public static string GetTitle(HistoryType type)
        {
            return SettingsHistoryMaster.Get(type).Title;
        }

        /// <summary>
        /// onSuccess gets the converted items, then PageCount, then Page. A null onSuccess is
        /// allowed: the request is still sent and the response is dropped.
        /// </summary>
        public static void FetchHistories(HistoryType type, int page,
            System.Action<IList<HistoryItem>, int, int> onSuccess)
        {
            // CardConsumed and Gacha use their own endpoints, and their response item types pick
            // the matching GetHistories overload. Every other type goes through the generic
            // request, which carries the type itself.
            switch (type)
            {
                case HistoryType.CardConsumed:
                    new FetchCardConsumedHistories().Send(new FetchCardConsumedHistoriesRequest(page),
                        res => onSuccess?.Invoke(GetHistories(res.HistoryItems), res.PageCount, res.Page));
                    break;
                case HistoryType.Gacha:
                    new FetchGachaHistories().Send(new FetchGachaHistoriesRequest(page),
                        res => onSuccess?.Invoke(GetHistories(res.HistoryItems), res.PageCount, res.Page));
                    break;
                default:
                    new FetchHistories().Send(new FetchHistoriesRequest(page, type),
                        res => onSuccess?.Invoke(GetHistories(res.HistoryItems), res.PageCount, res.Page));
                    break;
            }
        }

        private static int GetDisplayDays(HistoryType type)
        {
            switch (type)
            {
                case HistoryType.CardConsumed:
                    return Dbapi.Constant.CardConsumedHistoriesDisplayDays;
                case HistoryType.Gacha:
                    return Dbapi.Constant.GachaHistoriesDisplayDays;
                case HistoryType.PresentReceive:
                    return Dbapi.Constant.PresentReceiveHistoriesDisplayDays;
                case HistoryType.Shop:
                    return Dbapi.Constant.ShopHistoriesDisplayDays;
                case HistoryType.VirtualMoneyAcquisition:
                    return Dbapi.Constant.VirtualMoneyAcquisitionHistoriesDisplayDays;
                case HistoryType.VirtualMoneyConsumed:
                    return Dbapi.Constant.VirtualMoneyConsumedHistoriesDisplayDays;
                default:
                    throw new System.NotImplementedException();
            }
        }

        private static IList<HistoryItem> GetHistories(List<CardConsumedHistoryItem> historyItems)
        {
            // Fetches every referenced card master in one query; for example, card ids 5, 9, 5
            // give "WHERE id IN (5,9,5)".
            var cardMasters =
                Dbapi.CardMaster.Select(
                    $"WHERE id IN ({string.Join(",", historyItems.Select(row => row.CardMasterId.ToString()).ToArray())})");

            // Join is an inner join, so an item whose CardMasterId has no card master row is
            // dropped from the result. Results keep the order of historyItems.
            return historyItems.Join(cardMasters, item => item.CardMasterId, cardMaster => cardMaster.Id,
                (item, cardMaster) =>
                {
                    // The idol and rarity lookups run once per item rather than in a batch.
                    var idol = Dbapi.IdolMaster.Get(cardMaster.IdolId);
                    var rarityText = Dbapi.CardRaritySettingMaster.Get(cardMaster.Rarity).RarityText;
                    return new HistoryItem(
                        GetCardConsumedHistoryDetail(item.Reason, cardMaster.Name, idol.Name, rarityText),
                        LocaleDM.GetText("history", "history_created_at",
                            TimeDM.ToLocalTime(item.CreatedAt)));
                }).ToList();
        }

        /// <summary>
        /// Has the same shape as the card-consumed overload, except the detail is built from the
        /// gacha name instead of a reason.
        /// </summary>
        private static IList<HistoryItem> GetHistories(List<GachaHistoryItem> historyItems)
        {
            var cardMasters =
                Dbapi.CardMaster.Select(
                    $"WHERE id IN ({string.Join(",", historyItems.Select(row => row.CardMasterId.ToString()).ToArray())})");

            return historyItems.Join(cardMasters, item => item.CardMasterId, cardMaster => cardMaster.Id,
                (item, cardMaster) =>
                {
                    var idol = Dbapi.IdolMaster.Get(cardMaster.IdolId);
                    var rarityText = Dbapi.CardRaritySettingMaster.Get(cardMaster.Rarity).RarityText;
                    return new HistoryItem(
                        GetGachaHistoryDetail(item.GachaName, cardMaster.Name, idol.Name, rarityText),
                        LocaleDM.GetText("history", "history_created_at",
                            TimeDM.ToLocalTime(item.CreatedAt)));
                }).ToList();
        }

        /// <summary>
        /// Server records already carry finished detail text, so only the timestamp is converted
        /// and localized. The fully qualified parameter type tells these records apart from the
        /// nested HistoryItem.
        /// </summary>
        private static IList<HistoryItem> GetHistories(List<SelmeVel.Structure.HistoryItem> historyItems)
        {
            return historyItems.Select(item =>
            {
                return new HistoryItem(item.Detail,
                    LocaleDM.GetText("history", "history_created_at", TimeDM.ToLocalTime(item.CreatedAt)));
            }).ToList();
        }

        private static string GetCardConsumedHistoryDetail(CardConsumedHistoryReason reason, string cardName,
            string idolName, string rarityText)
        {
            // A reason outside the three handled cases leaves reasonText empty, and the detail is
            // still formatted with an empty reason.
            var reasonText = string.Empty;

            switch (reason)
            {
                case CardConsumedHistoryReason.CardGradeup:
                    reasonText = LocaleDM.GetText("history", "history_card_gradeup");
                    break;
                case CardConsumedHistoryReason.CardLevelUp:
                    reasonText = LocaleDM.GetText("history", "history_card_level_up");
                    break;
                case CardConsumedHistoryReason.CardExchangeForMedal:
                    reasonText = LocaleDM.GetText("history", "history_card_exchange_for_medal");
                    break;
            }

            return LocaleDM.GetText("history", "history_card_consumed_detail",
                reasonText,
                ItemDM.GetCardItemNameWithRarity(rarityText, idolName, cardName));
        }

        private static string GetGachaHistoryDetail(string gachaName, string cardName,
            string idolName, string rarityText)
        {
            return LocaleDM.GetText("history", "history_gacha_detail",
                gachaName,
                ItemDM.GetCardItemNameWithRarity(rarityText, idolName, cardName));
        }

        /// <summary>
        /// Display record for one history row. Both values are fixed at construction.
        /// </summary>
        public class HistoryItem
        {
            public HistoryItem(string detail, string date)
            {
                Detail = detail;
                Date = date;
            }

            public string Detail { get; private set; }
            public string Date { get; private set; }
        }
    }
}
