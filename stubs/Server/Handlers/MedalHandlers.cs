// Stand-in server: the medal exchange and the medal shop (MedalDM, ShopDM). /medalShop/exchangeCardToMedal takes the
// user's cards (a locked or unknown card changes nothing) and gives each card's medals (m_card_rarity_setting's
// exchange_medal_type and exchange_medal_amount of its rarity). /medalShop/fetchMedalShopProductList answers the
// stand-in's catalogue of a category (the first: content unlock items for gold medals, no sale limit);
// /medalShop/purchaseByMedal takes the product's price in its medals and gives its items (too few medals: nothing).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    public static class MedalHandlers
    {
        private const long ItemContentUnlock = 8, GoldMedal = 2;

        public static void Register(ApiHandlers api)
        {
            api.Handlers["/medalShop/exchangeCardToMedal"] = req => Exchange(api, req);
            api.Handlers["/medalShop/fetchMedalShopProductList"] = req => Answer.Ok(new Dictionary<string, object> {
                { "product_list", Products().Where(p => JobHandlers.Long(req, "category") == 1L).Cast<object>().ToList() },
            });
            api.Handlers["/medalShop/purchaseByMedal"] = req => Purchase(api, req);
        }

        /// <summary>The catalogue: a content unlock item of each attribute for gold medals, named as its master row.</summary>
        private static IEnumerable<Dictionary<string, object>> Products()
        {
            foreach (var item in MasterTables.Select("SELECT i.id, d.message AS name FROM m_content_unlock_item i"
                + " LEFT JOIN dictionary.m_dictionary d ON 'master.' || d.id = i.name ORDER BY i.display_priority"))
            {
                var id = (long)item["id"];
                yield return new Dictionary<string, object> {
                    { "id", id }, { "name", item["name"] }, { "shop_display_name", item["name"] }, { "item_type", ItemContentUnlock }, { "item_id", id },
                    { "item_grade", null }, { "amount", 1L }, { "thumbnail_asset_path", null }, { "medal_type", GoldMedal }, { "price", 2L },
                    { "is_day_limited_sale", false }, { "is_week_limited_sale", false }, { "is_month_limited_sale", false },
                    { "is_total_limited_sale", false }, { "is_exist_timelimit", false }, { "sale_end_time", null }, { "limit_amount", null },
                    { "limited_remaining_amount", null }, { "background_image_id", null },
                };
            }
        }

        private static Answer Exchange(ApiHandlers api, Dictionary<string, object> req)
        {
            var diff = new UserModelDiff(api.User);
            var cards = ((List<object>)req["user_card_ids"]).Select(id => diff.Get(UserModelDiff.Cards, Convert.ToInt64(id))).ToList();
            if (cards.Count == 0 || cards.Any(c => c == null || true.Equals(c["is_lock"])))
            {
                return JobHandlers.Unchanged(api);
            }
            foreach (var card in cards)
            {
                var cardMasterId = (long)card["card_master_id"];
                var medal = MasterTables.Select(
                    "SELECT s.exchange_medal_type, s.exchange_medal_amount FROM m_card c JOIN m_card_rarity_setting s ON s.rarity = c.rarity WHERE c.id = ?", cardMasterId)[0];
                GiveMedals(diff, (long)medal["exchange_medal_type"], (long)medal["exchange_medal_amount"]);
                diff.Delete(UserModelDiff.Cards, (long)card["id"]);
                var unique = new Dictionary<string, object>(diff.Get(UserModelDiff.CardUniques, cardMasterId));
                unique["exchange_to_medal_count"] = (long)unique["exchange_to_medal_count"] + 1;
                diff.Set(UserModelDiff.CardUniques, cardMasterId, unique);
            }
            return Answer.Ok(new Dictionary<string, object> { { "user_model", diff.UserModel() } });
        }

        private static Answer Purchase(ApiHandlers api, Dictionary<string, object> req)
        {
            var diff = new UserModelDiff(api.User);
            var product = Products().FirstOrDefault(p => (long)p["id"] == JobHandlers.Long(req, "id"));
            var owned = product == null ? null : diff.Get(UserModelDiff.Medals, (long)product["medal_type"]);
            if (owned == null || (long)owned["amount"] < (long)product["price"])
            {
                return JobHandlers.Unchanged(api);
            }
            GiveMedals(diff, (long)product["medal_type"], -(long)product["price"]);
            CardHandlers.GiveContentUnlockItem(diff, (long)product["item_id"], (long)product["amount"]);
            return Answer.Ok(new Dictionary<string, object> { { "user_model", diff.UserModel() } });
        }

        private static void GiveMedals(UserModelDiff diff, long medalType, long amount)
        {
            var owned = diff.Get(UserModelDiff.Medals, medalType);
            diff.Set(UserModelDiff.Medals, medalType, new Dictionary<string, object> {
                { "medal_type", medalType }, { "amount", (owned == null ? 0L : (long)owned["amount"]) + amount },
            });
        }
    }
}
