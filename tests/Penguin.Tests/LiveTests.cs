using System;
using System.Collections.Generic;
using System.Linq;
using Penguin.DM;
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
    /// Play a live: a user past the tutorial goes to LivePrepare, picks the live the list shows, plays without a
    /// supporter, starts it with the main deck (the start reaches the server), the LivePerformance scene plays the
    /// chart to its end on the engine clock, no note tapped (the finish reaches the server), LiveResult shows the
    /// song and the judgements, and its next buttons lead through the user's rewards to the deck cards' experience.
    /// </summary>
    [Collection("Engine")]
    public class LiveTests : EngineTest
    {
        public LiveTests()
            : base("penguin-live-test")
        {
        }

        [Fact]
        public void AUserPicksALiveStartsItPlaysItAndSeesTheResult()
        {
            LogIn();
            var livePoint = UserDM.GetLivePoint().LivePoint;
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.LivePrepare);
            var cell = RunUntilFound<Penguin.View.LivePrepare.LiveMusicSelectedCell>();
            Assert.Equal("Prologue", cell.transform.Find("Text").GetComponent<Penguin.Extends.LocalizedText>().text);

            StartTheLive(cell);

            var result = RunUntilFound<Penguin.View.LiveResult.LiveResult>();
            RunUntilIdle();
            Assert.Equal("Prologue", result.transform.Find("MusicInfo/Name").GetComponent<Penguin.Extends.LocalizedText>().text);
            // the judgements count up to the five notes missed
            var miss = result.transform.Find("TapCountResultView/Miss/FrontValue").GetComponent<Penguin.Extends.LocalizedText>();
            RunUntil(() => miss.text == "5");
            var played = new UserModelDiff(this.server.Api.User).Get(UserModelDiff.LiveDifficultyPermanents, 10011L);
            Assert.Equal(1L, played["play_count"]);
            Assert.Equal(1, UserDM.UserLiveDifficultyById[10011].PlayCount);
            Assert.Equal(livePoint - 5, UserDM.GetLivePoint().LivePoint);

            // on to the user's rewards, whose next button first skips their effect, then leaves for the cards' experience
            var next = result.transform.Find("NextButton/Button").gameObject;
            RunUntil(() => next.activeInHierarchy);
            this.device.Tap(PathOf(next.transform));
            var reward = RunUntilFound<Penguin.View.LiveResult.UserReward>();
            next = reward.transform.Find("NextButton/Button").gameObject;
            RunUntil(() => next.activeInHierarchy);
            this.device.Tap(PathOf(next.transform));
            this.device.Execute("frames 300");
            this.device.Tap(PathOf(next.transform));
            var experience = RunUntilFound<Penguin.View.LiveResult.CardExperience>();
            RunUntilIdle();
            Assert.Equal(7, experience.GetComponentsInChildren<Penguin.View.LiveResult.Card>().Length);
        }

        [Fact]
        public void NotesTouchedInTimeAreJudgedCountedInTheComboAndSent()
        {
            LogIn();
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.LivePrepare);
            var player = StartTheLive(RunUntilFound<Penguin.View.LivePrepare.LiveMusicSelectedCell>());
            RunUntil(() => player.NoteCommands != null && player.NoteCommands.Count == 5);
            // each note touched on its lane in the frame that reaches its time (a frame is 16 ms; perfect is within 40)
            foreach (var note in player.NoteCommands.ToList())
            {
                RunUntil(() => player.SoundManager.CurrentMusicTime >= note.TapTime - 8);
                this.device.Execute("touch lane " + note.TrackIndex);
            }
            Assert.Equal(5, player.Combo);

            var result = RunUntilFound<Penguin.View.LiveResult.LiveResult>();
            var perfect = result.transform.Find("TapCountResultView/JustPerfect/FrontValue").GetComponent<Penguin.Extends.LocalizedText>();
            RunUntil(() => perfect.text == "5");
            Assert.Equal("0", result.transform.Find("TapCountResultView/Miss/FrontValue").GetComponent<Penguin.Extends.LocalizedText>().text);
            var played = new UserModelDiff(this.server.Api.User).Get(UserModelDiff.LiveDifficultyPermanents, 10011L);
            Assert.Equal(5L, played["max_combo"]);
            Assert.Equal(1L, played["clear_count"]);
        }

        [Fact]
        public void MissesRunTheLifeOutAndTheUserGivesUp()
        {
            LogIn();
            var gameOver = RunOutTheLife();
            this.device.Tap(PathOf(gameOver.transform.Find("NoButton")));
            Dictionary<string, object> played = null;
            RunUntil(() => (played = new UserModelDiff(this.server.Api.User).Get(UserModelDiff.LiveDifficultyPermanents, 10012L)) != null);
            RunUntilFound<Penguin.View.LivePrepare.EntryPoint>();
            Assert.Equal(1L, played["not_cleared_count"]);
            Assert.Equal(0L, played["clear_count"]);
        }

        [Fact]
        public void AFailedLiveIsRecoveredForTheCoinsAndGoesOnToItsResult()
        {
            LogIn();
            var coins = (long)this.server.Api.User.Status["free_sns_coin"];
            // the life runs out at the last note, and the live ends with its music
            var gameOver = RunOutTheLife();
            this.device.Tap(PathOf(gameOver.transform.Find("YesButton")));
            // the continue dialog, over the failed one, asks for the coins
            Penguin.View.Common.Dialog.CommonDialog use = null;
            RunUntil(() => (use = UnityEngine.Object.FindObjectsOfType<Penguin.View.Common.Dialog.CommonDialog>()
                .FirstOrDefault(d => d != gameOver && d.GetComponentInChildren<Penguin.View.LivePerformance.LiveCommonDialogItem>() != null)) != null
                && use.transform.localScale == Vector3.one);
            this.device.Tap(PathOf(use.transform.Find("YesButton")));

            RunUntil(() => LiveLogicDM.HP > 0);
            Assert.Equal(coins - 10L, (long)this.server.Api.User.Status["free_sns_coin"]);
            Assert.Equal(coins - 10L, UserDM.SnsCoin);
            RunUntilFound<Penguin.View.LiveResult.LiveResult>();
            RunUntilIdle();
            Assert.Equal(1L, new UserModelDiff(this.server.Api.User).Get(UserModelDiff.LiveDifficultyPermanents, 10012L)["clear_count"]);
        }

        [Fact]
        public void AfterAClearTheAutoModePlaysTheLiveItselfAndGoesStraightToTheRewards()
        {
            LogIn(true);
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.LivePrepare);
            var cell = RunUntilFound<Penguin.View.LivePrepare.LiveMusicSelectedCell>();
            this.device.Tap(PathOf(cell.transform.Find("Button")));
            var supporter = RunUntilFound<Penguin.View.LivePrepare.LiveSupporterSelectCell>();
            this.device.Tap(PathOf(supporter.transform.Find("Button")));
            var deck = RunUntilFound<Penguin.View.LivePrepare.LiveDeckSelect>();
            RunUntil(() => !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition && !Penguin.View.Common.Loading.IsGuarded);
            this.device.Tap(PathOf(deck.transform.Find("AutoModeToggle")));
            this.device.Tap(PathOf(deck.transform.Find("StartButton/Button")));

            RunUntilFound<Penguin.View.LivePerformance.AutoPlayer>();
            Assert.True(LiveLogicDM.IsAuto);
            RunUntilFound<Penguin.View.LiveResult.UserReward>();
            RunUntilIdle();
            Assert.Null(UnityEngine.Object.FindObjectOfType<Penguin.View.LiveResult.LiveResult>());
            var played = new UserModelDiff(this.server.Api.User).Get(UserModelDiff.LiveDifficultyPermanents, 10011L);
            Assert.Equal(2L, played["play_count"]);
            Assert.True((long)played["max_combo"] > 0L);
        }

        [Fact]
        public void TheSongsRankingShowsTheUserFirstWithTheBestScore()
        {
            LogIn(true);
            var diff = new UserModelDiff(this.server.Api.User);
            var played = diff.Get(UserModelDiff.LiveDifficultyPermanents, 10011L);
            played["max_score"] = 12345L;
            diff.Set(UserModelDiff.LiveDifficultyPermanents, 10011L, played);
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.LivePrepare);
            var select = RunUntilFound<Penguin.View.LivePrepare.LiveMusicSelect>();
            RunUntil(() => !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition && !Penguin.View.Common.Loading.IsGuarded);
            var button = select.GetComponentsInChildren<Penguin.Extends.SimpleButton>().First(b => b.name == "RankingButton");
            this.device.Tap(PathOf(button.transform));

            // the stand-in's one user, first with the difficulty's best score
            var ranking = RunUntilFound<Penguin.View.Common.UserRanking.UserRanking>();
            var score = ranking.GetComponentsInChildren<Penguin.Extends.LocalizedText>().First(t => t.name == "UserScore");
            RunUntil(() => score.text == "12345");
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Penguin.View.Common.UserRanking.UserRanking>());
        }

        [Fact]
        public void TheCampaignTabListsTheServersCampaignLiveWhichIsPlayedAndFinishedAsACampaign()
        {
            StartTheLive(TheCampaignLive());
            var result = RunUntilFound<Penguin.View.LiveResult.LiveResult>();
            RunUntilIdle();
            Assert.Equal("Crimson Beat", result.transform.Find("MusicInfo/Name").GetComponent<Penguin.Extends.LocalizedText>().text);
            // the play is the campaign difficulty's, not a permanent one's
            var diff = new UserModelDiff(this.server.Api.User);
            Assert.Equal(1L, diff.Get(UserModelDiff.LiveDifficultyCampaigns, 21L)["play_count"]);
            Assert.Null(diff.Get(UserModelDiff.LiveDifficultyPermanents, 21L));
        }

        [Fact]
        public void ACampaignStartAfterTheCampaignsEndIsRefusedAndTheSongsAreListedAgain()
        {
            var deck = ToTheDeckSelect(TheCampaignLive());
            var campaign = (Dictionary<string, object>)LiveHandlers.Campaigns[0];
            var end = campaign["end_at"];
            try
            {
                // the campaign ends while the user is on the deck select
                campaign["end_at"] = JobHandlers.Now();
                this.device.Tap(PathOf(deck.transform.Find("StartButton/Button")));
                var refused = RunUntilFound<Penguin.View.Common.MessageDialogItem>();
                Assert.Equal("This live can no longer be played: its period has ended.", refused.transform.Find("PlaneNode/Message").GetComponent<Jigbox.Components.TextView>().Text);
                var dialog = refused.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
                RunUntil(() => dialog.transform.localScale == Vector3.one);
                this.device.Tap(PathOf(dialog.transform.Find("YesButton")));
                RunUntilFound<Penguin.View.LivePrepare.LiveMusicSelectedCell>();
                Assert.Null(new UserModelDiff(this.server.Api.User).Get(UserModelDiff.LiveDifficultyCampaigns, 21L));
            }
            finally
            {
                campaign["end_at"] = end;
            }
        }

        // A logged-in user's song list on its campaign tab: the cell of the campaign's live.
        private Penguin.View.LivePrepare.LiveMusicSelectedCell TheCampaignLive()
        {
            LogIn();
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.LivePrepare);
            var cell = RunUntilFound<Penguin.View.LivePrepare.LiveMusicSelectedCell>();
            var select = cell.GetComponentInParent<Penguin.View.LivePrepare.LiveMusicSelect>();
            this.device.Tap(PathOf(select.transform.Find("CategoryToggle/Campaign")));
            RunUntil(() => (cell = select.GetComponentsInChildren<Penguin.View.LivePrepare.LiveMusicSelectedCell>()
                .FirstOrDefault(c => c.transform.Find("Text").GetComponent<Penguin.Extends.LocalizedText>().text == "Crimson Beat")) != null);
            return cell;
        }

        // The normal difficulty's live (LiveMusicSelect's DifficultyToggle/DifficultyElements1: ten notes, each miss
        // taking a tenth of the life) played with no note tapped, up to the "Live failed" dialog at no life.
        private Penguin.View.Common.Dialog.CommonDialog RunOutTheLife()
        {
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.LivePrepare);
            var cell = RunUntilFound<Penguin.View.LivePrepare.LiveMusicSelectedCell>();
            this.device.Tap(PathOf(UnityEngine.Object.FindObjectOfType<Penguin.View.LivePrepare.DifficultyToggle>().transform.Find("DifficultyElements1")));
            StartTheLive(cell);
            var gameOver = RunUntilFound<Penguin.View.LivePerformance.LiveCommonDialogItem>().GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            Assert.Equal(0, LiveLogicDM.HP);
            RunUntil(() => gameOver.transform.localScale == Vector3.one);
            return gameOver;
        }

        // From the song list's cell: no supporter, the main deck's start, on to the LivePerformance scene's player.
        private Penguin.View.LivePerformance.Player StartTheLive(Penguin.View.LivePrepare.LiveMusicSelectedCell cell)
        {
            this.device.Tap(PathOf(ToTheDeckSelect(cell).transform.Find("StartButton/Button")));
            return RunUntilFound<Penguin.View.LivePerformance.Player>();
        }

        // From the song list's cell with no supporter to the deck select, shown.
        private Penguin.View.LivePrepare.LiveDeckSelect ToTheDeckSelect(Penguin.View.LivePrepare.LiveMusicSelectedCell cell)
        {
            this.device.Tap(PathOf(cell.transform.Find("Button")));
            var supporter = RunUntilFound<Penguin.View.LivePrepare.LiveSupporterSelectCell>();
            this.device.Tap(PathOf(supporter.transform.Find("Button")));
            var deck = RunUntilFound<Penguin.View.LivePrepare.LiveDeckSelect>();
            RunUntil(() => !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition && !Penguin.View.Common.Loading.IsGuarded);
            return deck;
        }

        // Boots Intro -> Title through the device; at the title's first question the user is logged in as the
        // title would do it (master data, Login, State) and brought past the tutorial: a favourite idol, the cards
        // of a ten draw and the main deck (and, cleared, a clear of the initial live's easy difficulty), which the
        // title's next login brings.
        private void LogIn(bool cleared = false)
        {
            Assert.True(this.device.Start("Intro"));
            Penguin.View.Title.UserDataRecoverySelectDialog select = null;
            RunUntil(() => (select = UnityEngine.Object.FindObjectOfType<Penguin.View.Title.UserDataRecoverySelectDialog>()) != null
                && select.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>().transform.localScale == Vector3.one);
            Penguin.View.Common.Dialog.Base.CloseAll();
            ServerConfig.ServerMasterDataEndpoint = this.server.Url;
            var updated = false;
            MasterData.Update(GameServer.MasterVersion, () => updated = true);
            RunUntil(() => updated);
            var commit = MasterData.UpdateAssetDb(true);
            if (commit != null)
            {
                commit();
            }
            LoginResponse login = null;
            DMHttpApi.Login(res => login = res);
            RunUntil(() => login != null);
            State.Set(new StateObject(login));
            // the ten draw's coins, and a live's recovery's
            this.server.Api.User.Status["free_sns_coin"] = 510L;
            this.server.Api.User.Status["tutorial_end_at"] = 1L;
            var chosen = false;
            TitleDM.UpdateFavoriteIdol(new TitleDM.Idol(1), () => chosen = true);
            RunUntil(() => chosen);
            var fetched = false;
            GachaTopDM.FetchGachaList(() => fetched = true, () => { });
            RunUntil(() => fetched);
            var group = GachaTopDM.GetGachaList().Single();
            var drawn = false;
            GachaTopDM.Draw(group, group.GachaList.Single(g => g.DrawCount == 10), null, (g, gacha, result) => drawn = true, (title, message) => { });
            RunUntil(() => drawn);
            var deck = new Dictionary<string, object> { { "deck_id", 1L }, { "name", "Deck 1" } };
            var cards = new UserModelDiff(this.server.Api.User).Entries(UserModelDiff.Cards).Select(e => e.Key).ToList();
            for (var i = 0; i < 7; i++)
            {
                deck["user_card_id_" + (i + 1)] = cards[i];
            }
            new UserModelDiff(this.server.Api.User).Set(UserModelDiff.Decks, 1L, deck);
            if (cleared)
            {
                new UserModelDiff(this.server.Api.User).Set(UserModelDiff.LiveDifficultyPermanents, 10011L, new Dictionary<string, object> {
                    { "live_difficulty_id", 10011L }, { "max_score", 0L }, { "max_combo", 0L }, { "play_count", 1L }, { "clear_count", 1L },
                    { "cancel_count", 0L }, { "not_cleared_count", 0L }, { "score_achievement", 0L }, { "combo_achievement", 0L },
                    { "clear_achievement", 0L }, { "is_full_combo", false }, { "is_perfect_combo", false } });
            }
            DMHttpApi.Logout();
            login = null;
            DMHttpApi.Login(res => login = res);
            RunUntil(() => login != null);
            State.Set(new StateObject(login));
        }
    }
}
