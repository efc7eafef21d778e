// Stand-in server: /live/fetchLiveList, /live/fetchLiveSupporters, /live/startPermanent, /live/finishPermanent,
// /live/startCampaign, /live/finishCampaign, /live/stop, /live/recover and /live/fetchLiveRanking.
// The live list holds the server's Campaigns (the permanent lives come from the master data itself; a campaign's
// schedule is the server's): one to start with, the live 2 for a week. The supporters are the other players, and
// the stand-in keeps none (the client adds its own "no supporter" choice). Starting a permanent or campaign live
// spends the asked live points (at least the m_live_difficulty.live_point) from user_status (live_point_full_at /
// live_point_broken, as UserDM.GetLivePoint reads them) and answers a transaction id, the notes and the tap scores;
// finishing the transaction records the play in the user's map of its kind, user_live_difficulty_permanent_by_id or
// user_live_difficulty_campaign_by_id (a clear when hp is left) and gives the difficulty's reward_user_exp; a stop
// ends it as a play not cleared (or cancelled); a recovery takes the coins of a live's restored life. A difficulty's
// ranking holds the user alone (the stand-in keeps no other players): first with the best score once the difficulty
// is played, out of it (no rank) before. A start without the points, a campaign start after the campaign's end or
// an unknown transaction is answered with error_key.
// The live event's lives go the same way (/live/startEventMarathon, /live/finishEventMarathon, /live/stopEventMarathon),
// recorded in user_live_difficulty_event_marathon_by_id; a clear goes on in EventHandlers.Cleared.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    public static class LiveHandlers
    {
        /// <summary>Seconds one live point takes to come back (Constant.LivePointRecoverlyAt).</summary>
        private const long LivePointRecoverlyAt = 180L;

        /// <summary>LiveStatus.Cancel: a live given up from its pause (2, NotCleared: at its life's end).</summary>
        private const long LiveStatusCancel = 3L;

        /// <summary>Constant.SnsCoinPerLiveRecovery: the coins a live's recovery takes.</summary>
        private const long SnsCoinPerLiveRecovery = 10L;

        /// <summary>Milliseconds between two notes of the answered score.</summary>
        private const long NoteInterval = 500L;

        /// <summary>Milliseconds before the first note: past the longest time a note takes to come down (2000).</summary>
        internal const long LeadIn = 3000L;

        /// <summary>Tracks a button spans (Player.NumCapturersPerButton): a note on a button is on every fourth track.</summary>
        private const long TracksPerButton = 4L;

        /// <summary>The lives on campaign (LiveCampaign): live_id, end_at, remaining_play_count, display_priority, bonus_type.</summary>
        public static readonly List<object> Campaigns = new List<object> {
            new Dictionary<string, object> {
                { "live_id", 2L }, { "end_at", JobHandlers.Now() + 7L * 24L * 3600L }, { "remaining_play_count", null },
                { "display_priority", 1L }, { "bonus_type", null },
            },
        };

        public static void Register(ApiHandlers api)
        {
            var transactions = new Dictionary<long, Dictionary<string, object>>();
            api.Handlers["/live/fetchLiveList"] = req => Answer.Ok(new Dictionary<string, object> { { "live_campaign_list", Campaigns } });
            api.Handlers["/live/fetchLiveSupporters"] = req => Answer.Ok(new Dictionary<string, object> { { "supporters", new List<object>() } });
            api.Handlers["/live/startPermanent"] = req => Start(api, transactions, req, UserModelDiff.LiveDifficultyPermanents);
            api.Handlers["/live/finishPermanent"] = req => Finish(api, transactions, req);
            api.Handlers["/live/startCampaign"] = req => Start(api, transactions, req, UserModelDiff.LiveDifficultyCampaigns);
            api.Handlers["/live/finishCampaign"] = req => Finish(api, transactions, req);
            api.Handlers["/live/stop"] = req => Stop(api, transactions, req);
            api.Handlers["/live/recover"] = req => Recover(api, transactions, req);
            api.Handlers["/live/fetchLiveRanking"] = req => Ranking(api, req);
            api.Handlers["/live/startEventMarathon"] = req => Start(api, transactions, req, UserModelDiff.LiveDifficultyEventMarathons);
            api.Handlers["/live/finishEventMarathon"] = req => Finish(api, transactions, req);
            api.Handlers["/live/stopEventMarathon"] = req => Stop(api, transactions, req);
        }

        /// <summary>A live's start: the transaction keeps its difficulty and the user's map (kind) that its end records in.</summary>
        private static Answer Start(ApiHandlers api, Dictionary<long, Dictionary<string, object>> transactions, Dictionary<string, object> req, string kind)
        {
            var difficulties = MasterTables.Select(
                "SELECT d.id, d.live_point, d.difficulty_num, s.button_num FROM m_live_difficulty d " +
                "JOIN m_live_difficulty_setting s ON s.difficulty = d.difficulty WHERE d.live_id = ? AND d.difficulty = ?",
                JobHandlers.Long(req, "live_id"), JobHandlers.Long(req, "live_difficulty"));
            var consume = JobHandlers.Long(req, "consume_live_point");
            if (kind == UserModelDiff.LiveDifficultyCampaigns && !Campaigns.Cast<Dictionary<string, object>>()
                .Any(c => (long)c["live_id"] == JobHandlers.Long(req, "live_id") && (long)c["end_at"] > JobHandlers.Now()))
            {
                // the campaign has ended since the live list (StartLiveRecoverableExceptionResponse: "tag.id")
                return JobHandlers.Error("live.ui_View_LivePrepare_LiveSelect_1");
            }
            if (difficulties.Count == 0 || consume < (long)difficulties[0]["live_point"] || !Spend(api.User.Status, consume))
            {
                return JobHandlers.Error("live_point_shortage");
            }
            var transactionId = (long)transactions.Count + 1;
            difficulties[0]["kind"] = kind;
            transactions[transactionId] = difficulties[0];

            var notes = Notes(difficulties[0]);
            var tapInfo = new Dictionary<string, object>();
            foreach (var key in new[] { "maxperfect", "perfect", "great", "ok", "miss", "score_up_maxperfect", "score_up_perfect",
                "score_up_great", "score_up_ok", "score_up_miss", "long_note_hold", "cutin", "full_combo", "poor_to_great_count", "poor_to_perfect_count" })
            {
                tapInfo[key] = 0L;
            }
            tapInfo["maxperfect"] = 100L;
            tapInfo["perfect"] = 80L;
            tapInfo["great"] = 50L;
            tapInfo["ok"] = 20L;
            return Answer.Ok(new Dictionary<string, object> {
                { "transaction_id", transactionId }, { "note_info_list", notes }, { "live_tap_info", tapInfo } });
        }

        /// <summary>The notes of a difficulty's chart (difficulty_num notes over its button_num tracks), after the lead-in.</summary>
        internal static List<object> Notes(Dictionary<string, object> difficulty)
        {
            var notes = new List<object>();
            var count = (long)difficulty["difficulty_num"];
            var tracks = (long)difficulty["button_num"];
            for (var i = 0L; i < count; i++)
            {
                notes.Add(new Dictionary<string, object> {
                    { "tap_time", LeadIn + i * NoteInterval }, { "track_index", i % tracks * TracksPerButton }, { "long_duration", 0L },
                    { "is_long_head", false }, { "is_long_tail", false }, { "is_synchro", false }, { "is_slide", false },
                    { "slide_note_icon_type", 0L }, { "skill_note_type", 1L }, { "note_effect", 0L } });
            }
            return notes;
        }

        /// <summary>Takes the points from the status as UserDM.GetLivePoint counts them; false when too few.</summary>
        private static bool Spend(Dictionary<string, object> status, long consume)
        {
            var levels = MasterTables.Select("SELECT live_point_limit FROM m_user_level WHERE level = ?", (long)status["level"]);
            var limit = (long)levels[0]["live_point_limit"];
            var broken = (long)status["live_point_broken"];
            var now = JobHandlers.Now();
            long point;
            if (broken > limit)
            {
                point = broken;
            }
            else
            {
                var recovery = (long)status["live_point_full_at"] - now;
                point = recovery > 0L ? limit - ((recovery - 1L) / LivePointRecoverlyAt + 1L) : limit;
            }
            if (point < consume)
            {
                return false;
            }
            var left = point - consume;
            if (left > limit)
            {
                status["live_point_broken"] = left;
            }
            else
            {
                status["live_point_broken"] = 0L;
                status["live_point_full_at"] = now + (limit - left) * LivePointRecoverlyAt;
            }
            return true;
        }

        private static Answer Finish(ApiHandlers api, Dictionary<long, Dictionary<string, object>> transactions, Dictionary<string, object> req)
        {
            var transactionId = JobHandlers.Long(req, "transaction_id");
            Dictionary<string, object> difficulty;
            if (!transactions.TryGetValue(transactionId, out difficulty))
            {
                return JobHandlers.Error("live_transaction_not_found");
            }
            transactions.Remove(transactionId);
            var result = (Dictionary<string, object>)req["live_result"];
            var score = JobHandlers.Long(result, "score");
            var combo = JobHandlers.Long(result, "combo");
            var cleared = JobHandlers.Long(result, "hp") > 0L;
            var rewards = MasterTables.Select("SELECT reward_user_exp FROM m_live_difficulty WHERE id = ?", (long)difficulty["id"]);
            var exp = cleared ? (long)rewards[0]["reward_user_exp"] : 0L;
            api.User.Status["exp"] = (long)api.User.Status["exp"] + exp;

            var diff = new UserModelDiff(api.User);
            var id = (long)difficulty["id"];
            var played = Played(diff, difficulty);
            played["max_score"] = Math.Max((long)played["max_score"], score);
            played["max_combo"] = Math.Max((long)played["max_combo"], combo);
            played["play_count"] = (long)played["play_count"] + 1L;
            played[cleared ? "clear_count" : "not_cleared_count"] = (long)played[cleared ? "clear_count" : "not_cleared_count"] + 1L;
            diff.Set((string)difficulty["kind"], id, played);
            if (cleared && (string)difficulty["kind"] == UserModelDiff.LiveDifficultyEventMarathons)
            {
                EventHandlers.Cleared(diff, api.User);
            }
            return Answer.Ok(new Dictionary<string, object> {
                { "user_model", diff.UserModel() },
                { "reward", new Dictionary<string, object> { { "user_gain_exp", exp }, { "clear_reward_list", new List<object>() } } },
                { "can_friend_request", false } });
        }

        /// <summary>The user's record of a transaction's difficulty in its kind's map (a copy to change), or a new one.</summary>
        private static Dictionary<string, object> Played(UserModelDiff diff, Dictionary<string, object> difficulty)
        {
            var id = (long)difficulty["id"];
            var entry = diff.Get((string)difficulty["kind"], id);
            return entry == null
                ? new Dictionary<string, object> {
                    { "live_difficulty_id", id }, { "max_score", 0L }, { "max_combo", 0L }, { "play_count", 0L }, { "clear_count", 0L },
                    { "cancel_count", 0L }, { "not_cleared_count", 0L }, { "score_achievement", 0L }, { "combo_achievement", 0L },
                    { "clear_achievement", 0L }, { "is_full_combo", false }, { "is_perfect_combo", false } }
                : new Dictionary<string, object>(entry);
        }

        /// <summary>A live given up (LiveStatus 2 not cleared, 3 cancelled): the play is counted as such and its transaction ends.</summary>
        private static Answer Stop(ApiHandlers api, Dictionary<long, Dictionary<string, object>> transactions, Dictionary<string, object> req)
        {
            var transactionId = JobHandlers.Long(req, "transaction_id");
            Dictionary<string, object> difficulty;
            if (!transactions.TryGetValue(transactionId, out difficulty))
            {
                return JobHandlers.Error("live_transaction_not_found");
            }
            transactions.Remove(transactionId);
            var diff = new UserModelDiff(api.User);
            var played = Played(diff, difficulty);
            var counted = JobHandlers.Long(req, "live_status") == LiveStatusCancel ? "cancel_count" : "not_cleared_count";
            played["play_count"] = (long)played["play_count"] + 1L;
            played[counted] = (long)played[counted] + 1L;
            diff.Set((string)difficulty["kind"], (long)difficulty["id"], played);
            return Answer.Ok(new Dictionary<string, object> { { "user_model", diff.UserModel() } });
        }

        /// <summary>The life of a live in play restored for SnsCoinPerLiveRecovery coins, the free ones first.</summary>
        private static Answer Recover(ApiHandlers api, Dictionary<long, Dictionary<string, object>> transactions, Dictionary<string, object> req)
        {
            if (!transactions.ContainsKey(JobHandlers.Long(req, "transaction_id")))
            {
                return JobHandlers.Error("live_transaction_not_found");
            }
            var status = api.User.Status;
            var keys = new[] { "free_sns_coin", "google_sns_coin", "apple_sns_coin" };
            if (keys.Sum(key => (long)status[key]) < SnsCoinPerLiveRecovery)
            {
                return JobHandlers.Error("sns_coin_shortage");
            }
            var left = SnsCoinPerLiveRecovery;
            foreach (var key in keys)
            {
                var spent = Math.Min(left, (long)status[key]);
                status[key] = (long)status[key] - spent;
                left -= spent;
            }
            return JobHandlers.Unchanged(api);
        }

        /// <summary>The ranking of a difficulty (FetchLiveRankingResponse): the user, first once the difficulty is played.</summary>
        private static Answer Ranking(ApiHandlers api, Dictionary<string, object> req)
        {
            var diff = new UserModelDiff(api.User);
            var id = JobHandlers.Long(req, "live_difficulty_id");
            var played = diff.Get(UserModelDiff.LiveDifficultyPermanents, id) ?? diff.Get(UserModelDiff.LiveDifficultyCampaigns, id);
            var mine = new Dictionary<string, object> { { "ranking", null }, { "score", null } };
            var users = new List<object>();
            if (played != null)
            {
                mine["ranking"] = 1L;
                mine["score"] = played["max_score"];
                var deck = diff.Get(UserModelDiff.Decks, (long)api.User.Status["main_deck_id"]);
                var card = diff.Get(UserModelDiff.Cards, Convert.ToInt64(deck["user_card_id_4"]));
                var idolId = MasterTables.Select("SELECT idol_id FROM m_card WHERE id = ?", (long)card["card_master_id"])[0]["idol_id"];
                object name;
                api.User.Status.TryGetValue("name", out name);
                users.Add(new Dictionary<string, object> {
                    { "user_id", (long)api.User.UserId }, { "name", name }, { "level", api.User.Status["level"] },
                    { "main_deck_leader_card_idol_love_level", diff.Get(UserModelDiff.Idols, (long)idolId)["love_level"] },
                    { "main_deck_leader_card_id", card["card_master_id"] }, { "main_deck_leader_card_level", card["level"] },
                    { "main_deck_leader_card_image_step", card["current_card_image_step"] },
                    { "main_deck_leader_card_grade", card["grade"] }, { "ranking", 1L }, { "score", played["max_score"] } });
            }
            return Answer.Ok(new Dictionary<string, object> { { "ranking_users", users }, { "my_ranking", mine } });
        }
    }
}
