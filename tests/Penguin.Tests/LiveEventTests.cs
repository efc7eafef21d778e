using System;
using System.Collections.Generic;
using System.Linq;
using Penguin.DM.SelmeVelDM;
using SelmeVel;
using SelmeVel.Structure;
using Server;
using UnityEngine;
using Xunit;
using static Penguin.Tests.PastTheTutorial;

namespace Penguin.Tests
{
    /// <summary>
    /// The live event (a marathon): Home's banner leads a user past the tutorial to the event's top; the start, a
    /// difficulty and the entry lead to the event's live, played with no supporter and the main deck to its result,
    /// whose clear gives the event's points (and the story episode they reach).
    /// </summary>
    [Collection("Engine")]
    public class LiveEventTests : EngineTest
    {
        public LiveEventTests()
            : base("penguin-live-event-test")
        {
        }

        [Fact]
        public void HomesBannerLeadsToTheEventWhoseLiveIsEnteredPlayedAndGivesItsPoints()
        {
            var top = EnterTheEventFromHome();
            Assert.Equal("Not ranked", top.transform.Find("ScoreBoard/RankTextFrame/RankText").GetComponent<Penguin.Extends.LocalizedText>().text);
            this.device.Tap(PathOf(top.transform.Find("ScoreBoard/StartButton")));
            var difficulty = RunUntilFound<Penguin.View.LiveEvent.LiveEventDifficultySelectDialogItem>();
            var dialog = difficulty.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            RunUntil(() => dialog.transform.localScale == Vector3.one);
            this.device.Tap(PathOf(dialog.transform.Find("YesButton")));

            var select = RunUntilSettled<Penguin.View.LiveEvent.LiveEventMusicSelect>();
            Assert.Equal(1L, new UserModelDiff(this.server.Api.User).Get(UserModelDiff.EventMarathons, 1L)["status"]);
            Assert.Equal("Star Road", select.transform.Find("LiveInfo/LiveNameFrame/LiveName").GetComponent<Penguin.Extends.LocalizedText>().text);
            this.device.Tap(PathOf(select.transform.Find("StartButton")));
            var supporter = RunUntilFound<Penguin.View.LivePrepare.LiveSupporterSelectCell>();
            this.device.Tap(PathOf(supporter.transform.Find("Button")));
            var deck = RunUntilSettled<Penguin.View.LiveEvent.LiveEventDeckSelect>();
            this.device.Tap(PathOf(deck.transform.Find("StartButton/Button")));

            RunUntilFound<Penguin.View.LivePerformance.Player>();
            var result = RunUntilFound<Penguin.View.LiveResult.LiveResult>();
            RunUntil(() => !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition && !Penguin.Loader.AssetLoader.IsLoading);
            Assert.Equal("Star Road", result.transform.Find("MusicInfo/Name").GetComponent<Penguin.Extends.LocalizedText>().text);
            Assert.Equal(1, State.Inst.UserModel.UserLiveDifficultyEventMarathonById[31].PlayCount);
            Assert.Equal(100, UserDM.UserEventMarathonById[1].Point);
            Assert.False(UserDM.UserStoryEventMarathonById[1].ReadAt.HasValue);
        }

        [Fact]
        public void TheDifficultyTappedInTheChoiceIsTheOneEntered()
        {
            var top = EnterTheEventFromHome();
            this.device.Tap(PathOf(top.transform.Find("ScoreBoard/StartButton")));
            var difficulty = RunUntilFound<Penguin.View.LiveEvent.LiveEventDifficultySelectDialogItem>();
            var dialog = difficulty.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            RunUntil(() => dialog.transform.localScale == Vector3.one);
            this.device.Tap(PathOf(difficulty.transform.Find("Toggle/HardToggle")));
            this.device.Tap(PathOf(dialog.transform.Find("YesButton")));

            RunUntilSettled<Penguin.View.LiveEvent.LiveEventMusicSelect>();
            Assert.Equal((long)Penguin.DM.Dbapi.LiveDifficulty.Hard, new UserModelDiff(this.server.Api.User).Get(UserModelDiff.EventMarathons, 1L)["difficulty"]);
        }

        [Fact]
        public void AnEventLiveGivenUpFromItsPauseIsCountedAndReturnsToTheEventsSong()
        {
            var select = ToTheMusicSelect();
            this.device.Tap(PathOf(select.transform.Find("StartButton")));
            var supporter = RunUntilFound<Penguin.View.LivePrepare.LiveSupporterSelectCell>();
            this.device.Tap(PathOf(supporter.transform.Find("Button")));
            var deck = RunUntilSettled<Penguin.View.LiveEvent.LiveEventDeckSelect>();
            this.device.Tap(PathOf(deck.transform.Find("StartButton/Button")));
            var ui = RunUntilFound<Penguin.View.LivePerformance.UI>();
            RunUntil(() => ui.PauseButton.IsEnabled);

            // the pause dialog's give up opens the give-up dialog over it, whose give up ends the live
            this.device.Tap(PathOf(ui.PauseButton.transform));
            Penguin.View.Common.Dialog.CommonDialog pause = null;
            foreach (var count in new[] { 1, 2 })
            {
                Penguin.View.LivePerformance.LiveCommonDialogItem[] items = null;
                RunUntil(() => (items = UnityEngine.Object.FindObjectsOfType<Penguin.View.LivePerformance.LiveCommonDialogItem>()).Length == count);
                var dialog = items.Select(i => i.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>()).First(d => d != pause);
                RunUntil(() => dialog.transform.localScale == Vector3.one);
                this.device.Tap(PathOf(dialog.transform.Find("NoButton")));
                pause = dialog;
            }
            RunUntilSettled<Penguin.View.LiveEvent.LiveEventMusicSelect>();
            var played = State.Inst.UserModel.UserLiveDifficultyEventMarathonById[31];
            Assert.Equal(1, played.CancelCount);
            Assert.Equal(100, UserDM.UserEventMarathonById[1].Point);
        }

        [Fact]
        public void TheRankingShowsTheRewardRangesAndIsFetchedAgainOnceTenMinutesHavePassed()
        {
            var select = ToTheMusicSelect();
            this.device.Tap(PathOf(select.transform.Find("RankingButton")));
            var ranking = RunUntilSettled<Penguin.View.LiveEvent.LiveEventRanking>();
            var rows = ranking.transform.Find("RankingReward/Container");
            Assert.Equal("Ranks 1 to 10 Rank 10: 100 pt Prism x100", rows.GetChild(0).GetComponent<Penguin.Extends.LocalizedText>().text);
            Assert.Equal("Everyone else with points Prism x10", rows.GetChild(1).GetComponent<Penguin.Extends.LocalizedText>().text);

            // another play's points reach the server; ten minutes on, the refresh button fetches the ranking again
            var entry = new Dictionary<string, object>(new UserModelDiff(this.server.Api.User).Get(UserModelDiff.EventMarathons, 1L));
            entry["point"] = 300L;
            new UserModelDiff(this.server.Api.User).Set(UserModelDiff.EventMarathons, 1L, entry);
            State.Inst.LiveEventMarathonRankingUpdatedAt -= Penguin.DM.Dbapi.Constant.LiveEventMarathonRankingUpdateInterval;
            this.device.Tap(PathOf(ranking.transform.Find("RefreshButton")));
            RunUntil(() => rows.GetChild(0).GetComponent<Penguin.Extends.LocalizedText>().text == "Ranks 1 to 10 Rank 10: 300 pt Prism x100");
            Assert.Equal(300, State.Inst.LiveEventMarathon.RankingUserList.Single().Point);
        }

        [Fact]
        public void TheRewardsListThePointRewardsWithThoseReached()
        {
            var select = ToTheMusicSelect();
            this.device.Tap(PathOf(select.transform.Find("RewardButton")));
            var reward = RunUntilSettled<Penguin.View.LiveEvent.LiveEventReward>();
            var cells = reward.GetComponentsInChildren<Penguin.View.LiveEvent.RewardCell>();
            Assert.Equal(new[] { "Story 1", "Event key" }, cells.Select(c => c.transform.Find("NameTextFrame/NameText").GetComponent<Penguin.Extends.LocalizedText>().text).ToArray());
            Assert.Equal(new[] { true, false }, cells.Select(c => c.transform.Find("Completed").gameObject.activeSelf).ToArray());
            Assert.Equal("100", reward.transform.Find("OwnedPointTextFrame/OwnedPointText").GetComponent<Penguin.Extends.LocalizedText>().text);
        }

        [Fact]
        public void TheSongsClearRewardsListItsLivePointsAsANormalItem()
        {
            var select = ToTheMusicSelect();
            this.device.Tap(PathOf(select.transform.Find("MusicInfo/RewardButton")));
            var dialog = RunUntilSettled<Penguin.View.LivePrepare.LiveRewardDialogItem>();
            var cell = Assert.Single(dialog.GetComponentsInChildren<Penguin.View.LivePrepare.LiveRewardThumbnail>());
            Assert.Equal(string.Empty, cell.transform.Find("DropRateFrame/DropRate").GetComponent<Penguin.Extends.LocalizedText>().text);
        }

        [Fact]
        public void RetiringLeavesTheEventForItsTopAndTheNextStartAsksTheDifficultyAgain()
        {
            var select = ToTheMusicSelect();
            this.device.Tap(PathOf(select.transform.Find("EventEndButton")));
            var dialog = RunUntilFound<Penguin.View.Common.MessageDialogItem>().GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            RunUntil(() => dialog.transform.localScale == Vector3.one);
            this.device.Tap(PathOf(dialog.transform.Find("YesButton")));
            var top = RunUntilFound<Penguin.View.LiveEvent.LiveEventTop>();
            RunUntil(() => top.gameObject.activeInHierarchy && !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition && !Penguin.View.Common.Loading.IsGuarded);
            Assert.Equal(2L, new UserModelDiff(this.server.Api.User).Get(UserModelDiff.EventMarathons, 1L)["status"]);
            Assert.Equal("100", top.transform.Find("ScoreBoard/EventPointTextFrame/EventPointText").GetComponent<Penguin.Extends.LocalizedText>().text);
            // the top shown again asks once (its start button answers the tap once)
            this.device.Tap(PathOf(top.transform.Find("ScoreBoard/StartButton")));
            RunUntilFound<Penguin.View.LiveEvent.LiveEventDifficultySelectDialogItem>();
            this.device.Execute("frames 60");
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Penguin.View.LiveEvent.LiveEventDifficultySelectDialogItem>());
        }

        [Fact]
        public void TheEpisodeTheEventsPointsOpenedIsReadFromTheEventStories()
        {
            var episode = ToTheEventStory("Star Marathon", 0);
            this.device.Tap(PathOf(episode.transform.Find("CellButton")));

            // the episode plays on the story engine to its end by taps and its read reaches the server
            RunUntilFound<Penguin.View.Story.StorySubScene>();
            var frame = 0;
            RunUntil(() =>
            {
                var screen = GameObject.Find("/EntryPoint/StorySubScene/AdvMainEngine/AdvUIManager");
                if (screen != null && ++frame % 60 == 0)
                {
                    this.device.Tap(PathOf(screen.transform));
                }
                return Jigbox.SceneTransition.StackableSceneManager.Instance.CurrentSceneName == "StorySelect";
            });
            RunUntilSettled<Penguin.View.StorySelect.EventStoryEpisode>();
            Assert.True(UserDM.UserStoryEventMarathonById[1].ReadAt.HasValue);
            Assert.NotNull(new UserModelDiff(this.server.Api.User).Get(UserModelDiff.StoryEventMarathons, 1L)["read_at"]);
        }

        [Fact]
        public void AClosedEventsEpisodeIsOpenedForEventKeys()
        {
            // the closed event's chapter lists its episode, which the user's event key opens
            var episode = ToTheEventStory("Moon Marathon", 1);
            this.device.Tap(PathOf(episode.transform.Find("CellButton")));
            var dialog = RunUntilFound<Penguin.View.Common.MessageDialogItem>().GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            RunUntil(() => dialog.transform.localScale == Vector3.one);
            this.device.Tap(PathOf(dialog.transform.Find("YesButton")));
            RunUntilFound<Penguin.View.Story.StorySubScene>();
            Assert.Equal(0L, this.server.Api.User.Status["story_event_point"]);
            Assert.Null(new UserModelDiff(this.server.Api.User).Get(UserModelDiff.StoryEventMarathons, 2L)["read_at"]);
        }

        // An entered user (a clear of the easy difficulty: 100 points and the first story episode) from Home's banner
        // through the event's top to its song.
        private Penguin.View.LiveEvent.LiveEventMusicSelect ToTheMusicSelect()
        {
            var top = EnterTheEventFromHome(true);
            this.device.Tap(PathOf(top.transform.Find("ScoreBoard/StartButton")));
            var select = RunUntilSettled<Penguin.View.LiveEvent.LiveEventMusicSelect>();
            return select;
        }

        // An entered user holding the event keys goes back Home, to StorySelect's event stories, and opens the titled
        // event's chapter: its episode's cell.
        private Penguin.View.StorySelect.EventStoryEpisodeCell ToTheEventStory(string title, long eventKeys)
        {
            EnterTheEventFromHome(true);
            this.server.Api.User.Status["story_event_point"] = eventKeys;
            this.device.Execute("back");
            RunUntilSettled<Penguin.View.Home.BannerItem>();
            this.device.Tap("/EntryPoint/Home/GlobalMenu/StoryButton");
            RunUntilSettled<Penguin.View.StorySelect.StorySelectTop>();
            this.device.Tap("/EntryPoint/StorySelectTop/EventStoryButton");
            RunUntilSettled<Penguin.View.StorySelect.EventStoryChapterCell>();
            var cells = UnityEngine.Object.FindObjectsOfType<Penguin.View.StorySelect.EventStoryChapterCell>().OrderBy(c => c.transform.GetSiblingIndex()).ToList();
            var chapter = cells.FindIndex(c => c.transform.Find("TitleFrame/Title").GetComponent<Penguin.Extends.LocalizedText>().text == title);
            this.device.Tap(PathOf(cells[chapter].transform.parent) + "/EventStoryChapterCell(Clone)[" + (chapter + 1) + "]/CellButton");
            return RunUntilSettled<Penguin.View.StorySelect.EventStoryEpisodeCell>();
        }

        // A user past the tutorial holding seven cards, all in the main deck (the leader idol 1's), goes Home and taps
        // the event's banner: the LiveEvent scene's top. An entered user has cleared the easy difficulty once.
        private Penguin.View.LiveEvent.LiveEventTop EnterTheEventFromHome(bool entered = false)
        {
            var cards = new long[] { 2001, 3001, 4001, 1001, 5001, 6001, 7001 };
            LogIn(this.device, this.server, RunUntil, cards, diff =>
            {
                var deck = new Dictionary<string, object> { { "deck_id", 1L }, { "name", "Deck 1" } };
                for (var slot = 1; slot <= cards.Length; slot++)
                {
                    deck["user_card_id_" + slot] = (long)slot;
                }
                diff.Set(UserModelDiff.Decks, 1L, deck);
                // today's login bonus already taken: Home opens without its pop-up
                this.server.Api.User.LoginBonusGivenOn = JobHandlers.Now() / 86400;
                if (entered)
                {
                    diff.Set(UserModelDiff.EventMarathons, 1L, new Dictionary<string, object> {
                        { "event_marathon_id", 1L }, { "point", 100L }, { "status", 1L }, { "difficulty", 1L }, { "current_live_clear_no", 0L },
                        { "max_live_clear_no", 1L }, { "current_mission_id", null }, { "current_mission_count", 0L }, { "clear_count", 1L },
                        { "event_point_bonus", 0L } });
                    diff.Set(UserModelDiff.StoryEventMarathons, 1L, new Dictionary<string, object> { { "read_at", null } });
                }
            });
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.Home);
            var banner = RunUntilSettled<Penguin.View.Home.BannerItem>();
            this.device.Tap(PathOf(banner.transform.Find("Button")));
            var top = RunUntilSettled<Penguin.View.LiveEvent.LiveEventTop>();
            return top;
        }

        // What a test waits for, shown once the scene's transition and the loading guard have ended.
        private T RunUntilSettled<T>() where T : UnityEngine.Object
        {
            var found = RunUntilFound<T>();
            RunUntil(() => !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition && !Penguin.View.Common.Loading.IsGuarded);
            return found;
        }
    }
}
