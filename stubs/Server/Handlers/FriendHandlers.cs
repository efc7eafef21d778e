// Stand-in server: the friends (FriendDM), among the users the server made (ApiHandlers.Users). A user applies to
// another (UserState.FriendApplications), who approves (the two become Friends) or refuses, one or all; the applicant
// cancels; friends remove each other. Each of these answers the caller's three lists: friend_list, the applications to
// the caller (friend_approval_pending_list) and the caller's own (friend_application_list). /friend/searchUserId and
// /friend/searchUserName find the other users past the tutorial (a main deck with its leader) by id or by a part of
// the name. An application to an unknown user, oneself, a friend or a user already applied to, or one that would pass
// Constant.MaxFriendCount on either side (an approval too), is answered with error_key, a text of the "friend" dictionary.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    public static class FriendHandlers
    {
        /// <summary>Constant.MaxFriendCount.</summary>
        private const int MaxFriendCount = 30;

        public static void Register(ApiHandlers api)
        {
            api.Handlers["/friend/fetchFriendList"] = req => Lists(api);
            api.Handlers["/friend/searchUserId"] = req => Search(api, user => user.UserId == JobHandlers.Long(req, "user_id"));
            api.Handlers["/friend/searchUserName"] = req => Search(api, user =>
            {
                var name = user.Status.ContainsKey("name") ? user.Status["name"] as string : null;
                var searched = req.ContainsKey("search_name") ? req["search_name"] as string : null;
                return !string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(searched) && name.Contains(searched);
            });
            api.Handlers["/friend/apply"] = req => Apply(api, Other(api, req));
            api.Handlers["/friend/approve"] = req => Approve(api, Other(api, req));
            api.Handlers["/friend/refuse"] = req => Change(api, Other(api, req), other => other.FriendApplications.Remove(api.User.UserId));
            api.Handlers["/friend/refuseAll"] = req =>
            {
                foreach (var other in Applicants(api).ToList())
                {
                    other.FriendApplications.Remove(api.User.UserId);
                }
                return Lists(api);
            };
            api.Handlers["/friend/cancel"] = req => Change(api, Other(api, req), other => api.User.FriendApplications.Remove(other.UserId));
            api.Handlers["/friend/remove"] = req => Change(api, Other(api, req), other =>
            {
                api.User.Friends.Remove(other.UserId);
                other.Friends.Remove(api.User.UserId);
            });
        }

        /// <summary>The users who applied to the caller.</summary>
        public static IEnumerable<UserState> Applicants(ApiHandlers api)
        {
            return api.Users.Values.Where(user => user.FriendApplications.Contains(api.User.UserId));
        }

        private static UserState Other(ApiHandlers api, Dictionary<string, object> req)
        {
            UserState other;
            return api.Users.TryGetValue((int)JobHandlers.Long(req, "user_id"), out other) && other != api.User ? other : null;
        }

        private static Answer Apply(ApiHandlers api, UserState other)
        {
            var me = api.User;
            if (other == null || me.Friends.Contains(other.UserId) || me.FriendApplications.Contains(other.UserId) || other.FriendApplications.Contains(me.UserId))
            {
                return JobHandlers.Error("ui_View_Friend_error");
            }
            if (me.Friends.Count >= MaxFriendCount || other.Friends.Count >= MaxFriendCount)
            {
                return JobHandlers.Error("ui_View_Friend_request_friend_max");
            }
            me.FriendApplications.Add(other.UserId);
            return Lists(api);
        }

        private static Answer Approve(ApiHandlers api, UserState other)
        {
            var me = api.User;
            if (other == null || !other.FriendApplications.Contains(me.UserId))
            {
                return JobHandlers.Error("ui_View_Friend_error");
            }
            if (me.Friends.Count >= MaxFriendCount || other.Friends.Count >= MaxFriendCount)
            {
                return JobHandlers.Error("ui_View_Friend_request_friend_max");
            }
            other.FriendApplications.Remove(me.UserId);
            me.Friends.Add(other.UserId);
            other.Friends.Add(me.UserId);
            return Lists(api);
        }

        /// <summary>Changes the caller's relation to another user (an unknown user changes nothing) and answers the lists.</summary>
        private static Answer Change(ApiHandlers api, UserState other, Action<UserState> change)
        {
            if (other != null)
            {
                change(other);
            }
            return Lists(api);
        }

        private static Answer Lists(ApiHandlers api)
        {
            var me = api.User;
            return Answer.Ok(new Dictionary<string, object> {
                { "friend_list", me.Friends.Select(id => (object)OtherUser(me, api.Users[id])).ToList() },
                { "friend_approval_pending_list", Applicants(api).Select(user => (object)OtherUser(me, user)).ToList() },
                { "friend_application_list", me.FriendApplications.Select(id => (object)OtherUser(me, api.Users[id])).ToList() },
            });
        }

        private static Answer Search(ApiHandlers api, Func<UserState, bool> match)
        {
            return Answer.Ok(new Dictionary<string, object> {
                { "user_search_list", api.Users.Values.Where(user => user != api.User && Leader(user) != null && match(user)).Select(user => (object)OtherUser(api.User, user)).ToList() },
            });
        }

        /// <summary>The user card leading the user's main deck; null before the tutorial gives one.</summary>
        private static Dictionary<string, object> Leader(UserState user)
        {
            var diff = new UserModelDiff(user);
            var deck = diff.Get(UserModelDiff.Decks, (long)user.Status["main_deck_id"]);
            object userCardId;
            return deck != null && deck.TryGetValue("user_card_id_" + TitleHandlers.DeckLeaderSlot, out userCardId) && userCardId != null
                ? diff.Get(UserModelDiff.Cards, (long)userCardId) : null;
        }

        /// <summary>A user as another sees them (OtherUser): level, name, the main deck's leader card and its idol's love level.</summary>
        internal static Dictionary<string, object> OtherUser(UserState me, UserState user)
        {
            var leader = Leader(user);
            var idolId = (long)MasterTables.Select("SELECT idol_id FROM m_card WHERE id = ?", (long)leader["card_master_id"])[0]["idol_id"];
            var idol = new UserModelDiff(user).Get(UserModelDiff.Idols, idolId);
            return new Dictionary<string, object> {
                { "user_id", (long)user.UserId },
                { "name", user.Status.ContainsKey("name") ? user.Status["name"] : null },
                { "level", user.Status["level"] },
                { "main_deck_leader_card_idol_love_level", idol["love_level"] },
                { "main_deck_leader_card_id", leader["card_master_id"] },
                { "main_deck_leader_card_level", leader["level"] },
                { "main_deck_leader_card_image_step", leader["current_card_image_step"] },
                { "main_deck_leader_card_grade", leader["grade"] },
                { "last_played_at", user.LastPlayedAt },
                { "is_friend", me.Friends.Contains(user.UserId) },
                { "is_friend_application", me.FriendApplications.Contains(user.UserId) },
                { "is_approval_pending", user.FriendApplications.Contains(me.UserId) },
            };
        }
    }
}
