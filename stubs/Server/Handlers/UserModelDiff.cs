// Stand-in server: one call's change to the user's maps (UserState.Maps, flat [key, value, ...] arrays as the
// client reads them). It changes the maps and keeps what changed; the answer's user_model carries the status
// and, in every map, only the changed entries, a null value deleting the entry on the client (UserModelDiffDM).
using System.Collections.Generic;

namespace Server
{
    public class UserModelDiff
    {
        public const string Cards = "user_card_by_id";
        public const string CardUniques = "user_card_unique_by_card_id";
        public const string ContentUnlockItems = "user_content_unlock_item_by_id";
        public const string Medals = "user_medal_by_type";
        public const string CardExpItems = "user_card_exp_item_by_id";
        public const string Decks = "user_deck_by_id";
        public const string Idols = "user_idol_by_idol_id";
        public const string StoryMainParts = "user_story_main_part_by_id";
        public const string StorySides = "user_story_side_by_id";
        public const string Friendships = "user_idol_friendship_by_id";
        public const string BackgroundImages = "user_background_image_by_id";
        public const string LiveDifficultyPermanents = "user_live_difficulty_permanent_by_id";
        public const string Missions = "user_mission_by_mission";
        public const string LiveDifficultyCampaigns = "user_live_difficulty_campaign_by_id";
        public const string LiveDifficultyEventMarathons = "user_live_difficulty_event_marathon_by_id";
        public const string EventMarathons = "user_event_marathon_by_id";
        public const string StoryEventMarathons = "user_story_event_marathon_by_id";

        private readonly UserState user;
        private readonly Dictionary<string, List<object>> changed = new Dictionary<string, List<object>>();

        public UserModelDiff(UserState user)
        {
            this.user = user;
        }

        /// <summary>The entries of a map: key, value.</summary>
        public IEnumerable<KeyValuePair<long, Dictionary<string, object>>> Entries(string name)
        {
            var map = this.Map(name);
            for (var i = 0; i + 1 < map.Count; i += 2)
            {
                yield return new KeyValuePair<long, Dictionary<string, object>>((long)map[i], (Dictionary<string, object>)map[i + 1]);
            }
        }

        public Dictionary<string, object> Get(string name, long key)
        {
            var map = this.Map(name);
            var i = IndexOf(map, key);
            return i < 0 ? null : (Dictionary<string, object>)map[i + 1];
        }

        public void Set(string name, long key, Dictionary<string, object> value)
        {
            var map = this.Map(name);
            var i = IndexOf(map, key);
            if (i < 0)
            {
                map.Add(key);
                map.Add(value);
            }
            else
            {
                map[i + 1] = value;
            }
            this.Record(name, key, value);
        }

        public void Delete(string name, long key)
        {
            var map = this.Map(name);
            var i = IndexOf(map, key);
            if (i >= 0)
            {
                map.RemoveRange(i, 2);
            }
            this.Record(name, key, null);
        }

        /// <summary>
        /// The user_model of the answer: the status, and every map with its changed entries (an empty list when none
        /// changed: UserModelDiffDM walks each map of the diff).
        /// </summary>
        public Dictionary<string, object> UserModel()
        {
            var model = new Dictionary<string, object> { { "user_status", this.user.Status } };
            foreach (var name in this.user.Maps.Keys)
            {
                List<object> list;
                model[name] = this.changed.TryGetValue(name, out list) ? list : new List<object>();
            }
            return model;
        }

        private List<object> Map(string name)
        {
            List<object> map;
            if (!this.user.Maps.TryGetValue(name, out map))
            {
                map = new List<object>();
                this.user.Maps[name] = map;
            }
            return map;
        }

        private void Record(string name, long key, Dictionary<string, object> value)
        {
            List<object> list;
            if (!this.changed.TryGetValue(name, out list))
            {
                list = new List<object>();
                this.changed[name] = list;
            }
            var i = IndexOf(list, key);
            if (i < 0)
            {
                list.Add(key);
                list.Add(value);
            }
            else
            {
                list[i + 1] = value;
            }
        }

        private static int IndexOf(List<object> map, long key)
        {
            for (var i = 0; i + 1 < map.Count; i += 2)
            {
                if ((long)map[i] == key)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
