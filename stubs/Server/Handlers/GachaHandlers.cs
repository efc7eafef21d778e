// Stand-in server: /gacha/fetchGachaList and /gacha/gachaDraw. One gacha group paid with sns coin (single and
// ten draws) over every card of the master data, each card equally likely (the rates are display strings); a draw takes
// the cost (free coin first), gives the cards and their uniques, puts them in the user's gacha history, marks the
// main-play guide's draw done (user_status.tutorial_main_play_gacha) and answers the drawn cards.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    public static class GachaHandlers
    {
        public const long GroupId = 1;
        public const long SingleGachaId = 1;
        public const long TenGachaId = 2;
        public const long SingleCost = 50;
        public const string NotEnoughCoinErrorKey = "gacha.m_gacha_not_enough_sns_coin";
        public const string GroupName = "Penguin Gacha";

        private static readonly Random Random = new Random();

        public static void Register(ApiHandlers api)
        {
            api.Handlers["/gacha/fetchGachaList"] = req => FetchGachaList(api);
            api.Handlers["/gacha/gachaDraw"] = req => Draw(api, req);
        }

        private static Answer FetchGachaList(ApiHandlers api)
        {
            api.User.Status["last_gacha_fetched_at"] = JobHandlers.Now();
            return Answer.Ok(new Dictionary<string, object> {
                { "gacha_group_list", new List<object> { Group() } },
                { "user_model", new UserModelDiff(api.User).UserModel() },
            });
        }

        private static Answer Draw(ApiHandlers api, Dictionary<string, object> req)
        {
            var gacha = Gachas().FirstOrDefault(g => (long)g["id"] == JobHandlers.Long(req, "gacha_id"));
            if (gacha == null)
            {
                return JobHandlers.Error("gacha.m_gacha_expired_message");
            }
            if (!SpendSnsCoin(api.User.Status, (long)gacha["cost"]))
            {
                return JobHandlers.Error(NotEnoughCoinErrorKey);
            }

            var diff = new UserModelDiff(api.User);
            // the gacha's line-up: the cards that have a gacha result image
            var cards = MasterTables.Select("SELECT id, idol_id FROM m_card WHERE id IN (SELECT card_id FROM m_card_image_gacha_result) ORDER BY id");
            var drawn = new List<object>();
            for (var i = 0; i < (long)gacha["draw_count"]; i++)
            {
                var card = cards[Random.Next(cards.Count)];
                drawn.Add(new Dictionary<string, object> { { "card_id", card["id"] }, { "is_overflow", false } });
                CardHandlers.GiveCard(diff, (long)card["id"]);
                ShopHandlers.AddHistory(api.User, ShopHandlers.HistoryGacha, "gacha_name", GroupName, "card_master_id", card["id"]);
            }
            api.User.Status["tutorial_main_play_gacha"] = true;
            return Answer.Ok(new Dictionary<string, object> {
                { "card_list", drawn },
                { "active_gacha", gacha },
                { "user_model", diff.UserModel() },
            });
        }

        /// <summary>Spends sns coins, the free ones first; false (nothing spent) when the user has fewer.</summary>
        public static bool SpendSnsCoin(Dictionary<string, object> status, long cost)
        {
            var free = (long)status["free_sns_coin"];
            var paid = (long)status["apple_sns_coin"] + (long)status["google_sns_coin"];
            if (free + paid < cost)
            {
                return false;
            }
            var fromFree = Math.Min(free, cost);
            status["free_sns_coin"] = free - fromFree;
            var fromApple = Math.Min((long)status["apple_sns_coin"], cost - fromFree);
            status["apple_sns_coin"] = (long)status["apple_sns_coin"] - fromApple;
            status["google_sns_coin"] = (long)status["google_sns_coin"] - (cost - fromFree - fromApple);
            return true;
        }

        private static Dictionary<string, object> Group()
        {
            var cards = MasterTables.Select("SELECT id, rarity FROM m_card ORDER BY id");
            var now = JobHandlers.Now();
            return new Dictionary<string, object> {
                { "id", GroupId },
                { "start_at", now - 86400 },
                { "end_at", now + 30 * 86400 },
                { "end_limit", null },
                { "display_priority", 1L },
                { "gacha_pay", new Dictionary<string, object> { { "pay_type", 1L }, { "pay_id", null } } },
                { "gacha_visual", new Dictionary<string, object> {
                    { "gacha_movie_list", new List<object>() },
                    { "name", GroupName },
                    { "tab_on_image_asset_path", "gacha/1/tab_on" },
                    { "tab_off_image_asset_path", "gacha/1/tab_off" },
                    { "main_image_asset_path", "gacha/1/main" },
                    { "is_show_time_limit", false },
                    { "story_banner_asset_path", null },
                    { "story_description", null },
                    { "story_background_asset_path", null },
                    { "story_alignment", null },
                } },
                { "gacha_list", Gachas().Cast<object>().ToList() },
                { "gacha_rarity_list", cards.GroupBy(c => (long)c["rarity"]).Select(g => (object)new Dictionary<string, object> {
                    { "rarity", g.Key }, { "rate", Rate(g.Count(), cards.Count) } }).ToList() },
                { "gacha_card_list", cards.Select((c, i) => (object)new Dictionary<string, object> {
                    { "card_id", c["id"] }, { "rate", Rate(1, cards.Count) }, { "display_priority", (long)(i + 1) } }).ToList() },
                { "is_new_arrival", false },
            };
        }

        /// <summary>A rate as the drop-rate dialog shows it ("33.333%").</summary>
        private static string Rate(int count, int total)
        {
            return (100.0 * count / total).ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + "%";
        }

        private static List<Dictionary<string, object>> Gachas()
        {
            return new List<Dictionary<string, object>> { Gacha(SingleGachaId, 1), Gacha(TenGachaId, 10) };
        }

        private static Dictionary<string, object> Gacha(long id, long drawCount)
        {
            return new Dictionary<string, object> {
                { "id", id },
                { "draw_count", drawCount },
                { "name", drawCount == 1 ? "Draw 1" : "Draw " + drawCount },
                { "is_super_rare_confirm", false },
                { "select_idol_list", null },
                { "gacha_limit", null },
                { "gacha_discount", null },
                { "cost", SingleCost * drawCount },
                { "display_priority", id },
            };
        }
    }
}
