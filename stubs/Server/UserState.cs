// Stand-in for the game server's user store (not the real server): a user, kept in memory, with the keys
// of the login exchange, the KC account that points at it, the user_model the client reads and the friends.
using System.Collections.Generic;

namespace Server
{
    public class UserState
    {
        public UserState(int userId)
        {
            this.UserId = userId;
            this.Status = NewUserStatus();
        }

        public int UserId { get; private set; }

        /// <summary>The key the user logs in with (Startup's authorization_key).</summary>
        public byte[] CommonKey { get; set; }

        /// <summary>The key of the session that the last Login opened.</summary>
        public byte[] SessionKey { get; set; }

        /// <summary>The auth_count of the last Login; the next must be one more.</summary>
        public int AuthCount { get; set; }

        public string KcUserName { get; set; }

        public string KcPassword { get; set; }

        public int TotalTimeOnline { get; set; }

        /// <summary>Whether the user may play (false until an activation code is entered, where the server asks for one).</summary>
        public bool IsActive { get; set; }

        /// <summary>Whether the user's identity (real name and identity card) was checked.</summary>
        public bool IdentityChecked { get; set; }

        /// <summary>A caution on the user (1 warning, 2 ban, as CautionType): calls are answered 403 until /user/updateCaution.</summary>
        public long? CautionType { get; set; }

        /// <summary>user_model.user_status: every key DeserializeUserStatus reads as mandatory.</summary>
        public Dictionary<string, object> Status { get; private set; }

        /// <summary>The gift codes the user has used (/redeemCode/exchange).</summary>
        public HashSet<string> RedeemedCodes { get; private set; } = new HashSet<string>();

        /// <summary>The presents not yet received (present_items of /present/fetchPresent: id, item, present_route_type, posted_at).</summary>
        public List<Dictionary<string, object>> Presents { get; private set; } = new List<Dictionary<string, object>>();

        /// <summary>The days of login bonus given, and the last day (unix days) one was given.</summary>
        public long LoginBonusDays { get; set; }

        public long LoginBonusGivenOn { get; set; } = -1;

        /// <summary>When the user last fetched the notice list (0: never); later notices are unread.</summary>
        public long NoticesFetchedAt { get; set; }

        /// <summary>The user's histories, newest last: history_type (HistoryType), created_at, and detail (the shop's and
        /// other general kinds), card_master_id and reason (CardConsumed), or name and amount (VirtualMoneyConsumed).</summary>
        public List<Dictionary<string, object>> Histories { get; private set; } = new List<Dictionary<string, object>>();

        /// <summary>Whether Home was fetched once the main-play guide's stages were done (its summary shown).</summary>
        public bool GuideSummaryShown { get; set; }

        /// <summary>When the user last logged in (unix seconds).</summary>
        public long LastPlayedAt { get; set; }

        /// <summary>The ids of the user's friends, and of the users the user applied to (not yet approved).</summary>
        public HashSet<int> Friends { get; private set; } = new HashSet<int>();

        public HashSet<int> FriendApplications { get; private set; } = new HashSet<int>();

        /// <summary>The user's maps (flat [key, value, ...] arrays, as the client reads them), by user_model key.</summary>
        public Dictionary<string, List<object>> Maps { get; private set; } = NewMaps();

        /// <summary>The whole user_model (Login): the status and every map.</summary>
        public Dictionary<string, object> UserModel()
        {
            var model = new Dictionary<string, object> { { "user_status", this.Status } };
            foreach (var map in this.Maps)
            {
                model[map.Key] = map.Value;
            }
            return model;
        }

        private static Dictionary<string, List<object>> NewMaps()
        {
            var maps = new Dictionary<string, List<object>>();
            foreach (var key in new[] {
                "user_card_by_id", "user_card_unique_by_card_id", "user_content_unlock_item_by_id", "user_card_exp_item_by_id",
                "user_deck_by_id", "user_idol_by_idol_id", "user_idol_friendship_by_id", "user_story_main_part_by_id",
                "user_story_side_by_id", "user_story_event_marathon_by_id", "user_live_difficulty_permanent_by_id",
                "user_live_difficulty_campaign_by_id", "user_live_difficulty_event_marathon_by_id",
                "user_background_image_by_id", "user_gacha_point_by_id", "user_medal_by_type", "user_event_marathon_by_id",
                "user_mission_by_mission" })
            {
                maps[key] = new List<object>();
            }
            return maps;
        }

        /// <summary>A new user stands at the start of the tutorial, with no name and no favourite idol, holding the story
        /// keys of the main-play guide's two episodes (m_story_main: 1 and 2).</summary>
        private static Dictionary<string, object> NewUserStatus()
        {
            var status = new Dictionary<string, object>();
            foreach (var key in new[] {
                "free_sns_coin", "apple_sns_coin", "google_sns_coin", "exp", "live_point_full_at", "live_point_broken",
                "lastlogin_days_count_at", "tutorial_end_at", "last_love_sent_at", "sent_love_count", "story_main_point",
                "story_event_point", "terms_of_use_version", "last_gacha_fetched_at", "game_center_link_count",
                "google_play_link_count", "twitter_link_count", "rennoto_id_link_count" })
            {
                status[key] = 0L;
            }
            foreach (var key in new[] {
                "tutorial_main_play_gacha", "tutorial_main_play_card_level_up", "can_read_guide_scene_first_e_score",
                "beginner_mission_idol_touch_zoom_is_clear", "beginner_mission_is_clear" })
            {
                status[key] = false;
            }
            status["level"] = 1L;
            status["card_case"] = 100L;
            status["main_deck_id"] = 1L;
            status["login_days"] = 1L;
            status["tutorial_step"] = 1L;
            status["story_main_point"] = 3L;
            return status;
        }
    }
}
