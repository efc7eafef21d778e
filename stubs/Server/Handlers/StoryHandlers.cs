// Stand-in server: /story/unlockStoryMain and /story/hasReadStoryMain. Unlocking an episode of the main story
// costs its m_story_main.story_main_point from user_status.story_main_point and opens it in the part's
// user_story_main_part_by_id entry (new_episode_no); reading it sets read_episode_no. The rules have no error
// answer: a call that cannot be done (unknown episode, too few points) changes nothing. /story/hasReadStorySide reads
// an episode of a card's side story that the card has opened (user_card_unique story_side_no): it enters
// user_story_side_by_id (read_at) and gives the backgrounds that the episode brings (m_background_image story_type
// Side, story_id the episode) into user_background_image_by_id.
using System.Collections.Generic;

namespace Server
{
    public static class StoryHandlers
    {
        /// <summary>StoryType.Side: m_background_image.story_type of a background that a side story brings.</summary>
        private const long SideStoryType = 3;

        public static void Register(ApiHandlers api)
        {
            api.Handlers["/story/unlockStoryMain"] = req => Unlock(api, req);
            api.Handlers["/story/hasReadStoryMain"] = req => Read(api, req);
            api.Handlers["/story/hasReadStorySide"] = req => ReadSide(api, req);
        }

        private static Answer Unlock(ApiHandlers api, Dictionary<string, object> req)
        {
            var chapter = JobHandlers.Long(req, "chapter_no");
            var part = JobHandlers.Long(req, "part_no");
            var episode = JobHandlers.Long(req, "episode_no");
            var episodes = MasterTables.Select(
                "SELECT e.story_main_point, p.id FROM m_story_main e JOIN m_story_main_part p ON p.chapter_no = e.chapter_no AND p.part_no = e.part_no " +
                "WHERE e.chapter_no = ? AND e.part_no = ? AND e.episode_no = ?", chapter, part, episode);
            if (episodes.Count == 0)
            {
                return JobHandlers.Unchanged(api);
            }
            var cost = (long)episodes[0]["story_main_point"];
            var point = (long)api.User.Status["story_main_point"];
            if (point < cost)
            {
                return JobHandlers.Unchanged(api);
            }
            api.User.Status["story_main_point"] = point - cost;
            var diff = new UserModelDiff(api.User);
            var partId = (long)episodes[0]["id"];
            var entry = diff.Get(UserModelDiff.StoryMainParts, partId);
            var opened = entry == null
                ? new Dictionary<string, object> { { "new_episode_no", episode }, { "read_episode_no", null } }
                : new Dictionary<string, object>(entry);
            if ((long)opened["new_episode_no"] < episode)
            {
                opened["new_episode_no"] = episode;
            }
            diff.Set(UserModelDiff.StoryMainParts, partId, opened);
            return Answer.Ok(new Dictionary<string, object> { { "user_model", diff.UserModel() } });
        }

        private static Answer Read(ApiHandlers api, Dictionary<string, object> req)
        {
            var parts = MasterTables.Select("SELECT id FROM m_story_main_part WHERE chapter_no = ? AND part_no = ?",
                JobHandlers.Long(req, "chapter_no"), JobHandlers.Long(req, "part_no"));
            var diff = new UserModelDiff(api.User);
            if (parts.Count == 0)
            {
                return JobHandlers.Unchanged(api);
            }
            var partId = (long)parts[0]["id"];
            var entry = diff.Get(UserModelDiff.StoryMainParts, partId);
            var read = entry == null
                ? new Dictionary<string, object> { { "new_episode_no", JobHandlers.Long(req, "episode_no") } }
                : new Dictionary<string, object>(entry);
            read["read_episode_no"] = JobHandlers.Long(req, "episode_no");
            diff.Set(UserModelDiff.StoryMainParts, partId, read);
            return Answer.Ok(new Dictionary<string, object> { { "user_model", diff.UserModel() } });
        }

        private static Answer ReadSide(ApiHandlers api, Dictionary<string, object> req)
        {
            var diff = new UserModelDiff(api.User);
            var episodeNo = JobHandlers.Long(req, "episode_no");
            var unique = diff.Get(UserModelDiff.CardUniques, JobHandlers.Long(req, "card_id"));
            var episodes = MasterTables.Select("SELECT id FROM m_story_side WHERE card_id = ? AND episode_no = ?", JobHandlers.Long(req, "card_id"), episodeNo);
            if (unique == null || episodes.Count == 0 || (long)unique["story_side_no"] < episodeNo)
            {
                return JobHandlers.Unchanged(api);
            }
            var now = JobHandlers.Now();
            diff.Set(UserModelDiff.StorySides, (long)episodes[0]["id"], new Dictionary<string, object> { { "read_at", now } });
            foreach (var background in MasterTables.Select("SELECT id FROM m_background_image WHERE story_type = ? AND story_id = ?", SideStoryType, (long)episodes[0]["id"]))
            {
                diff.Set(UserModelDiff.BackgroundImages, (long)background["id"], new Dictionary<string, object> { { "acquired_at", now } });
            }
            return Answer.Ok(new Dictionary<string, object> { { "user_model", diff.UserModel() } });
        }
    }
}
