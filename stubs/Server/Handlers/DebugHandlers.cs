// Stand-in server: the debug paths of the developer tools. /debug/startSoundMan answers the chart of the asked live
// difficulty (as /live/startPermanent makes it, with no live points spent and no transaction: SoundMan sends no
// finish); /debug/fetchLiveEventListStoryViewer answers the live events of the master rows, as fetchHomeInfo does.
using System.Collections.Generic;

namespace Server
{
    public static class DebugHandlers
    {
        public static void Register(ApiHandlers api)
        {
            api.Handlers["/debug/startSoundMan"] = StartSoundMan;
            api.Handlers["/debug/fetchLiveEventListStoryViewer"] = req => Answer.Ok(new Dictionary<string, object> { { "live_event_list", EventHandlers.LiveEvents() } });
        }

        private static Answer StartSoundMan(Dictionary<string, object> req)
        {
            var difficulties = MasterTables.Select(
                "SELECT d.difficulty_num, s.button_num FROM m_live_difficulty d " +
                "JOIN m_live_difficulty_setting s ON s.difficulty = d.difficulty WHERE d.id = ?",
                JobHandlers.Long(req, "live_difficulty_id"));
            if (difficulties.Count == 0)
            {
                return JobHandlers.Error("live_difficulty_not_found");
            }
            return Answer.Ok(new Dictionary<string, object> { { "note_info_list", LiveHandlers.Notes(difficulties[0]) } });
        }
    }
}
