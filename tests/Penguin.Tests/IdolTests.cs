using System;
using System.Collections.Generic;
using System.Linq;
using Penguin.DM;
using Penguin.DM.SelmeVelDM;
using Penguin.View.Common.Card;
using Penguin.View.Idol;
using SelmeVel;
using SelmeVel.Structure;
using Server;
using UnityEngine;
using Xunit;
using static Penguin.Tests.PastTheTutorial;

namespace Penguin.Tests
{
    /// <summary>
    /// Idol: the device boots Intro -> Title against the stand-in server started in this process, a user past the
    /// tutorial logs in (as PastTheTutorial does) and goes to the Idol scene, e.g. to change the favourite idol.
    /// </summary>
    [Collection("Engine")]
    public class IdolTests : EngineTest
    {
        public IdolTests()
            : base("penguin-idol-test")
        {
        }

        [Fact]
        public void TheUserPicksAnotherIdolAndMakesHerTheFavourite()
        {
            // the user holds the new user's cards, each idol's first
            LogInToTheIdolScene();
            var select = RunUntilShown<IdolSelect>();
            var name = Penguin.DM.IdolTopDM.GetIdol(2).Name;
            // the second group's row starts with the idol 2
            var picked = select.transform.Find("Group2/Idol1");
            Assert.Equal(name, picked.Find("IdolTopNameFrame/IdolTopName").GetComponent<Penguin.Extends.LocalizedText>().text);
            Assert.Equal(1, UserDM.FavoriteIdol.IdolId);

            // the user picks the other idol: her top opens (her name, in her first card), and its favourite button sets her as the favourite
            this.device.Tap(PathOf(picked.transform.Find("Button")));
            var top = RunUntilShown<IdolTop>();
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
            Assert.Equal(name, top.transform.Find("SelectBoard/IdolNameFrame/IdolName").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(2001, UnityEngine.Object.FindObjectOfType<Penguin.View.Idol.EntryPoint>().CurrentIdol.SelectedCardId);
            var favorite = top.GetComponentInChildren<SelectBoard>().transform.Find("FavoriteButton").GetComponent<Penguin.Extends.SimpleButton>();
            Assert.True(favorite.Clickable);
            this.device.Tap(PathOf(favorite.transform));
            RunUntil(() => UserDM.FavoriteIdol.IdolId == 2 && !favorite.Clickable);
            Assert.Equal(2L, this.server.Api.User.Status["favorite_idol_id"]);
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
        }

        [Fact]
        public void TheUserMakesAnIdolPastTheFirstTwoTheFavourite()
        {
            // the user holds a card of the idol 5 (the first group's fourth): her top greets with her voice and shows her name
            LogInToTheIdolScene(1001, 5001);
            var top = OpenIdolTop("Group1/Idol4");
            var board = top.GetComponentInChildren<SelectBoard>();
            RunUntil(() => board.transform.Find("IdolNameFrame/IdolName").GetComponent<UnityEngine.UI.Text>().text == IdolTopDM.GetIdol(5).Name);

            // once her greeting has ended, her favourite button sets her as the favourite, and her voice for it plays
            var live2D = UnityEngine.Object.FindObjectOfType<Penguin.View.Idol.EntryPoint>().Live2D;
            var favorite = board.transform.Find("FavoriteButton").GetComponent<Penguin.Extends.SimpleButton>();
            RunUntil(() => !live2D.IsPlayingAnyMotion);
            this.device.Tap(PathOf(favorite.transform));
            RunUntil(() => UserDM.FavoriteIdol.IdolId == 5 && !favorite.Clickable && live2D.IsPlayingAnyMotion);
            Assert.Equal(5L, this.server.Api.User.Status["favorite_idol_id"]);
        }

        [Fact]
        public void TheIdolsTopShowsHerLoveAndWhatTheNextRankNeeds()
        {
            // the idol 1 has 160 love, at rank 2 (100 love), the rank 3 at 300
            PastTheTutorial.LogIn(this.device, this.server, RunUntil, new long[] { 1001 }, diff =>
            {
                var idol = new Dictionary<string, object>(diff.Get(UserModelDiff.Idols, 1));
                idol["love_level"] = 2L;
                idol["love"] = 160L;
                diff.Set(UserModelDiff.Idols, 1, idol);
            });
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.Idol);
            var top = OpenIdolTop("Group1/Idol1");
            var total = top.transform.Find("TotalLoveLabelFrame/TotalLoveLabel").GetComponent<Penguin.Extends.LocalizedText>();
            RunUntil(() => total.text == "Love 160");
            Assert.Equal("140 love to the next rank", top.transform.Find("NextRankRemainLabelFrame/NextRankRemainLabel").GetComponent<Penguin.Extends.LocalizedText>().text);
            Assert.Equal(0.3f, top.GetComponentsInChildren<Penguin.View.Common.GaugeImage>().Single(g => g.enabled).Value, 3);
        }

        [Fact]
        public void TheUserDressesTheIdolInTheSuitOfAnotherCard()
        {
            // the user has opened the suit of another card of the idol 1 on its content board (the suit of the card she
            // wears is hers); that card, her third by rarity, stands past the cells that the list shows until the filter
            // keeps the acquired suits alone
            PastTheTutorial.LogIn(this.device, this.server, RunUntil, new long[] { 1001, 1002 }, diff => Open(diff, 1002, "has_suit", true));
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.Idol);
            ShowTheAcquiredSuitsOf(OpenIdolTop("Group1/Idol1"));

            // her cards whose suits the user has, by rarity: the user puts on the other card's suit in place of the worn one
            var suits = IdolSuitDM.GetCardSuitList(1, FilterSorterDM.GetFilterSorterQuery(Penguin.DM.Dbapi.FilterSorterScene.SuitList)).ToList();
            Assert.Equal(new[] { 1001, 1002 }, suits.Select(c => c.Card.CardId));
            var cells = UnityEngine.Object.FindObjectsOfType<IdolSuitCell>().OrderBy(c => c.transform.GetSiblingIndex()).ToList();
            Assert.True(cells[0].transform.Find("SelectedMark").gameObject.activeSelf);
            this.device.Tap(PathOf(cells[1].transform.parent) + "/IdolSuitCell(Clone)[2]/CardButton");
            RunUntil(() => this.server.Api.User.Maps["user_idol_by_idol_id"].OfType<Dictionary<string, object>>().Any(i => 1002L.Equals(i["selected_card_id"]))
                && UserDM.UserIdolByIdolId[1].SelectedCardId == 1002);
            // she is shown in it: the model of the card loaded, the guard lifted
            RunUntil(() => UnityEngine.Object.FindObjectOfType<Penguin.View.Idol.EntryPoint>().CurrentIdol.SelectedCardId == 1002 && !Penguin.View.Common.Loading.IsGuarded
                && !Penguin.Loader.AssetLoader.IsLoading);
            Assert.True(cells[1].transform.Find("SelectedMark").gameObject.activeSelf);
            Assert.False(cells[0].transform.Find("SelectedMark").gameObject.activeSelf);
        }

        [Fact]
        public void TheAcquiredSuitsFilterKeepsTheSuitTheIdolWearsSelected()
        {
            // the new user's idol 1 wears her first card, whose suit is hers: the filter's acquired suits list it, selected,
            // and the next visit, which keeps the filter, again
            LogInToTheIdolScene();
            var top = OpenIdolTop("Group1/Idol1");
            ShowTheAcquiredSuitsOf(top);
            Assert.True(UnityEngine.Object.FindObjectsOfType<IdolSuitCell>().Single().transform.Find("SelectedMark").gameObject.activeSelf);
            this.device.Execute("back");
            top = RunUntilShown<IdolTop>();
            this.device.Tap(PathOf(top.GetComponentInChildren<SelectBoard>().transform.Find("SuitButton")));
            RunUntilShown<IdolSuit>();
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
            Assert.True(UnityEngine.Object.FindObjectsOfType<IdolSuitCell>().Single().transform.Find("SelectedMark").gameObject.activeSelf);
            Assert.DoesNotContain(this.lines, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void TheSuitListShowsItsCellsEachTimeTheUserComesBackToIt()
        {
            // the user goes to the idol 1's suits and back three times: each time the list shows her worn card's cell
            LogInToTheIdolScene();
            var top = OpenIdolTop("Group1/Idol1");
            for (var visit = 1; visit <= 3; visit++)
            {
                this.device.Tap(PathOf(top.GetComponentInChildren<SelectBoard>().transform.Find("SuitButton")));
                var suit = RunUntilShown<IdolSuit>();
                RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
                Assert.True(suit.GetComponentsInChildren<IdolSuitCell>().Any(c => c.transform.Find("SelectedMark").gameObject.activeSelf), "visit " + visit);
                this.device.Execute("back");
                top = RunUntilShown<IdolTop>();
                RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
            }
            Assert.DoesNotContain(this.lines, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void TheUserOpensAStillOfASideStoryReadInTheViewer()
        {
            // the user has read the first side story of the idol 1's card, which brings its still
            PastTheTutorial.LogIn(this.device, this.server, RunUntil, new long[] { 1001 }, diff => diff.Set(UserModelDiff.StorySides, 1, new Dictionary<string, object> { { "read_at", 1L } }));
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.Idol);
            var top = OpenIdolTop("Group1/Idol1");
            this.device.Tap(PathOf(top.GetComponentInChildren<SelectBoard>().transform.Find("StillButton")));
            var still = RunUntilShown<IdolStill>();
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
            Assert.Equal("1/1", still.transform.Find("OwnedCount").GetComponent<Penguin.Extends.LocalizedText>().text);

            this.device.Tap(PathOf(UnityEngine.Object.FindObjectOfType<StillThumbnail>().transform.Find("Button")));
            var viewer = RunUntilShown<StillViewer>();
            RunUntil(() => viewer.transform.Find("StillImage").GetComponent<UnityEngine.UI.RawImage>().texture != null);
        }

        [Fact]
        public void TheHeartLinkShowsARankRisenOnceAndTheServerKeepsItSeen()
        {
            // the idol 1's heart link with the idol 2 has risen to rank 2 since the user last saw it
            PastTheTutorial.LogIn(this.device, this.server, RunUntil, new long[] { 1001 }, diff => diff.Set(UserModelDiff.Friendships, 10002, new Dictionary<string, object> {
                { "idol_friendship_id", 10002L }, { "friendship", 60L }, { "friendship_level", 2L }, { "before_friendship", 0L }, { "before_friendship_level", 1L } }));
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.Idol);
            var top = OpenIdolTop("Group1/Idol1");
            this.device.Tap(PathOf(top.GetComponentInChildren<SelectBoard>().transform.Find("FriendshipButton")));
            var heartLink = RunUntilShown<HeartLink>();
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);

            // a cell for each other idol; the idol 2's shows her rank risen, and the server has it seen
            var cells = heartLink.GetComponentsInChildren<HeartLinkCell>();
            Assert.Equal(10, cells.Length);
            RunUntil(() => cells[0].HeartLink != null);
            Assert.Equal(1, cells[0].HeartLink.BeforeRank);
            Assert.Equal(2, cells[0].HeartLink.Rank);
            Assert.Equal(2L, this.server.Api.User.Maps[UserModelDiff.Friendships].OfType<Dictionary<string, object>>().Single()["before_friendship_level"]);
            RunUntil(() => !Penguin.View.Common.Loading.IsGuarded && UserDM.UserIdolFriendshipById[10002].BeforeFriendshipLevel == 2);
        }

        [Fact]
        public void TheUserChangesTheIdolsHomeBackgroundToOneAcquired()
        {
            // the user has the rooftop background (a side story brings it)
            PastTheTutorial.LogIn(this.device, this.server, RunUntil, new long[] { 1001 }, diff => diff.Set(UserModelDiff.BackgroundImages, 2, new Dictionary<string, object> { { "acquired_at", 1L } }));
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.Idol);
            var top = OpenIdolTop("Group1/Idol1");
            this.device.Tap(PathOf(top.GetComponentInChildren<SelectBoard>().transform.Find("BackgroundChangeButton")));
            var change = RunUntilShown<BackgroundChange>();
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
            var name = change.transform.Find("BackgroundNameFrame/BackgroundName").GetComponent<Penguin.Extends.LocalizedText>();
            Assert.Equal("Lesson room", name.text);

            // the second thumbnail, confirmed, becomes her background on the server and in the client
            var list = UnityEngine.Object.FindObjectOfType<BackgroundThumbnail>().transform.parent;
            this.device.Tap(PathOf(list) + "/BackgroundThumbnail(Clone)[2]/Button");
            Penguin.View.Common.Dialog.CommonDialog confirm = null;
            RunUntil(() => (confirm = UnityEngine.Object.FindObjectOfType<Penguin.View.Common.Dialog.CommonDialog>()) != null && confirm.transform.localScale == Vector3.one);
            this.device.Tap(PathOf(confirm.transform.Find("YesButton")));
            RunUntil(() => UserDM.UserIdolByIdolId[1].SelectedBackgroundImageId == 2 && name.text == "Rooftop");
            Assert.Equal(2L, new UserModelDiff(this.server.Api.User).Get(UserModelDiff.Idols, 1)["selected_background_image_id"]);
            // the new background fades in
            RunUntil(() => !change.transform.Find("FadeImage").gameObject.activeSelf && confirm == null && !Penguin.Loader.AssetLoader.IsLoading);
        }

        /// <summary>Sets a field of the user's unique of a card (what its content board opened).</summary>
        private static void Open(UserModelDiff diff, long cardMasterId, string field, object value)
        {
            var unique = new Dictionary<string, object>(diff.Get(UserModelDiff.CardUniques, cardMasterId));
            unique[field] = value;
            diff.Set(UserModelDiff.CardUniques, cardMasterId, unique);
        }

        /// <summary>From the idol's top: her suit list, filtered by the card group's ("Cards") second choice, the acquired suits ("Owned").</summary>
        private void ShowTheAcquiredSuitsOf(IdolTop top)
        {
            this.device.Tap(PathOf(top.GetComponentInChildren<SelectBoard>().transform.Find("SuitButton")));
            var suit = RunUntilShown<IdolSuit>();
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
            this.device.Tap(PathOf(suit.transform.Find("FilterButton")));
            Penguin.View.Common.Dialog.CommonDialog filter = null;
            RunUntil(() => (filter = UnityEngine.Object.FindObjectOfType<Penguin.View.Common.Dialog.CommonDialog>()) != null && filter.transform.localScale == Vector3.one);
            Assert.Equal("Cards", filter.GetComponentInChildren<Penguin.View.Common.Dialog.FilterSorterGroup>().transform.Find("Title").GetComponent<Jigbox.Components.TextView>().Text);
            var choices = filter.GetComponentsInChildren<Penguin.View.Common.Dialog.FilterSorterToggle>();
            Assert.Equal("Owned", choices[1].transform.Find("OnTextFrame/OnText").GetComponent<Penguin.Extends.LocalizedText>().text);
            this.device.Tap(PathOf(choices[1].transform.parent) + "/togglePrefab(Clone)[2]/Toggle");
            this.device.Tap(PathOf(filter.transform.Find("YesButton")));
            RunUntil(() => filter == null && !Penguin.Loader.AssetLoader.IsLoading);
        }

        /// <summary>Taps the idol at the path of IdolSelect's rows and waits for her IdolTop, loaded.</summary>
        private IdolTop OpenIdolTop(string idol)
        {
            var select = RunUntilShown<IdolSelect>();
            this.device.Tap(PathOf(select.transform.Find(idol + "/Button")));
            var top = RunUntilShown<IdolTop>();
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
            return top;
        }

        /// <summary>Boots to the title, logs a user past the tutorial holding the given cards (the idol 1 her favourite) in, and loads the Idol scene.</summary>
        private void LogInToTheIdolScene(params long[] cardMasterIds)
        {
            PastTheTutorial.LogIn(this.device, this.server, RunUntil, cardMasterIds, null);
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.Idol);
        }
    }
}
