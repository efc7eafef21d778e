/*
 * Builds the lists a debug story selector shows: main story by chapter, side story by idol and
 * then card, and event story by live event, turning each master row or event episode into a
 * ScenarioFile with a display title and a script path. Main and side lists come from master-table
 * queries that keep only rows flagged active for the debug tool. Event lists read
 * State.Inst.LiveEventList, which FetchLiveEventList fills from a server response, so that fetch
 * has to finish first for the event methods to see current events.
 */
using SelmeVel;
using SelmeVel.SVAPI;
using SelmeVel.Structure;
using Penguin.DM;
using Penguin.DM.Dbapi;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Penguin.DM
{

    public static class StorySelectDebugDM
    {
        public class ScenarioFile
        {
            public string Title { get; private set; }
            public string Path { get; private set; }

            public ScenarioFile(string title, string path)
            {
                Title = title;
                Path = path;
            }
            public ScenarioFile(StoryMainMaster.Row master)
            {
                // For ChapterNo 3, PartNo 2, EpisodeNo 5 this gives "3章: Part.2: 5話 " followed by
                // the file name.
                Title = master.ChapterNo + "章: Part." + master.PartNo + ": " + master.EpisodeNo + "話 " + master.FileName;
                Path = Constant.ScenarioScriptPathPrefix + master.FileName;
            }
            public ScenarioFile(StorySideMaster.Row master)
            {
                CardMaster.Row cardMaster = CardMaster.Get(master.CardId);
                // When no card row exists for the id, the numeric card id is used as the name.
                string cardName = cardMaster != null ? cardMaster.Name : master.CardId.ToString();
                Title = cardName + " No:" + master.EpisodeNo + " File:" + master.FileName;
                Path = Constant.ScenarioScriptPathPrefix + master.FileName;
            }
            public ScenarioFile(LiveEvent liveEvent, StoryEventEpisode episode)
            {
                Title = liveEvent.Title + " No:" + episode.EpisodeNo + " File:" + episode.FileName;
                Path = Constant.ScenarioScriptPathPrefix + episode.FileName;
            }
        }

        public static List<int> GetMainStoryChapterList()
        {
            // The empty clause selects every part; Distinct collapses parts that share a chapter,
            // and the chapters are sorted ascending.
            return StoryMainPartMaster.Select(string.Empty).Select(p => p.ChapterNo).Distinct().OrderBy(x => x).ToList();
        }
        public static List<ScenarioFile> GetMainStoryEpisodeList(int chapterId)
        {
            return StoryMainMaster.Select("WHERE chapter_no = ? AND is_debug_tool_active = ?", chapterId, true).Select(e => new ScenarioFile(e)).ToList();
        }

        public static List<IdolMaster.Row> GetSideStoryIdolList()
        {
            return IdolMaster.Select(string.Empty).ToList();
        }
        public static List<Jackpot.Tuple<string, int>> GetSideStoryCardList(int idolId)
        {
            // Card ids for an idol fall in the half-open range [min, max): idolId 12 gives min
            // 112000 and max 113000.
            int min = 100000 + (idolId * 1000);
            int max = 100000 + ((idolId + 1) * 1000);

            // Maps this idol's card ids to names so side-story cards can be labelled; cards in
            // range but missing here show their id as text.
            Dictionary<int, string> cardDict = CardMaster.Select("WHERE idol_id = ?", idolId).ToDictionary(c => c.Id, c => c.Name);

            // Distinct leaves one entry per card even when the card has several active episodes.
            return StorySideMaster.Select("WHERE is_debug_tool_active = ? AND ? <= card_id AND card_id < ?", true, min, max).Select(s => s.CardId).Distinct().Select(id => new Jackpot.Tuple<string, int>(cardDict.ContainsKey(id) ? cardDict[id] : id.ToString(), id)).ToList();
        }
        public static List<ScenarioFile> GetSideStoryEpisodeList(int cardId)
        {
            return StorySideMaster.Select("WHERE card_id = ? AND is_debug_tool_active = ?", cardId, true).Select(m => new ScenarioFile(m)).ToList();
        }

        public static List<LiveEvent> GetEventStoryEventList()
        {
            // Keeps only events that have at least one story episode.
            return State.Inst.LiveEventList.Where(m => m.StoryEventEpisodeList.Any()).ToList();
        }
        public static List<ScenarioFile> GetEventStoryEpisodeList(int eventId)
        {
            // First throws InvalidOperationException if no loaded event has this id.
            LiveEvent liveEvent = State.Inst.LiveEventList.First(m => m.EventId == eventId);
            return liveEvent.StoryEventEpisodeList.Select(m => new ScenarioFile(liveEvent, m)).ToList();
        }
        public static void FetchLiveEventList(Action onSuccess)
        {
            new FetchLiveEventListStoryViewer().Send((FetchLiveEventListResponse res) =>
            {
                // State is updated before onSuccess runs, so the callback can read the new list;
                // only a success callback is passed.
                State.Inst.LiveEventList = res.LiveEventList;
                onSuccess();
            });
        }
    }
}
