// Stand-in server: /card/fetchLevelUpCampaignList (no campaign runs), /card/setLockStatus and /card/setCardImageStep
// (the card's is_lock, current_card_image_step; an unknown card changes nothing) and /card/levelUpCard. A level-up adds
// to the base card the exp of each consumed card (m_card_rarity_setting.use_card_exp of its rarity) and of
// each consumed exp item (m_card_exp_item.card_exp x amount), takes the level of m_card_level that the exp
// reaches (capped by m_card_rarity_grade_setting.max_level of the card's grade), removes the consumed cards
// and items (a consumed card goes into the user's card consumed history), marks the main-play guide's lesson done
// (user_status.tutorial_main_play_card_level_up), and answers the user_model diff. /deck/saveDeckCard puts the user card (or none) in the deck's slot
// (user_card_id_<card_index_id>); with swap_card_index_id the card that stood there moves to that slot.
// /deck/saveDeckName names the deck, /deck/saveMainDeck makes it the user's main deck (user_status.main_deck_id), and
// /deck/saveRecommendDeckCard fills the deck with the given cards in the slots of Constant.RecommendDeckOrder.
// /card/gradeupCard adds to the base card the grades of the consumed cards of the same master card (up to
// m_card_rarity_setting.max_grade), removes them and gives m_card_gradeup_reward's content unlock items for each.
// /content/unlock opens a card's content board up to the stage (content_flow_stage), the stages between paid together
// with their m_card_content_flow_restriction items (uses_items) or their use_sns_coin (free coins first), and gives
// each opened content: the suit (has_suit), the next side story (story_side_no).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    public static class CardHandlers
    {
        /// <summary>CardConsumedHistoryReason.CardLevelUp.</summary>
        private const long CardConsumedByLevelUp = 1;

        public static void Register(ApiHandlers api)
        {
            api.Handlers["/card/fetchLevelUpCampaignList"] = req => Answer.Ok(new Dictionary<string, object> { { "campaigns", new List<object>() } });
            api.Handlers["/card/levelUpCard"] = req => LevelUp(api, req);
            api.Handlers["/card/setLockStatus"] = req => SetCardField(api, req, "is_lock", req.ContainsKey("locked") && true.Equals(req["locked"]));
            api.Handlers["/card/setCardImageStep"] = req => SetCardField(api, req, "current_card_image_step", JobHandlers.Long(req, "step"));
            api.Handlers["/deck/saveDeckCard"] = req => SaveDeckCard(api, req);
            api.Handlers["/card/gradeupCard"] = req => Gradeup(api, req);
            api.Handlers["/content/unlock"] = req => UnlockContent(api, req);
            api.Handlers["/deck/saveDeckName"] = req => SaveDeck(api, req, deck => deck["name"] = req.ContainsKey("name") ? req["name"] : null);
            api.Handlers["/deck/saveMainDeck"] = req =>
            {
                api.User.Status["main_deck_id"] = JobHandlers.Long(req, "deck_id");
                return JobHandlers.Unchanged(api);
            };
            api.Handlers["/deck/saveRecommendDeckCard"] = req => SaveDeck(api, req, deck =>
            {
                var ids = ((List<object>)req["user_card_ids"]).Select(Convert.ToInt64).ToList();
                for (var i = 0; i < RecommendDeckOrder.Length; i++)
                {
                    deck["user_card_id_" + RecommendDeckOrder[i]] = i < ids.Count ? (object)ids[i] : null;
                }
            });
        }

        /// <summary>Constant.RecommendDeckOrder: the slots that the recommended cards fill, the strongest first.</summary>
        private static readonly long[] RecommendDeckOrder = { 4, 3, 5, 2, 6, 1, 7 };

        /// <summary>Changes the deck of deck_id (a deck not yet saved starts empty).</summary>
        private static Answer SaveDeck(ApiHandlers api, Dictionary<string, object> req, Action<Dictionary<string, object>> change)
        {
            var diff = new UserModelDiff(api.User);
            var deckId = JobHandlers.Long(req, "deck_id");
            var current = diff.Get(UserModelDiff.Decks, deckId);
            var deck = current == null ? new Dictionary<string, object> { { "deck_id", deckId }, { "name", null } } : new Dictionary<string, object>(current);
            change(deck);
            diff.Set(UserModelDiff.Decks, deckId, deck);
            return Answer.Ok(new Dictionary<string, object> { { "user_model", diff.UserModel() } });
        }

        /// <summary>Puts a user card (or none) in a deck's slot; a swap moves the slot's former card to the other slot.</summary>
        private static Answer SaveDeckCard(ApiHandlers api, Dictionary<string, object> req)
        {
            var slot = "user_card_id_" + JobHandlers.Long(req, "card_index_id");
            var userCardId = req.ContainsKey("user_card_id") && req["user_card_id"] != null ? (object)JobHandlers.Long(req, "user_card_id") : null;
            if (userCardId != null && new UserModelDiff(api.User).Get(UserModelDiff.Cards, (long)userCardId) == null)
            {
                return JobHandlers.Unchanged(api);
            }
            return SaveDeck(api, req, deck =>
            {
                object former;
                deck.TryGetValue(slot, out former);
                deck[slot] = userCardId;
                if (req.ContainsKey("swap_card_index_id") && req["swap_card_index_id"] != null)
                {
                    deck["user_card_id_" + JobHandlers.Long(req, "swap_card_index_id")] = former;
                }
            });
        }

        /// <summary>Sets one field of the user's card (an unknown card changes nothing).</summary>
        private static Answer SetCardField(ApiHandlers api, Dictionary<string, object> req, string field, object value)
        {
            var diff = new UserModelDiff(api.User);
            var id = JobHandlers.Long(req, "user_card_id");
            var card = diff.Get(UserModelDiff.Cards, id);
            if (card == null)
            {
                return JobHandlers.Unchanged(api);
            }
            card = new Dictionary<string, object>(card);
            card[field] = value;
            diff.Set(UserModelDiff.Cards, id, card);
            return Answer.Ok(new Dictionary<string, object> { { "user_model", diff.UserModel() } });
        }

        /// <summary>A new user card of the master card and its unique entry (made, or counted once more).</summary>
        public static long GiveCard(UserModelDiff diff, long cardMasterId)
        {
            var id = diff.Entries(UserModelDiff.Cards).Select(e => e.Key).DefaultIfEmpty(0L).Max() + 1;
            var now = JobHandlers.Now();
            diff.Set(UserModelDiff.Cards, id, new Dictionary<string, object> {
                { "id", id }, { "card_master_id", cardMasterId }, { "is_lock", false }, { "level", 1L }, { "exp", 0L },
                { "skill_level", 1L }, { "skill_exp", 0L }, { "grade", 1L }, { "acquired_at", now }, { "current_card_image_step", 1L },
            });
            var unique = diff.Get(UserModelDiff.CardUniques, cardMasterId);
            if (unique == null)
            {
                unique = new Dictionary<string, object> {
                    { "card_master_id", cardMasterId }, { "unlocked_card_image_step", 1L }, { "live_participation_count", 0L },
                    { "has_suit", false }, { "acquired_count", 0L }, { "add_ability_stage", 0L }, { "content_flow_stage", 0L },
                    { "voice_condition_stage", 0L }, { "story_side_no", 0L }, { "last_took_off_suit_at", null },
                    { "first_acquired_at", now }, { "gradeup_count", 0L }, { "exchange_to_medal_count", 0L }, { "max_level_count", 0L },
                };
            }
            else
            {
                unique = new Dictionary<string, object>(unique);
            }
            unique["acquired_count"] = (long)unique["acquired_count"] + 1;
            diff.Set(UserModelDiff.CardUniques, cardMasterId, unique);
            return id;
        }

        private static Answer Gradeup(ApiHandlers api, Dictionary<string, object> req)
        {
            var diff = new UserModelDiff(api.User);
            var baseId = JobHandlers.Long(req, "base_user_card_id");
            var baseCard = diff.Get(UserModelDiff.Cards, baseId);
            var consumed = ((List<object>)req["consumed_user_card_ids"]).Select(id => diff.Get(UserModelDiff.Cards, Convert.ToInt64(id))).ToList();
            if (baseCard == null || consumed.Count == 0 || consumed.Any(c => c == null || c == baseCard || !c["card_master_id"].Equals(baseCard["card_master_id"])))
            {
                return JobHandlers.Unchanged(api);
            }
            var cardMasterId = (long)baseCard["card_master_id"];
            var card = MasterTables.Select(
                "SELECT c.rarity, c.live_attribute, s.max_grade FROM m_card c JOIN m_card_rarity_setting s ON s.rarity = c.rarity WHERE c.id = ?", cardMasterId)[0];
            var graded = new Dictionary<string, object>(baseCard);
            graded["grade"] = Math.Min((long)baseCard["grade"] + consumed.Sum(c => (long)c["grade"]), (long)card["max_grade"]);
            diff.Set(UserModelDiff.Cards, baseId, graded);
            foreach (var c in consumed)
            {
                diff.Delete(UserModelDiff.Cards, (long)c["id"]);
            }
            var unique = new Dictionary<string, object>(diff.Get(UserModelDiff.CardUniques, cardMasterId));
            unique["gradeup_count"] = (long)unique["gradeup_count"] + 1;
            diff.Set(UserModelDiff.CardUniques, cardMasterId, unique);
            foreach (var reward in MasterTables.Select(
                "SELECT content_unlock_item_id, amount FROM m_card_gradeup_reward WHERE rarity = ? AND live_attribute = ?", (long)card["rarity"], (long)card["live_attribute"]))
            {
                GiveContentUnlockItem(diff, (long)reward["content_unlock_item_id"], (long)reward["amount"] * consumed.Count);
            }
            return Answer.Ok(new Dictionary<string, object> { { "user_model", diff.UserModel() } });
        }

        /// <summary>Adds (or, with a negative amount, takes) content unlock items; none left removes the entry.</summary>
        public static void GiveContentUnlockItem(UserModelDiff diff, long itemId, long amount)
        {
            var owned = diff.Get(UserModelDiff.ContentUnlockItems, itemId);
            var left = (owned == null ? 0L : (long)owned["amount"]) + amount;
            if (left > 0)
            {
                diff.Set(UserModelDiff.ContentUnlockItems, itemId, new Dictionary<string, object> { { "content_unlock_item_id", itemId }, { "amount", left } });
            }
            else
            {
                diff.Delete(UserModelDiff.ContentUnlockItems, itemId);
            }
        }

        private static Answer UnlockContent(ApiHandlers api, Dictionary<string, object> req)
        {
            var diff = new UserModelDiff(api.User);
            var cardId = JobHandlers.Long(req, "card_id");
            var stage = JobHandlers.Long(req, "stage");
            var unique = diff.Get(UserModelDiff.CardUniques, cardId);
            if (unique == null)
            {
                return JobHandlers.Unchanged(api);
            }
            var flowId = (long)MasterTables.Select("SELECT content_flow_id FROM m_card WHERE id = ?", cardId)[0]["content_flow_id"];
            var current = (long)unique["content_flow_stage"];
            var groups = MasterTables.Select("SELECT use_sns_coin FROM m_card_content_flow_group WHERE flow_id = ? AND stage > ? AND stage <= ?", flowId, current, stage);
            var items = MasterTables.Select(
                "SELECT content_unlock_item_id, SUM(amount) AS amount FROM m_card_content_flow_restriction WHERE flow_id = ? AND stage > ? AND stage <= ? GROUP BY content_unlock_item_id",
                flowId, current, stage);
            if (groups.Count == 0)
            {
                return JobHandlers.Unchanged(api);
            }
            if (true.Equals(req["uses_items"]))
            {
                if (items.Any(i => diff.Get(UserModelDiff.ContentUnlockItems, (long)i["content_unlock_item_id"]) == null
                    || (long)diff.Get(UserModelDiff.ContentUnlockItems, (long)i["content_unlock_item_id"])["amount"] < (long)i["amount"]))
                {
                    return JobHandlers.Unchanged(api);
                }
                foreach (var item in items)
                {
                    GiveContentUnlockItem(diff, (long)item["content_unlock_item_id"], -(long)item["amount"]);
                }
            }
            else if (groups.Any(g => g["use_sns_coin"] == null) || !GachaHandlers.SpendSnsCoin(api.User.Status, groups.Sum(g => (long)g["use_sns_coin"])))
            {
                return JobHandlers.Unchanged(api);
            }

            unique = new Dictionary<string, object>(unique);
            unique["content_flow_stage"] = stage;
            foreach (var content in MasterTables.Select("SELECT content_type FROM m_card_content_flow WHERE id = ? AND stage > ? AND stage <= ?", flowId, current, stage))
            {
                // ContentType.Suit 3, ContentType.SideStory 4 (the contents that m_card_content_flow holds)
                if ((long)content["content_type"] == 3)
                {
                    unique["has_suit"] = true;
                }
                else if ((long)content["content_type"] == 4)
                {
                    unique["story_side_no"] = (long)unique["story_side_no"] + 1;
                }
            }
            diff.Set(UserModelDiff.CardUniques, cardId, unique);
            return Answer.Ok(new Dictionary<string, object> { { "user_model", diff.UserModel() } });
        }

        private static Answer LevelUp(ApiHandlers api, Dictionary<string, object> req)
        {
            var diff = new UserModelDiff(api.User);
            var baseId = JobHandlers.Long(req, "base_user_card_id");
            var baseCard = diff.Get(UserModelDiff.Cards, baseId);
            var consumedIds = req.ContainsKey("consumed_user_card_ids") && req["consumed_user_card_ids"] != null
                ? ((List<object>)req["consumed_user_card_ids"]).Select(Convert.ToInt64).ToList() : new List<long>();
            var items = req.ContainsKey("consumed_card_exp_items") && req["consumed_card_exp_items"] != null
                ? ((List<object>)req["consumed_card_exp_items"]).Cast<Dictionary<string, object>>().ToList() : new List<Dictionary<string, object>>();
            // a call naming what the user does not have changes nothing (the rule has no error answer)
            if (baseCard == null || consumedIds.Contains(baseId) || consumedIds.Any(id => diff.Get(UserModelDiff.Cards, id) == null)
                || items.Any(item => diff.Get(UserModelDiff.CardExpItems, JobHandlers.Long(item, "id")) == null
                    || (long)diff.Get(UserModelDiff.CardExpItems, JobHandlers.Long(item, "id"))["amount"] < JobHandlers.Long(item, "amount")))
            {
                return JobHandlers.Unchanged(api);
            }

            var exp = (long)baseCard["exp"];
            foreach (var id in consumedIds)
            {
                var consumed = diff.Get(UserModelDiff.Cards, id);
                exp += (long)MasterTables.Select(
                    "SELECT s.use_card_exp FROM m_card c JOIN m_card_rarity_setting s ON s.rarity = c.rarity WHERE c.id = ?",
                    (long)consumed["card_master_id"])[0]["use_card_exp"];
                diff.Delete(UserModelDiff.Cards, id);
                ShopHandlers.AddHistory(api.User, ShopHandlers.HistoryCardConsumed, "card_master_id", consumed["card_master_id"], "reason", CardConsumedByLevelUp);
            }
            foreach (var item in items)
            {
                var itemId = JobHandlers.Long(item, "id");
                var amount = JobHandlers.Long(item, "amount");
                var owned = diff.Get(UserModelDiff.CardExpItems, itemId);
                var rows = MasterTables.Select("SELECT card_exp FROM m_card_exp_item WHERE id = ?", itemId);
                exp += rows.Count == 0 ? 0L : (long)rows[0]["card_exp"] * amount;
                var left = (long)owned["amount"] - amount;
                if (left > 0)
                {
                    diff.Set(UserModelDiff.CardExpItems, itemId, new Dictionary<string, object> { { "card_exp_item_id", itemId }, { "amount", left } });
                }
                else
                {
                    diff.Delete(UserModelDiff.CardExpItems, itemId);
                }
            }

            var cardMasterId = (long)baseCard["card_master_id"];
            var maxLevelRows = MasterTables.Select(
                "SELECT g.max_level FROM m_card c JOIN m_card_rarity_grade_setting g ON g.rarity = c.rarity WHERE c.id = ? AND g.grade = ?",
                cardMasterId, (long)baseCard["grade"]);
            var maxLevel = maxLevelRows.Count == 0 ? long.MaxValue : (long)maxLevelRows[0]["max_level"];
            var levels = MasterTables.Select("SELECT level, exp FROM m_card_level WHERE card_id = ? AND level <= ? ORDER BY level", cardMasterId, maxLevel);
            var reached = levels.Where(l => (long)l["exp"] <= exp).Select(l => (long)l["level"]).DefaultIfEmpty((long)baseCard["level"]).Max();
            var topLevel = levels.Count == 0 ? reached : (long)levels.Last()["level"];
            var levelled = new Dictionary<string, object>(baseCard);
            levelled["exp"] = reached == topLevel && levels.Count > 0 ? Math.Min(exp, (long)levels.Last()["exp"]) : exp;
            levelled["level"] = reached;
            diff.Set(UserModelDiff.Cards, baseId, levelled);
            if (reached == topLevel && (long)baseCard["level"] < topLevel)
            {
                var unique = new Dictionary<string, object>(diff.Get(UserModelDiff.CardUniques, cardMasterId));
                unique["max_level_count"] = (long)unique["max_level_count"] + 1;
                diff.Set(UserModelDiff.CardUniques, cardMasterId, unique);
            }
            // the main-play guide's lesson is done (CardLevelupDM reads the flag that the level-up turns true)
            api.User.Status["tutorial_main_play_card_level_up"] = true;
            return Answer.Ok(new Dictionary<string, object> { { "user_model", diff.UserModel() } });
        }
    }
}
