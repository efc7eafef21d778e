// Stand-in server: /shop/fetchShopProductList. The catalogue of each category: sns coin for money (the paid
// purchase itself stays unpaid: no store answers here), live point recovery, gacha points and story keys for sns
// coin; the user's billing info (no purchase limit, nothing bought this month) and no age given yet.
// /billing/getPayOrder: an order for a product sold for money, which the channel SDK would then pay (none does here).
// /shop/purchaseBySnsCoin: a product sold for sns coin, paid from the user's coins (the free ones first), its story
// keys or live points given; the purchase goes into the user's shop and coins consumed histories. /history/fetch,
// /history/fetchGacha, /history/fetchCardConsumed and /billing/getVirtualMoneyHistory answer those histories, newest first.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    public static class ShopHandlers
    {
        private const long VirtualMoney = 1, GachaPoint = 2, LivePoint = 3, Item = 4;
        private const long BuyMoney = 1, BuySnsCoin = 2;
        private const long ItemSnsCoin = 2, ItemGachaPoint = 3, ItemLivePoint = 4, ItemStoryMainPoint = 9;

        /// <summary>HistoryType: the gacha's draws, the shop's purchases, the cards consumed, the sns coins consumed.</summary>
        public const long HistoryGacha = 1, HistoryShop = 2, HistoryCardConsumed = 4, HistoryVirtualMoneyConsumed = 6;

        /// <summary>Histories a page (/history/fetch*).</summary>
        private const int HistoryPageSize = 20;

        private static long orders;

        /// <summary>The pay orders made so far.</summary>
        public static long OrderCount
        {
            get { return System.Threading.Interlocked.Read(ref orders); }
        }

        public static void Register(ApiHandlers api)
        {
            api.Handlers["/billing/getPayOrder"] = req => PayOrder(api, req);
            api.Handlers["/shop/purchaseBySnsCoin"] = req => PurchaseBySnsCoin(api, req);
            api.Handlers["/history/fetch"] = req => FetchHistories(api, JobHandlers.Long(req, "history_type"), JobHandlers.Long(req, "page"), "detail");
            api.Handlers["/history/fetchGacha"] = req => FetchHistories(api, HistoryGacha, JobHandlers.Long(req, "page"), "gacha_name", "card_master_id");
            api.Handlers["/history/fetchCardConsumed"] = req => FetchHistories(api, HistoryCardConsumed, JobHandlers.Long(req, "page"), "card_master_id", "reason");
            api.Handlers["/billing/getVirtualMoneyHistory"] = req => Answer.Ok(new Dictionary<string, object> {
                { "virtual_money_history", JobHandlers.Long(req, "item_type") != ItemSnsCoin ? new List<object>()
                    : Histories(api.User, HistoryVirtualMoneyConsumed).Select(h => (object)Pick(h, "name", "amount")).ToList() },
            });
            api.Handlers["/shop/fetchShopProductList"] = req => Answer.Ok(new Dictionary<string, object> {
                { "product_list", Products(JobHandlers.Long(req, "category")) },
                { "user_billing_info", new Dictionary<string, object> { { "purchase_limit", null }, { "purchased_sns_coin_in_this_month", 0L } } },
                { "age", null },
            });
        }

        private static Answer PayOrder(ApiHandlers api, Dictionary<string, object> req)
        {
            var product = Products(VirtualMoney).Cast<Dictionary<string, object>>().FirstOrDefault(p => p["id"].ToString() == (string)req["product_id"]);
            if (product == null)
            {
                return JobHandlers.Error("shop.m_shop_purchase_error");
            }
            var order = System.Threading.Interlocked.Increment(ref orders);
            return Answer.Ok(new Dictionary<string, object> {
                { "order_id", "order_" + api.User.UserId + "_" + order },
                { "extension", "product=" + product["platform_product_id"] + "&price=" + product["price"] + "&pay_type=" + req["pay_type"] },
            });
        }

        /// <summary>Adds a history of the kind to the user, now, with the given key and value pairs.</summary>
        public static void AddHistory(UserState user, long historyType, params object[] keysAndValues)
        {
            var history = new Dictionary<string, object> { { "history_type", historyType }, { "created_at", JobHandlers.Now() } };
            for (var i = 0; i + 1 < keysAndValues.Length; i += 2)
            {
                history[(string)keysAndValues[i]] = keysAndValues[i + 1];
            }
            user.Histories.Add(history);
        }

        private static Answer PurchaseBySnsCoin(ApiHandlers api, Dictionary<string, object> req)
        {
            var product = new[] { GachaPoint, LivePoint, Item }.SelectMany(Products).Cast<Dictionary<string, object>>()
                .FirstOrDefault(p => (long)p["id"] == JobHandlers.Long(req, "id"));
            var contents = product == null ? new List<Dictionary<string, object>>() : ((List<object>)product["contents"]).Cast<Dictionary<string, object>>().ToList();
            if (product == null || contents.Any(c => (long)c["item_type"] != ItemStoryMainPoint && (long)c["item_type"] != ItemLivePoint)
                || !GachaHandlers.SpendSnsCoin(api.User.Status, (long)product["price"]))
            {
                return JobHandlers.Error("shop.m_shop_purchase_error");
            }
            var status = api.User.Status;
            foreach (var content in contents)
            {
                if ((long)content["item_type"] == ItemStoryMainPoint)
                {
                    status["story_main_point"] = (long)status["story_main_point"] + (long)content["amount"];
                }
                else
                {
                    // live points full from now
                    status["live_point_full_at"] = JobHandlers.Now();
                    status["live_point_broken"] = 0L;
                }
            }
            AddHistory(api.User, HistoryShop, "detail", product["name"]);
            AddHistory(api.User, HistoryVirtualMoneyConsumed, "detail", product["name"], "name", product["name"], "amount", product["price"]);
            return JobHandlers.Unchanged(api);
        }

        /// <summary>A page (0 the first) of the user's histories of a kind, newest first, each with created_at and the keys given.</summary>
        private static Answer FetchHistories(ApiHandlers api, long historyType, long page, params string[] keys)
        {
            var histories = Histories(api.User, historyType);
            return Answer.Ok(new Dictionary<string, object> {
                { "history_items", histories.Skip((int)page * HistoryPageSize).Take(HistoryPageSize).Select(h => (object)Pick(h, keys.Concat(new[] { "created_at" }).ToArray())).ToList() },
                { "page", page },
                { "page_count", (long)Math.Max(1, (histories.Count + HistoryPageSize - 1) / HistoryPageSize) },
            });
        }

        private static List<Dictionary<string, object>> Histories(UserState user, long historyType)
        {
            return user.Histories.Where(h => (long)h["history_type"] == historyType).Reverse().ToList();
        }

        private static Dictionary<string, object> Pick(Dictionary<string, object> history, params string[] keys)
        {
            return keys.ToDictionary(k => k, k => history[k]);
        }

        private static List<object> Products(long category)
        {
            var products = new List<object>();
            if (category == VirtualMoney)
            {
                products.Add(Product(101, "60 Prism", BuyMoney, null, 120, Content("Prism", ItemSnsCoin, null, 60, true)));
                products.Add(Product(102, "300 Prism", BuyMoney, null, 600, Content("Prism", ItemSnsCoin, null, 300, true)));
            }
            else if (category == LivePoint)
            {
                products.Add(Product(301, "LP recovery", BuySnsCoin, null, 10, Content("LP", ItemLivePoint, null, 10, false)));
            }
            else if (category == GachaPoint)
            {
                foreach (var point in MasterTables.Select("SELECT id FROM m_gacha_point ORDER BY id"))
                {
                    products.Add(Product(200 + (long)point["id"], "Gacha point", BuySnsCoin, null, 50, Content("Gacha point", ItemGachaPoint, (long)point["id"], 1, false)));
                }
            }
            else if (category == Item)
            {
                products.Add(Product(401, "Story key", BuySnsCoin, null, 30, Content("Story key", ItemStoryMainPoint, null, 1, false)));
            }
            return products;
        }

        private static Dictionary<string, object> Product(long id, string name, long buyType, long? buyId, long price, Dictionary<string, object> content)
        {
            return new Dictionary<string, object> {
                { "id", id }, { "platform_product_master_id", id }, { "platform_product_id", buyType == BuyMoney ? "penguin.product_" + id : null },
                { "name", name }, { "shop_display_name", name }, { "thumbnail_asset_path", "shop/product/" + id },
                { "buy_type", buyType }, { "buy_id", buyId }, { "price", price },
                { "is_new_commer_sale", false }, { "is_day_limited_sale", false }, { "is_week_limited_sale", false },
                { "is_month_limited_sale", false }, { "is_total_limited_sale", false }, { "is_exist_timelimit", false },
                { "sale_end_time", null }, { "limit_amount", null }, { "limited_remaining_amount", null },
                { "contents", new List<object> { content } },
            };
        }

        private static Dictionary<string, object> Content(string name, long itemType, long? itemId, long amount, bool isPaid)
        {
            return new Dictionary<string, object> {
                { "name", name }, { "item_type", itemType }, { "item_id", itemId }, { "item_grade", null }, { "amount", amount }, { "is_paid", isPaid },
            };
        }
    }
}
