// Stand-in server: the profile paths (UserDetailDM, SettingsDM, InfoTriggerDM, HomeDM). /user/getUserDetail answers
// the asked user's detail from the state of that user (an id the server did not make is unknown): name, message,
// level, the main deck's leader card, each idol's love level, the heart links and the lives cleared (by live and by
// difficulty). /user/setProfile keeps the name and message, /user/setBirthday the birth month and day,
// /user/sendAppReview the review's answer (user_status.is_reviewed); an answer with a user_model carries the status.
// /home/refreshSnsCoin answers the status (its sns coins).
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    public static class ProfileHandlers
    {
        public static void Register(ApiHandlers api)
        {
            api.Handlers["/user/getUserDetail"] = req =>
            {
                UserState asked;
                return api.Users.TryGetValue((int)JobHandlers.Long(req, "user_id"), out asked) ? Answer.Ok(Detail(asked)) : null;
            };
            api.Handlers["/user/setProfile"] = req =>
            {
                api.User.Status["name"] = req.ContainsKey("name") ? req["name"] : null;
                api.User.Status["message"] = req.ContainsKey("message") ? req["message"] : null;
                return JobHandlers.Unchanged(api);
            };
            api.Handlers["/user/setBirthday"] = req =>
            {
                api.User.Status["birth_month"] = JobHandlers.Long(req, "month");
                api.User.Status["birth_day"] = JobHandlers.Long(req, "day");
                return JobHandlers.Unchanged(api);
            };
            api.Handlers["/user/sendAppReview"] = req =>
            {
                api.User.Status["is_reviewed"] = req["is_reviewed"];
                return Answer.Ok(new Dictionary<string, object> { { "store_url", null } });
            };
            api.Handlers["/home/refreshSnsCoin"] = req => JobHandlers.Unchanged(api);
        }

        private static Dictionary<string, object> Detail(UserState user)
        {
            var diff = new UserModelDiff(user);
            var deck = diff.Get(UserModelDiff.Decks, JobHandlers.Long(user.Status, "main_deck_id"));
            var leader = deck == null ? null : diff.Get(UserModelDiff.Cards, JobHandlers.Long(deck, "user_card_id_" + TitleHandlers.DeckLeaderSlot));
            var idols = diff.Entries(UserModelDiff.Idols).ToDictionary(e => e.Key, e => e.Value);
            var played = diff.Entries(UserModelDiff.LiveDifficultyPermanents).Select(e => e.Value).Where(p => JobHandlers.Long(p, "clear_count") > 0).ToList();
            var lives = new List<object>();
            var difficulties = new Dictionary<long, long>();
            foreach (var p in played)
            {
                var row = MasterTables.Select("SELECT d.difficulty, l.live_info_id FROM m_live_difficulty d JOIN m_live l ON l.id = d.live_id WHERE d.id = ?", JobHandlers.Long(p, "live_difficulty_id"))[0];
                lives.Add(new Dictionary<string, object> { { "live_info_id", row["live_info_id"] }, { "clear_count", p["clear_count"] } });
                difficulties[(long)row["difficulty"]] = (difficulties.ContainsKey((long)row["difficulty"]) ? difficulties[(long)row["difficulty"]] : 0L) + 1L;
            }
            return new Dictionary<string, object> {
                { "user_id", (long)user.UserId },
                { "name", user.Status.ContainsKey("name") ? user.Status["name"] : null },
                { "message", user.Status.ContainsKey("message") ? user.Status["message"] : null },
                { "last_login_at", JobHandlers.Now() },
                { "leader_card_id", leader == null ? 0L : leader["card_master_id"] },
                { "leader_card_image_step", leader == null ? 1L : leader["current_card_image_step"] },
                { "level", user.Status["level"] },
                { "can_friend_request", false },
                { "live_total_count", played.Sum(p => JobHandlers.Long(p, "clear_count")) },
                { "favorite_idol_id", user.Status["favorite_idol_id"] },
                { "user_friendship_list", diff.Entries(UserModelDiff.Friendships).Select(e => (object)new Dictionary<string, object> {
                    { "idol_friendship_id", e.Key }, { "friendship", e.Value["friendship"] } }).ToList() },
                { "user_idol_list", MasterTables.Select("SELECT id FROM m_idol").Select(r => (object)new Dictionary<string, object> {
                    { "idol_id", r["id"] },
                    { "love_level", idols.ContainsKey((long)r["id"]) ? idols[(long)r["id"]]["love_level"] : 1L },
                    { "live_participation_count", 0L } }).ToList() },
                { "user_difficulty_summary_list", difficulties.Select(d => (object)new Dictionary<string, object> {
                    { "live_difficulty", d.Key }, { "full_perfect_count", 0L }, { "full_combo_count", 0L }, { "clear_kinds_count", d.Value } }).ToList() },
                { "user_live_clear_count_list", lives },
            };
        }
    }
}
