// Stand-in server: the paths of the jobs' DMs (gacha, card, medal, story, shop, title, live, home, notice, friend, idol, settings, the tools' debug paths), added to ApiHandlers.Handlers; each
// answers from the user's state and the master data, and returns the user_model diff of the call.
using System;
using System.Collections.Generic;

namespace Server
{
    public static class JobHandlers
    {
        /// <summary>The clock of the answers (unix seconds).</summary>
        public static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        public static void Register(ApiHandlers api)
        {
            GachaHandlers.Register(api);
            CardHandlers.Register(api);
            StoryHandlers.Register(api);
            ShopHandlers.Register(api);
            TitleHandlers.Register(api);
            LiveHandlers.Register(api);
            HomeHandlers.Register(api);
            ProfileHandlers.Register(api);
            NoticeHandlers.Register(api);
            FriendHandlers.Register(api);
            IdolHandlers.Register(api);
            MedalHandlers.Register(api);
            SettingsHandlers.Register(api);
            DebugHandlers.Register(api);
            EventHandlers.Register(api);
        }

        public static long Long(Dictionary<string, object> dict, string key)
        {
            return dict.ContainsKey(key) && dict[key] != null ? Convert.ToInt64(dict[key]) : 0L;
        }

        /// <summary>The answer of a call that changes nothing: the user_model with the status only.</summary>
        public static Answer Unchanged(ApiHandlers api)
        {
            return Answer.Ok(new Dictionary<string, object> { { "user_model", new UserModelDiff(api.User).UserModel() } });
        }

        /// <summary>A recoverable error (the rule's Response2) carrying error_key.</summary>
        public static Answer Error(string errorKey)
        {
            return Answer.Other(new Dictionary<string, object> { { "error_key", errorKey } });
        }
    }
}
