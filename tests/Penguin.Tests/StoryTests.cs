using System;
using System.Collections.Generic;
using System.Linq;
using Penguin.DM;
using Penguin.DM.SelmeVelDM;
using Penguin.View.StorySelect;
using SelmeVel;
using SelmeVel.Structure;
using Server;
using UnityEngine;
using Xunit;
using static Penguin.Tests.PastTheTutorial;

namespace Penguin.Tests
{
    /// <summary>
    /// Read a main-story episode: a logged-in user past the tutorial goes to StorySelect, opens the main story's
    /// chapter and part, spends a key on the first episode and reads it on the NovelKit engine to its end; the
    /// unlock and the read reach the server. Without a key the unlock is refused.
    /// </summary>
    [Collection("Engine")]
    public class StoryTests : EngineTest
    {
        public StoryTests()
            : base("penguin-story-test")
        {
        }

        [Fact]
        public void AUserSpendsAKeyOnAnEpisodeAndReadsItToItsEnd()
        {
            LogIn(this.device, this.server, RunUntil, new long[] { 1001 }, diff => this.server.Api.User.Status["story_main_point"] = 1L);
            OpenEpisodes();
            Assert.Equal("Chapter 1", GameObject.Find("/EntryPoint/MainStoryEpisode/TitleText").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("1", GameObject.Find("/EntryPoint/MainStoryEpisode/KeyCountLabel").GetComponent<UnityEngine.UI.Text>().text);
            this.device.Tap("/EntryPoint/MainStoryEpisode/ListView/Content/1_1_1/CellButton");
            Penguin.View.Common.Dialog.CommonDialog confirm = null;
            RunUntil(() => (confirm = UnityEngine.Object.FindObjectOfType<Penguin.View.Common.Dialog.CommonDialog>()) != null && confirm.transform.localScale == Vector3.one);
            this.device.Tap(PathOf(confirm.transform.Find("YesButton")));
            RunUntil(() => UserDM.StoryMainPoint == 0);

            Assert.Equal(0L, this.server.Api.User.Status["story_main_point"]);
            Assert.Equal(1, UserDM.UserStoryMainPartById.Values.Single().NewEpisodeNo);
            Assert.Equal("0", GameObject.Find("/EntryPoint/MainStoryEpisode/KeyCountLabel").GetComponent<UnityEngine.UI.Text>().text);

            // the unlocked episode opens on the story engine with its one line
            RunUntilFound<Penguin.View.Story.StorySubScene>();
            Jigbox.NovelKit.AdvWindowTextController window = null;
            RunUntil(() => (window = UnityEngine.Object.FindObjectOfType<Jigbox.NovelKit.AdvWindowTextController>()) != null
                && window.transform.Find("MainText").GetComponent<Jigbox.Components.TextView>().Text == "Hello.");

            // taps on the story go on past its line to its end, and the story goes back to the episodes
            TapToTheEnd();
            RunUntilFound<MainStoryEpisode>();
            RunUntilIdle();
            Assert.Equal(1, UserDM.UserStoryMainPartById.Values.Single().ReadEpisodeNo);
            Assert.Equal(1L, this.server.Api.User.Maps["user_story_main_part_by_id"].OfType<Dictionary<string, object>>().Single()["read_episode_no"]);
        }

        [Fact]
        public void WithoutAKeyTheUnlockIsRefusedAndNothingReachesTheServer()
        {
            LogIn(this.device, this.server, RunUntil, new long[] { 1001 }, diff => this.server.Api.User.Status["story_main_point"] = 0L);
            OpenEpisodes();
            this.device.Tap("/EntryPoint/MainStoryEpisode/ListView/Content/1_1_1/CellButton");
            Penguin.View.Common.Dialog.CommonDialog confirm = null;
            RunUntil(() => (confirm = UnityEngine.Object.FindObjectOfType<Penguin.View.Common.Dialog.CommonDialog>()) != null && confirm.transform.localScale == Vector3.one);
            this.device.Tap(PathOf(confirm.transform.Find("YesButton")));

            // the not-enough-keys dialog offers the lives that give keys; the user says no
            Penguin.View.Common.Dialog.CommonDialog refused = null;
            RunUntil(() => confirm == null && (refused = UnityEngine.Object.FindObjectOfType<Penguin.View.Common.Dialog.CommonDialog>()) != null && refused.transform.localScale == Vector3.one);
            this.device.Tap(PathOf(refused.transform.Find("NoButton")));
            RunUntil(() => refused == null);
            Assert.Empty(this.server.Api.User.Maps["user_story_main_part_by_id"]);
            Assert.Empty(UserDM.UserStoryMainPartById);
            Assert.Equal("StorySelect", Jigbox.SceneTransition.StackableSceneManager.Instance.CurrentSceneName);
        }

        [Fact]
        public void AUserReadsASideStoryOfACardToItsEnd()
        {
            // the user holds the idol 1's card, whose content board has opened its first side story episode
            LogIn(this.device, this.server, RunUntil, new long[] { 1001 }, diff =>
            {
                var unique = new Dictionary<string, object>(diff.Get(UserModelDiff.CardUniques, 1001));
                unique["story_side_no"] = 1L;
                diff.Set(UserModelDiff.CardUniques, 1001, unique);
            });
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.StorySelect);
            RunUntilFound<StorySelectTop>();
            RunUntilIdle();
            this.device.Tap("/EntryPoint/StorySelectTop/SideStoryButton");
            RunUntilFound<SideStoryIdol>();
            RunUntilIdle();
            this.device.Tap("/EntryPoint/SideStoryIdol/Group1/Idol1/Button");
            RunUntilFound<SideStoryCardCell>();
            RunUntilIdle();
            this.device.Tap("/EntryPoint/SideStoryCard/ListView/Content/1001/CellButton");
            var episode = RunUntilFound<SideStoryEpisodeCell>();
            RunUntilIdle();
            this.device.Tap(PathOf(episode.transform.Find("CellButton")));

            // the episode plays on the story engine to its end by taps, its read reaches the server and the story
            // goes back to the card's episodes
            RunUntilFound<Penguin.View.Story.StorySubScene>();
            TapToTheEnd();
            RunUntilFound<SideStoryEpisode>();
            RunUntilIdle();
            Assert.True(UserDM.UserStorySideById.ContainsKey(1));
            Assert.Single(this.server.Api.User.Maps[UserModelDiff.StorySides].OfType<Dictionary<string, object>>());
            // the episode brought the rooftop background
            Assert.True(UserDM.UserBackgroundImageById.ContainsKey(2));
        }

        // Taps the story once a second until it ends and goes back to StorySelect.
        private void TapToTheEnd()
        {
            var frame = 0;
            RunUntil(() =>
            {
                var screen = GameObject.Find("/EntryPoint/StorySubScene/AdvMainEngine/AdvUIManager");
                if (screen != null && frame++ % 60 == 0)
                {
                    this.device.Tap(PathOf(screen.transform));
                }
                return Jigbox.SceneTransition.StackableSceneManager.Instance.CurrentSceneName == "StorySelect";
            });
        }

        private void OpenEpisodes()
        {
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.StorySelect);
            RunUntilFound<StorySelectTop>();
            RunUntilIdle();
            this.device.Tap("/EntryPoint/StorySelectTop/MainStoryButton");
            var part = RunUntilFound<MainStoryPartCell>();
            RunUntilIdle();
            this.device.Tap(PathOf(part.transform.Find("CellButton")));
            RunUntilFound<MainStoryEpisode>();
            RunUntilIdle();
        }
    }
}
