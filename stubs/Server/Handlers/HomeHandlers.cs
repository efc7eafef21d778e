// Stand-in server: the paths of Home (HomeDM). /home/sendLove takes the taps on the home idol (the favourite idol):
// each tap gives the idol LovePerTap love, its love_level follows m_idol_love_level, and
// user_status.last_love_sent_at / sent_love_count record the sending (the count starts again once
// Constant.HomeTapLimitTime has passed since the last sending). /present/fetchPresent lists UserState.Presents;
// /present/receivePresent hands the asked presents over (sns coins to user_status.free_sns_coin, event keys to
// user_status.story_event_point, a card as the gacha gives one) and drops them from the box; an id not in the box is
// skipped. The first /home/fetchHomeInfo of a day gives the daily login bonus (LoginBonusCoins sns coins, into the
// present box by the login bonus route). Missions (m_mission): a sending that brings the favourite idol's love_level
// to a LoveLevel mission's condition clears its stage (user_mission_by_mission) and puts its reward into the present
// box by the mission route.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    public static class HomeHandlers
    {
        /// <summary>The love one tap gives (two taps reach love level 2 within the client's three sendings an hour).</summary>
        public const long LovePerTap = 50;

        /// <summary>Constant.HomeTapLimitTime: the seconds over which sendings are counted.</summary>
        private const long TapLimitTime = 3600;

        /// <summary>The sns coins of a day's login bonus.</summary>
        public const long LoginBonusCoins = 50;

        /// <summary>PresentRouteType of a login bonus and of a mission's reward (m_present_route_type_setting).</summary>
        private const long RouteLoginBonus = 3, RouteMission = 10;

        /// <summary>Dbapi.Mission.LoveLevel.</summary>
        private const long MissionLoveLevel = 4;

        /// <summary>ItemType.Card, ItemType.SnsCoin and ItemType.StoryEventPoint.</summary>
        private const long ItemTypeCard = 1, ItemTypeSnsCoin = 2, ItemTypeStoryEventPoint = 10;

        public static void Register(ApiHandlers api)
        {
            api.Handlers["/home/sendLove"] = req => SendLove(api, req);
            api.Handlers["/present/fetchPresent"] = req => Answer.Ok(new Dictionary<string, object> { { "present_items", new List<object>(api.User.Presents) } });
            api.Handlers["/present/receivePresent"] = req => ReceivePresent(api, req);
        }

        /// <summary>The day's login bonus for fetchHomeInfo's login_bonus, put in the present box; null once given today.</summary>
        public static Dictionary<string, object> GiveLoginBonus(UserState user)
        {
            var today = JobHandlers.Now() / 86400;
            if (user.LoginBonusGivenOn == today)
            {
                return null;
            }
            user.LoginBonusGivenOn = today;
            user.LoginBonusDays++;
            var item = new Dictionary<string, object> { { "item_type", ItemTypeSnsCoin }, { "amount", LoginBonusCoins } };
            AddPresent(user, item, RouteLoginBonus, null);
            return new Dictionary<string, object> { { "day", user.LoginBonusDays }, { "item", item } };
        }

        private static void AddPresent(UserState user, Dictionary<string, object> item, long route, string paramClient)
        {
            user.Presents.Add(new Dictionary<string, object> {
                { "id", user.Presents.Count == 0 ? 1L : user.Presents.ConvertAll(p => JobHandlers.Long(p, "id")).Max() + 1 },
                { "item", item },
                { "present_route_type", route },
                { "param_client", paramClient },
                { "posted_at", JobHandlers.Now() },
            });
        }

        /// <summary>Clears the stages of a mission (Dbapi.Mission) whose condition <paramref name="reached"/> meets, each reward into the present box.</summary>
        private static void ClearMissions(UserState user, UserModelDiff diff, long mission, long reached)
        {
            var done = diff.Get(UserModelDiff.Missions, mission);
            var stage = done == null ? 0L : JobHandlers.Long(done, "stage");
            foreach (var row in MasterTables.Select("SELECT * FROM m_mission WHERE mission = ? AND stage > ? AND condition <= ? ORDER BY stage", mission, stage, reached))
            {
                stage = JobHandlers.Long(row, "stage");
                AddPresent(user, new Dictionary<string, object> {
                    { "item_type", row["reward_item_type"] }, { "item_id", row["reward_item_id"] }, { "amount", row["reward_item_amount"] },
                }, RouteMission, row["id"].ToString());
                diff.Set(UserModelDiff.Missions, mission, new Dictionary<string, object> { { "mission", mission }, { "stage", stage } });
            }
        }

        private static Answer ReceivePresent(ApiHandlers api, Dictionary<string, object> req)
        {
            var ids = new HashSet<long>();
            foreach (var id in (List<object>)req["ids"])
            {
                ids.Add(Convert.ToInt64(id));
            }
            var diff = new UserModelDiff(api.User);
            foreach (var present in api.User.Presents.FindAll(p => ids.Contains(JobHandlers.Long(p, "id"))))
            {
                var item = (Dictionary<string, object>)present["item"];
                var amount = JobHandlers.Long(item, "amount");
                switch (JobHandlers.Long(item, "item_type"))
                {
                    case ItemTypeSnsCoin:
                        api.User.Status["free_sns_coin"] = JobHandlers.Long(api.User.Status, "free_sns_coin") + amount;
                        break;
                    case ItemTypeStoryEventPoint:
                        api.User.Status["story_event_point"] = JobHandlers.Long(api.User.Status, "story_event_point") + amount;
                        break;
                    case ItemTypeCard:
                        for (var i = 0; i < amount; i++)
                        {
                            CardHandlers.GiveCard(diff, JobHandlers.Long(item, "item_id"));
                        }
                        break;
                }
                api.User.Presents.Remove(present);
            }
            return Answer.Ok(new Dictionary<string, object> { { "user_model", diff.UserModel() } });
        }

        private static Answer SendLove(ApiHandlers api, Dictionary<string, object> req)
        {
            var taps = JobHandlers.Long(req, "tap_love_horizontal_count") + JobHandlers.Long(req, "tap_love_vertical_count");
            var idolId = JobHandlers.Long(api.User.Status, "favorite_idol_id");
            var diff = new UserModelDiff(api.User);
            var idol = diff.Get(UserModelDiff.Idols, idolId);
            if (taps <= 0 || idol == null)
            {
                return JobHandlers.Unchanged(api);
            }
            var love = JobHandlers.Long(idol, "love") + taps * LovePerTap;
            var levels = MasterTables.Select("SELECT love_level FROM m_idol_love_level WHERE love <= ? ORDER BY love_level DESC LIMIT 1", love);
            var changed = new Dictionary<string, object>(idol);
            changed["love"] = love;
            if (levels.Count > 0)
            {
                changed["love_level"] = levels[0]["love_level"];
            }
            diff.Set(UserModelDiff.Idols, idolId, changed);
            ClearMissions(api.User, diff, MissionLoveLevel, JobHandlers.Long(changed, "love_level"));

            var now = JobHandlers.Now();
            var sent = now - JobHandlers.Long(api.User.Status, "last_love_sent_at") <= TapLimitTime ? JobHandlers.Long(api.User.Status, "sent_love_count") : 0L;
            api.User.Status["last_love_sent_at"] = now;
            api.User.Status["sent_love_count"] = sent + 1;
            return Answer.Ok(new Dictionary<string, object> { { "user_model", diff.UserModel() } });
        }
    }
}
