/*
 * Builds the view data for the event-story part of the story select screen from the loaded live
 * event list, the user's story marathon records (keyed by episode unique id) and the user's story
 * event point balance. Chapters are built one per live event, either as a filtered list ordered by
 * open time or as the single event running now. Episodes of a chapter are built in episode order,
 * and each is checked against the episode before it to decide whether it is locked. Unlocking
 * spends event points through a server request, and the returned user model is applied before the
 * caller's success callback runs.
 */
using SelmeVel;
using SelmeVel.SVAPI;
using SelmeVel.Structure;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Penguin.DM
{
    public class StorySelectEventDM
    {
        #region Public プロパティ

        public static string ConfirmTitle
        {
            get
            {
                return LocaleDM.GetText("story", "ui_View_StorySelect_EventStory_EventStoryEpisode_8");
            }
        }

        public static string ErrorTitle
        {
            get
            {
                return LocaleDM.GetText("story", "ui_View_StorySelect_EventStory_EventStoryEpisode_13");
            }
        }

        #endregion

        #region Public クラス

        /// <summary>
        /// Display data for one live event shown as a story chapter; its values are only set
        /// through the constructor.
        /// </summary>
        public class EventStoryChapter
        {
            #region Public 変数

            public int Id { get; private set; }
            public string Title { get; private set; }
            public string Period { get; private set; }
            public bool IsOpen { get; private set; }
            public bool IsComplete { get; private set; }
            public StoryStatus Status { get; private set; }
            public string ImageAssetPath { get; private set; }
            public string BannerAssetPath { get; private set; }
            public string BackgroundAssetPath { get; private set; }

            #endregion

            #region Public コンストラクタ

            /// <summary>
            /// Period joins the already formatted start and end texts, so "A" and "B" become "A 〜
            /// B".
            /// </summary>
            public EventStoryChapter(int id, string title, string start, string end, bool isOpen, StoryStatus status, string bannerAssetPath, string backgroundAssetPath)
            {
                Id = id;
                Title = title;
                IsOpen = isOpen;
                Status = status;
                Period = string.Format("{0} 〜 {1}", start, end);
                BannerAssetPath = bannerAssetPath;
                BackgroundAssetPath = backgroundAssetPath;
            }

            #endregion
        }

        /// <summary>
        /// Display and unlock state of one episode, worked out once at construction from the
        /// current clock, point balance and user records.
        /// </summary>
        public class EventStoryEpisode
        {
            #region Public プロパティ

            public int No { get; private set; }
            public int ChapterId { get; private set; }
            public string Title { get; private set; }
            public bool IsOpen { get; private set; }
            public bool IsNew { get; private set; }
            public bool IsLocked { get; private set; }
            public bool IsUnlockable { get; private set; }
            public string UnlockCondition { get; private set; }
            public int SpecialUnlockKeyCount { get; private set; }
            /// <summary>
            /// Fills the localized balloon text with the point cost of this episode.
            /// </summary>
            public string SpecialUnlockBalloonMessage
            {
                get
                {
                    return LocaleDM.GetText("story", "ui_View_StorySelect_EventStory_EventStoryEpisode_11", SpecialUnlockKeyCount);
                }
            }
            public string ConfirmMessage
            {
                get
                {
                    // Format arguments in order: the inline point icon text, this episode's cost,
                    // the point item unit, and the user's current balance.
                    return LocaleDM.GetText(
                        "story",
                        "ui_View_StorySelect_EventStory_EventStoryEpisode_3",
                        LocaleDM.GetText("story", Constant.StoryEventPointInlineImageTagDicKey),
                        SpecialUnlockKeyCount,
                        ItemDM.GetItemUnit(ItemType.StoryEventPoint),
                        UserDM.StoryEventPoint
                    );
                }
            }

            #endregion

            #region Public コンストラクタ

            public EventStoryEpisode(
                LiveEvent liveEvent,
                StoryEventEpisode storyEventEpisode,
                UserStoryEventMarathon userStoryEventMarathon,
                StoryEventEpisode prevStoryEventEpisode = null,
                UserStoryEventMarathon prevUserStoryEventMarathon = null
            )
            {
                No = storyEventEpisode.EpisodeNo;
                ChapterId = liveEvent.EventId;
                // The title shown is the event's title, not a per-episode title.
                Title = liveEvent.Title;
                // Only the close time is checked here, so an event that has not opened yet also
                // counts as open.
                IsOpen = Clock.Timestamp.Value < liveEvent.CloseAt;
                // New means the episode has a user record (it is unlocked) that has not been read
                // yet.
                IsNew = userStoryEventMarathon != null && !userStoryEventMarathon.ReadAt.HasValue;
                // An episode without a user record stays locked if points are short, if the event
                // is still open, or if the previous episode exists but is not unlocked; for
                // example, with the event closed, a cost of 3, a balance of 5 and the previous
                // episode unlocked, it is not locked.
                IsLocked = (
                    userStoryEventMarathon == null && (
                        UserDM.StoryEventPoint < storyEventEpisode.StoryEventPoint ||
                        IsOpen ||
                        (prevStoryEventEpisode != null && prevUserStoryEventMarathon == null)
                    )
                );
                // Unlockable is the case where nothing blocks the unlock but the user has not
                // unlocked it yet; an episode the user already has is neither locked nor
                // unlockable.
                IsUnlockable = !IsLocked && userStoryEventMarathon == null;
                UnlockCondition = (
                    IsOpen ?
                    LocaleDM.GetText("story", "ui_View_StorySelect_EventStory_EventStoryEpisode_10") :
                    LocaleDM.GetText("story", "ui_View_StorySelect_EventStory_EventStoryEpisode_12")
                );
                // The episode's event point cost is the number of keys spent to unlock it early.
                SpecialUnlockKeyCount = storyEventEpisode.StoryEventPoint;
            }

            #endregion
        }

        /// <summary>
        /// Item entry that shows the unlock cost; Amount is nullable through IItem, but this
        /// constructor always gives it a value.
        /// </summary>
        public class EventStorySpecialUnlockItem : IItem
        {
            #region Public プロパティ

            public string Name { get; private set; }
            public int? Amount { get; private set; }
            public string ThumbnailAssetPath { get; private set; }
            public string ThumbnailBackgroundAssetPath { get; private set; }

            #endregion

            #region Public コンストラクタ

            public EventStorySpecialUnlockItem(string name, int amount, string path)
            {
                Name = name;
                Amount = amount;
                ThumbnailAssetPath = path;
                ThumbnailBackgroundAssetPath = Constant.ItemDefaultThumbnailBackgroundAssetPath;
            }

            #endregion
        }

        #endregion

        #region Public メソッド

        /// <summary>
        /// Packs the chapter id and episode number so the chosen episode can be opened.
        /// </summary>
        public static StoryEventParam GetStoryEventParam(EventStoryEpisode eventStoryEpisode)
        {
            return new StoryEventParam(eventStoryEpisode.ChapterId, eventStoryEpisode.No);
        }

        /// <summary>
        /// Only StoryEventTime filters are applied, and only the first condition of each; other
        /// filter types leave the list unchanged, and the result is ordered by open time.
        /// </summary>
        public static List<EventStoryChapter> GetEventStoryChapterList(FilterSorterQuery query)
        {
            var liveEventList = State.Inst.LiveEventList;
            foreach (var item in query.Filters)
            {
                if (item.Key == FilterCondType.StoryEventTime)
                {
                    var filterSorterCondition = (StoryEventTimeFilterCondition)item.Value.First();
                    // A condition of None with year 0 means no time filter, so the list is kept as
                    // it is.
                    if (filterSorterCondition.Condition == StoryEventTimeFilterCond.None && filterSorterCondition.Year == 0) continue;
                    long filterStart = 0;
                    long filterEnd = 0;
                    switch (filterSorterCondition.Condition)
                    {
                        // Ranges are half-open UTC spans: H1 covers January 1 up to July 1 of the
                        // year, H2 covers July 1 up to January 1 of the next year, and All covers
                        // the whole year.
                        case StoryEventTimeFilterCond.H1:
                            filterStart = TimeDM.ToUnixTimestamp(new DateTimeOffset(filterSorterCondition.Year, 1, 1, 0, 0, 0, TimeSpan.Zero));
                            filterEnd = TimeDM.ToUnixTimestamp(new DateTimeOffset(filterSorterCondition.Year, 7, 1, 0, 0, 0, TimeSpan.Zero));
                            break;
                        case StoryEventTimeFilterCond.H2:
                            filterStart = TimeDM.ToUnixTimestamp(new DateTimeOffset(filterSorterCondition.Year, 7, 1, 0, 0, 0, TimeSpan.Zero));
                            filterEnd = TimeDM.ToUnixTimestamp(new DateTimeOffset(filterSorterCondition.Year + 1, 1, 1, 0, 0, 0, TimeSpan.Zero));
                            break;
                        case StoryEventTimeFilterCond.All:
                            filterStart = TimeDM.ToUnixTimestamp(new DateTimeOffset(filterSorterCondition.Year, 1, 1, 0, 0, 0, TimeSpan.Zero));
                            filterEnd = TimeDM.ToUnixTimestamp(new DateTimeOffset(filterSorterCondition.Year + 1, 1, 1, 0, 0, 0, TimeSpan.Zero));
                            break;
                    }
                    // An event belongs to the range by its open time alone, even if it runs on
                    // past the end of the range.
                    liveEventList = liveEventList.Where(m => filterStart <= m.OpenAt && m.OpenAt < filterEnd).ToList();
                }
            }

            // A chapter is Complete when every episode the user has unlocked has been read;
            // episodes without a record are not counted, so a chapter with nothing unlocked is
            // also Complete, while a chapter with 3 unlocked episodes and 2 of them read is
            // Incomplete.
            return (
                from m in liveEventList.OrderBy(m => m.OpenAt)
                select new EventStoryChapter(
                    m.EventId,
                    m.Title,
                    LocaleDM.GetText("story", "ui_View_StorySelect_EventStory_TimeFormate", TimeDM.ToLocalTime(m.OpenAt)),
                    LocaleDM.GetText("story", "ui_View_StorySelect_EventStory_TimeFormate", TimeDM.ToLocalTime(m.CloseAt)),
                    m.OpenAt <= Clock.Timestamp.Value && Clock.Timestamp.Value < m.CloseAt,
                    (
                        m.StoryEventEpisodeList.Count(x => UserDM.UserStoryEventMarathonById.ContainsKey(x.UniqueId)) == m.StoryEventEpisodeList.Count(x => UserDM.UserStoryEventMarathonById.ContainsKey(x.UniqueId) && UserDM.UserStoryEventMarathonById[x.UniqueId].ReadAt.HasValue) ? StoryStatus.Complete : StoryStatus.Incomplete
                    ),
                    m.BannerAssetPath,
                    m.BackgroundAssetPath
                )
            ).ToList();
        }

        /// <summary>
        /// Returns the first event whose StartAt–EndAt window holds the current time, or null if
        /// there is none; the open flag and status are then worked out as in the list method.
        /// </summary>
        public static EventStoryChapter GetEventStoryChapter()
        {
            EventStoryChapter ret = null;
            long time = Clock.Timestamp.Value;
            var liveEvent = State.Inst.LiveEventList.FirstOrDefault(m => m.StartAt <= time && time < m.EndAt);
            if (liveEvent != null)
            {
                int doneCount = liveEvent.StoryEventEpisodeList.Count(x => UserDM.UserStoryEventMarathonById.ContainsKey(x.UniqueId));
                int readDoneCount = liveEvent.StoryEventEpisodeList.Count(x => UserDM.UserStoryEventMarathonById.ContainsKey(x.UniqueId) && UserDM.UserStoryEventMarathonById[x.UniqueId].ReadAt.HasValue);
                ret = new EventStoryChapter(
                    liveEvent.EventId,
                    liveEvent.Title,
                    LocaleDM.GetText("story", "ui_View_StorySelect_EventStory_TimeFormate", TimeDM.ToLocalTime(liveEvent.OpenAt)),
                    LocaleDM.GetText("story", "ui_View_StorySelect_EventStory_TimeFormate", TimeDM.ToLocalTime(liveEvent.CloseAt)),
                    liveEvent.OpenAt <= time && time < liveEvent.CloseAt,
                    (doneCount != readDoneCount ? StoryStatus.Incomplete : StoryStatus.Complete),
                    liveEvent.BannerAssetPath,
                    liveEvent.BackgroundAssetPath
                );
            }
            return ret;
        }

        /// <summary>
        /// Throws if no loaded event has this id, since First is used.
        /// </summary>
        public static List<EventStoryEpisode> GetEventStoryEpisodeList(int chapterId)
        {
            var liveEvent = State.Inst.LiveEventList.First(m => m.EventId == chapterId);
            // Sorting by episode number makes the index-1 neighbour the previous episode in the
            // lock check.
            List<StoryEventEpisode> storyEventEpisodeList = liveEvent.StoryEventEpisodeList.OrderBy(m => m.EpisodeNo).ToList();

            // The first episode gets no previous episode or record, so the previous-episode rule
            // cannot lock it.
            return (
                from episode in storyEventEpisodeList.Select((value, index) => new { value, index })
                select new EventStoryEpisode(
                    liveEvent,
                    episode.value,
                    UserDM.UserStoryEventMarathonById.ContainsKey(episode.value.UniqueId) ? UserDM.UserStoryEventMarathonById[episode.value.UniqueId] : null,
                    episode.index > 0 ? storyEventEpisodeList[episode.index - 1] : null,
                    (
                        episode.index > 0 && UserDM.UserStoryEventMarathonById.ContainsKey(storyEventEpisodeList[episode.index - 1].UniqueId) ? UserDM.UserStoryEventMarathonById[storyEventEpisodeList[episode.index - 1].UniqueId] : null)
                    )
            ).ToList();
        }

        /// <summary>
        /// True until the event's close time; throws for an unknown chapter id.
        /// </summary>
        public static bool IsEventStoryAvailable(int chapterId)
        {
            return Clock.Timestamp.Value < State.Inst.LiveEventList.First(m => m.EventId == chapterId).CloseAt;
        }

        /// <summary>
        /// Checks the balance on the client first; if it is short, onError gets the localized
        /// message and no request is sent.
        /// </summary>
        public static void UnlockStoryEpisode(EventStoryEpisode episode, Action onSuccess, Action<string> onError)
        {
            if (episode.SpecialUnlockKeyCount > UserDM.StoryEventPoint)
            {
                onError(LocaleDM.GetText("story", "ui_View_StorySelect_EventStory_EventStoryEpisode_6"));
                return;
            }
            // The request names the episode by chapter id and episode number.
            new UnlockStoryEventMarathon().Send(
                new StoryUnlockEventMarathonRequest(episode.ChapterId, episode.No),
                (res) =>
                {
                    // The returned user model is applied first, so onSuccess already sees the new
                    // balance and episode record; a null onSuccess is skipped.
                    UserModelDiffDM.UpdateUserModel(res.UserModel);
                    onSuccess?.Invoke();
                }
            );
        }

        /// <summary>
        /// Current story event point balance, the same value the unlock check compares against.
        /// </summary>
        public static int GetEventStoryKeyCount()
        {
            return UserDM.StoryEventPoint;
        }

        public static SoundCueInfo GetUnlockSeCue()
        {
            return SoundDM.GetCueInfo(SoundEvent.StoryContentUnlockEffect);
        }

        /// <summary>
        /// The remaining methods return fixed localized labels for the chapter and episode panels.
        /// </summary>
        public static string GetEventStoryChapterTitle()
        {
            return LocaleDM.GetText("story", "ui_View_StorySelect_EventStory_EventStoryChapter_1");
        }

        public static string GetEventStoryChapterDetail()
        {
            return LocaleDM.GetText("story", "ui_View_StorySelect_EventStory_EventStoryChapter_5");
        }

        public static string GetEventStoryEpisodeTitle()
        {
            return LocaleDM.GetText("story", "ui_View_StorySelect_EventStory_EventStoryEpisode_1");
        }

        public static string GetEventStoryEpisodeDetail()
        {
            return LocaleDM.GetText("story", "ui_View_StorySelect_EventStory_EventStoryEpisode_9");
        }
        #endregion
    }
}
