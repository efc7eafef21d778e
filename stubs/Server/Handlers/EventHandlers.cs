// Stand-in server: the live events (marathons) of its master rows (m_event_marathon and the tables beside it):
// fetchHomeInfo's live_event_list (a closed one too, for its story) and the top banner of one not ended (to the
// event's top), /eventMarathon/fetchLiveEventMarathon and /eventMarathon/fetchLiveEventMarathonRanking,
// /eventMarathon/entryLiveEventMarathon (the user enters at a difficulty: user_event_marathon_by_id, status
// Entrance) and /eventMarathon/retireLiveEventMarathon (status Retired, back to the first live; the points stay).
// The event's lives are played through LiveHandlers (/live/startEventMarathon, finishEventMarathon,
// stopEventMarathon, recorded in user_live_difficulty_event_marathon_by_id); a clear gives the clear bonus of the
// user's difficulty, goes on to the next live (after the last, the first again) and hands over the point rewards
// reached: an item into the present box, a story episode into user_story_event_marathon_by_id.
// /story/hasReadStoryEventMarathon reads an episode the user has; /story/unlockStoryEventMarathon opens one for its
// story_event_point (user_status.story_event_point). The ranking holds the users with the event's points (and the
// caller), by points. A call on another event, or an entry once the event is closed, is answered with error_key.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    public static class EventHandlers
    {
        /// <summary>EventMarathonStatus: Entrance (entered, playing), Retired (given up; not named by the client).</summary>
        private const long Entrance = 1, Retired = 2;

        /// <summary>BannerTransitionType.EventTop.</summary>
        private const long BannerToEventTop = 6;

        /// <summary>PresentRouteType.EventMarathonPointReward.</summary>
        private const long RouteEventMarathonPointReward = 17;

        public static void Register(ApiHandlers api)
        {
            api.Handlers["/eventMarathon/fetchLiveEventMarathon"] = req => Fetch(api, req);
            api.Handlers["/eventMarathon/fetchLiveEventMarathonRanking"] = req => FetchRanking(api, req);
            api.Handlers["/eventMarathon/entryLiveEventMarathon"] = req => Entry(api, req);
            api.Handlers["/eventMarathon/retireLiveEventMarathon"] = req => Retire(api, req);
            api.Handlers["/story/hasReadStoryEventMarathon"] = req => ReadStory(api, req);
            api.Handlers["/story/unlockStoryEventMarathon"] = req => UnlockStory(api, req);
        }

        /// <summary>fetchHomeInfo's live_event_list: the events of the master rows, with their stories' episodes.</summary>
        public static List<object> LiveEvents()
        {
            return MasterTables.Select("SELECT * FROM m_event_marathon").Select(e => (object)new Dictionary<string, object> {
                { "event_id", e["id"] }, { "start_at", e["open_at"] }, { "open_at", e["open_at"] }, { "close_at", e["close_at"] },
                { "end_at", e["end_at"] }, { "title", e["title"] }, { "background_asset_path", e["background_asset_path"] },
                { "banner_asset_path", e["banner_asset_path"] }, { "bgm_cue_name", e["bgm_cue_name"] },
                { "story_event_episode_list", MasterTables.Select(
                    "SELECT unique_id, episode_no, title, file_name, story_event_point FROM m_story_event WHERE event_marathon_id = ?", (long)e["id"])
                    .Cast<object>().ToList() } }).ToList();
        }

        /// <summary>fetchHomeInfo's top_banner_list: the banner of an event not ended, leading to its top.</summary>
        public static List<object> Banners()
        {
            return MasterTables.Select("SELECT banner_asset_path FROM m_event_marathon WHERE end_at > ?", JobHandlers.Now()).Select(e => (object)new Dictionary<string, object> {
                { "image_path", e["banner_asset_path"] }, { "transition_type", BannerToEventTop }, { "transition_parameter", null } }).ToList();
        }

        /// <summary>A clear of the event's live: the clear bonus, the next live and the point rewards reached.</summary>
        public static void Cleared(UserModelDiff diff, UserState user)
        {
            var entry = diff.Entries(UserModelDiff.EventMarathons).First(e => (long)e.Value["status"] == Entrance);
            var id = entry.Key;
            var played = new Dictionary<string, object>(entry.Value);
            var before = (long)played["point"];
            var point = before + (long)MasterTables.Select("SELECT point FROM m_event_marathon_clear_bonus WHERE event_marathon_id = ? AND difficulty = ?",
                id, (long)played["difficulty"])[0]["point"];
            var lives = MasterTables.Select("SELECT live_no FROM m_event_marathon_live WHERE event_marathon_id = ?", id).Count;
            played["point"] = point;
            played["clear_count"] = (long)played["clear_count"] + 1L;
            played["current_live_clear_no"] = ((long)played["current_live_clear_no"] + 1L) % lives;
            played["max_live_clear_no"] = Math.Max((long)played["max_live_clear_no"], (long)played["clear_count"]);
            diff.Set(UserModelDiff.EventMarathons, id, played);
            foreach (var reward in MasterTables.Select("SELECT * FROM m_event_marathon_point_reward WHERE event_marathon_id = ? AND point_count > ? AND point_count <= ?", id, before, point))
            {
                if (reward["episode_no"] != null)
                {
                    var episode = MasterTables.Select("SELECT unique_id FROM m_story_event WHERE event_marathon_id = ? AND episode_no = ?", id, (long)reward["episode_no"]);
                    diff.Set(UserModelDiff.StoryEventMarathons, (long)episode[0]["unique_id"], new Dictionary<string, object> { { "read_at", null } });
                    continue;
                }
                user.Presents.Add(new Dictionary<string, object> {
                    { "id", user.Presents.Count == 0 ? 1L : user.Presents.Max(p => JobHandlers.Long(p, "id")) + 1L },
                    { "item", new Dictionary<string, object> { { "item_type", reward["item_type"] }, { "item_id", reward["item_id"] }, { "amount", reward["amount"] } } },
                    { "present_route_type", RouteEventMarathonPointReward },
                    { "posted_at", JobHandlers.Now() },
                });
            }
        }

        private static Answer Fetch(ApiHandlers api, Dictionary<string, object> req)
        {
            var id = JobHandlers.Long(req, "event_marathon_id");
            var events = MasterTables.Select("SELECT open_at, close_at, end_at FROM m_event_marathon WHERE id = ?", id);
            if (events.Count == 0)
            {
                return JobHandlers.Error("event_marathon_not_found");
            }
            var stories = MasterTables.Select("SELECT point_count, episode_no FROM m_event_marathon_point_reward WHERE event_marathon_id = ? AND episode_no IS NOT NULL", id);
            var items = MasterTables.Select("SELECT point_count, item_type, item_id, amount FROM m_event_marathon_point_reward WHERE event_marathon_id = ? AND episode_no IS NULL", id);
            return Answer.Ok(new Dictionary<string, object> { { "live_event_marathon", new Dictionary<string, object> {
                { "id", id }, { "open_at", events[0]["open_at"] }, { "close_at", events[0]["close_at"] }, { "limit_at", events[0]["end_at"] },
                { "clear_bonus_list", MasterTables.Select("SELECT * FROM m_event_marathon_clear_bonus WHERE event_marathon_id = ?", id).Cast<object>().ToList() },
                { "live_list", MasterTables.Select("SELECT live_no, live_id FROM m_event_marathon_live WHERE event_marathon_id = ? ORDER BY live_no", id).Cast<object>().ToList() },
                { "mission_list", new List<object>() },
                { "point_reward_story_list", stories.Cast<object>().ToList() },
                { "point_reward_item_list", items.Select(r => (object)new Dictionary<string, object> { { "point_count", r["point_count"] }, { "item", Item(r) } }).ToList() },
                { "ranking_reward_list", RankingRewards(api, id) },
                { "ranking_user_list", RankingUsers(api, id) } } } });
        }

        private static Answer FetchRanking(ApiHandlers api, Dictionary<string, object> req)
        {
            var id = JobHandlers.Long(req, "event_marathon_id");
            if (MasterTables.Select("SELECT id FROM m_event_marathon WHERE id = ?", id).Count == 0)
            {
                return JobHandlers.Error("event_marathon_not_found");
            }
            return Answer.Ok(new Dictionary<string, object> { { "ranking_reward_list", RankingRewards(api, id) }, { "ranking_user_list", RankingUsers(api, id) } });
        }

        private static Answer Entry(ApiHandlers api, Dictionary<string, object> req)
        {
            var id = JobHandlers.Long(req, "event_marathon_id");
            var events = MasterTables.Select("SELECT close_at FROM m_event_marathon WHERE id = ?", id);
            if (events.Count == 0 || (long)events[0]["close_at"] <= JobHandlers.Now())
            {
                return JobHandlers.Error("event_marathon_closed");
            }
            var diff = new UserModelDiff(api.User);
            var entry = diff.Get(UserModelDiff.EventMarathons, id);
            var entered = entry == null
                ? new Dictionary<string, object> {
                    { "event_marathon_id", id }, { "point", 0L }, { "current_live_clear_no", 0L }, { "max_live_clear_no", 0L },
                    { "current_mission_id", null }, { "current_mission_count", 0L }, { "clear_count", 0L }, { "event_point_bonus", 0L } }
                : new Dictionary<string, object>(entry);
            entered["status"] = Entrance;
            entered["difficulty"] = JobHandlers.Long(req, "difficulty");
            diff.Set(UserModelDiff.EventMarathons, id, entered);
            return Answer.Ok(new Dictionary<string, object> { { "user_model", diff.UserModel() } });
        }

        private static Answer Retire(ApiHandlers api, Dictionary<string, object> req)
        {
            var diff = new UserModelDiff(api.User);
            var entry = diff.Get(UserModelDiff.EventMarathons, JobHandlers.Long(req, "event_marathon_id"));
            if (entry == null)
            {
                return JobHandlers.Error("event_marathon_not_entered");
            }
            var retired = new Dictionary<string, object>(entry);
            retired["status"] = Retired;
            retired["current_live_clear_no"] = 0L;
            diff.Set(UserModelDiff.EventMarathons, (long)retired["event_marathon_id"], retired);
            return Answer.Ok(new Dictionary<string, object> { { "user_model", diff.UserModel() } });
        }

        private static Answer ReadStory(ApiHandlers api, Dictionary<string, object> req)
        {
            var diff = new UserModelDiff(api.User);
            var episodes = Episode(req);
            if (episodes.Count == 0 || diff.Get(UserModelDiff.StoryEventMarathons, (long)episodes[0]["unique_id"]) == null)
            {
                return JobHandlers.Unchanged(api);
            }
            diff.Set(UserModelDiff.StoryEventMarathons, (long)episodes[0]["unique_id"], new Dictionary<string, object> { { "read_at", JobHandlers.Now() } });
            return Answer.Ok(new Dictionary<string, object> { { "user_model", diff.UserModel() } });
        }

        private static Answer UnlockStory(ApiHandlers api, Dictionary<string, object> req)
        {
            var diff = new UserModelDiff(api.User);
            var episodes = Episode(req);
            var point = JobHandlers.Long(api.User.Status, "story_event_point");
            if (episodes.Count == 0 || point < (long)episodes[0]["story_event_point"] || diff.Get(UserModelDiff.StoryEventMarathons, (long)episodes[0]["unique_id"]) != null)
            {
                return JobHandlers.Unchanged(api);
            }
            api.User.Status["story_event_point"] = point - (long)episodes[0]["story_event_point"];
            diff.Set(UserModelDiff.StoryEventMarathons, (long)episodes[0]["unique_id"], new Dictionary<string, object> { { "read_at", null } });
            return Answer.Ok(new Dictionary<string, object> { { "user_model", diff.UserModel() } });
        }

        private static List<Dictionary<string, object>> Episode(Dictionary<string, object> req)
        {
            return MasterTables.Select("SELECT unique_id, story_event_point FROM m_story_event WHERE event_marathon_id = ? AND episode_no = ?",
                JobHandlers.Long(req, "event_marathon_id"), JobHandlers.Long(req, "episode_no"));
        }

        private static Dictionary<string, object> Item(Dictionary<string, object> row)
        {
            return new Dictionary<string, object> { { "item_type", row["item_type"] }, { "item_id", row["item_id"] }, { "amount", row["amount"] } };
        }

        /// <summary>A user's event points (0 before the entry).</summary>
        private static long Point(UserState user, long id)
        {
            var entry = new UserModelDiff(user).Get(UserModelDiff.EventMarathons, id);
            return entry == null ? 0L : (long)entry["point"];
        }

        /// <summary>The ranking rewards by range; a range's border point is the least of the points ranked within it (at least 1).</summary>
        private static List<object> RankingRewards(ApiHandlers api, long id)
        {
            var points = RankingUsers(api, id).Cast<Dictionary<string, object>>().Where(u => (long)u["ranking"] > 0L).ToList();
            return MasterTables.Select("SELECT * FROM m_event_marathon_ranking_reward WHERE event_marathon_id = ? ORDER BY reward_range", id).Select(r => (object)new Dictionary<string, object> {
                { "reward_range", r["reward_range"] }, { "border_ranking", r["border_ranking"] },
                { "border_point", Math.Max(1L, points.Where(u => (long)r["border_ranking"] == 0L || (long)u["ranking"] <= (long)r["border_ranking"]).Select(u => (long)u["point"]).DefaultIfEmpty(0L).Min()) },
                { "item_list", new List<object> { Item(r) } } }).ToList();
        }

        /// <summary>The ranking: the caller and every user with the event's points, by points (those with none are not ranked).</summary>
        private static List<object> RankingUsers(ApiHandlers api, long id)
        {
            return api.Users.Values.Where(u => u == api.User || Point(u, id) > 0L).OrderByDescending(u => Point(u, id)).Select((u, i) =>
            {
                var row = FriendHandlers.OtherUser(api.User, u);
                row["point"] = Point(u, id);
                row["ranking"] = (long)row["point"] > 0L ? i + 1L : 0L;
                return (object)row;
            }).ToList();
        }
    }
}
