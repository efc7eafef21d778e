using System;
using System.Collections.Generic;
using System.Linq;
using Penguin.DM;
using Penguin.DM.SelmeVelDM;
using Penguin.View.Card;
using SelmeVel;
using SelmeVel.Structure;
using Server;
using UnityEngine;
using Xunit;
using static Penguin.Tests.PastTheTutorial;

namespace Penguin.Tests
{
    /// <summary>
    /// Card: the device boots Intro -> Title against the stand-in server started in this process, a user who has
    /// cards logs in (as DMJobTests does) and goes to the Card scene; from its top the user levels a card up.
    /// </summary>
    [Collection("Engine")]
    public class CardTests : EngineTest
    {
        public CardTests()
            : base("penguin-card-test")
        {
        }

        [Fact]
        public void ACardLevelsUpWithAMaterialCardFromTheCardTop()
        {
            // the new user's eleven cards
            LogInToTheCardScene(1);
            var powerup = OpenTheLessonOfTheFirstCard();
            var level = powerup.transform.Find("PreviewLevelText").GetComponent<Penguin.Extends.LocalizedText>();
            var material = powerup.GetComponentsInChildren<PowerupItemCell>().First();

            // the user picks another card as material and taps level up; the confirm dialog's Yes sends it
            this.device.Tap(PathOf(material.transform.Find("Button")));
            Assert.NotEqual("1", level.text);
            this.device.Tap(PathOf(powerup.transform.Find("CardListExecuteButton/ExecuteButton")));
            var confirm = OpenDialogOf<PowerupConfirmDialogItem>();
            this.device.Tap(PathOf(confirm.transform.Find("YesButton")));
            RunUntil(() => UserDM.UserCardById.Count == 10);
            var serverCards = new UserModelDiff(this.server.Api.User).Entries(UserModelDiff.Cards).ToList();
            Assert.Equal(10, serverCards.Count);
            var levelledCard = serverCards.Single(c => (long)c.Value["level"] > 1);
            var levelled = (long)levelledCard.Value["level"];
            Assert.Equal(levelled, UserDM.UserCardById[(int)levelledCard.Key].Level);
            // the level-up effect plays and closes; the sub-scene shows the card at its new level, no material picked
            var selected = powerup.transform.Find("SelectedPowerupObjectText").GetComponent<Penguin.Extends.LocalizedText>();
            RunUntil(() => !Penguin.View.Common.Dialog.Base.ExistAnyDialog() && selected.text == " 0/10");
            Assert.Equal(levelled.ToString(), level.text);
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
        }

        [Fact]
        public void ACardGradesUpWithACopyOfItself()
        {
            // the new user's card 1001 and a copy of it
            LogInToTheCardScene(1, 1001);
            var top = UnityEngine.Object.FindObjectOfType<CardTop>();
            this.device.Tap(PathOf(top.transform.Find("LuckupButton")));
            var baseSelect = RunUntilShown<GradeupBaseCardSelect>();
            Penguin.View.Common.Card.CardThumbnail[] cells = null;
            RunUntil(() => (cells = baseSelect.GetComponentsInChildren<Penguin.View.Common.Card.CardThumbnail>()).Length == 2);
            this.device.Tap(PathOf(cells[0].transform.Find("Button")));
            var gradeup = RunUntilShown<GradeupCardSelect>();
            RunUntil(() => (cells = gradeup.GetComponentsInChildren<Penguin.View.Common.Card.CardThumbnail>()).Length == 1);
            var maxLevel = gradeup.transform.Find("MaxLevel").GetComponent<Penguin.Extends.LocalizedText>();
            Assert.Equal("10", maxLevel.text);

            // the user picks the copy (the preview raises the max level), taps grade up and says yes
            this.device.Tap(PathOf(cells[0].transform.Find("Button")));
            Assert.Equal("20", maxLevel.text);
            this.device.Tap(PathOf(gradeup.transform.Find("CardListExecuteButton/ExecuteButton")));
            var confirm = OpenDialogOf<GradeupConfirmDialogItem>();
            this.device.Tap(PathOf(confirm.transform.Find("YesButton")));
            RunUntil(() => UserDM.UserCardById.Count == 11);
            var diff = new UserModelDiff(this.server.Api.User);
            var graded = diff.Entries(UserModelDiff.Cards).Single(c => 1001L.Equals(c.Value["card_master_id"]));
            Assert.Equal(2L, graded.Value["grade"]);
            Assert.Equal(2, UserDM.UserCardById[(int)graded.Key].Grade);
            // the grade-up of an UR Vocal card brings three Vocal scores (m_card_gradeup_reward)
            Assert.Equal(3L, diff.Get(UserModelDiff.ContentUnlockItems, 1)["amount"]);
            Assert.Equal(3, UserDM.UserContentUnlockItemById[1].Amount);

            // the effect waits for a tap; then the reward shows and the list holds no more copy
            GradeupEffect effect = null;
            RunUntil(() => (effect = UnityEngine.Object.FindObjectOfType<GradeupEffect>()) != null && effect.transform.Find("TapButton").GetComponent<Penguin.Extends.SimpleButton>().Clickable);
            RunUntil(() =>
            {
                if (effect != null)
                {
                    this.device.Tap(PathOf(effect.transform.Find("TapButton")));
                }
                return UnityEngine.Object.FindObjectOfType<Penguin.View.Common.Dialog.RewardDialog>() != null;
            });
            Assert.Empty(gradeup.GetComponentsInChildren<Penguin.View.Common.Card.CardThumbnail>());
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
        }

        [Fact]
        public void ALockedCardCannotBeChosenAsMaterial()
        {
            // the base card (level 2) lists first; the new user's other cards are locked
            LogInToTheCardScene(1, new long[0], diff =>
            {
                var levelled = new Dictionary<string, object>(diff.Get(UserModelDiff.Cards, 1)) { ["level"] = 2L, ["exp"] = 100L };
                diff.Set(UserModelDiff.Cards, 1, levelled);
                foreach (var card in diff.Entries(UserModelDiff.Cards).Where(c => c.Key != 1).ToList())
                {
                    diff.Set(UserModelDiff.Cards, card.Key, new Dictionary<string, object>(card.Value) { ["is_lock"] = true });
                }
            });
            var powerup = OpenTheLessonOfTheFirstCard("2");
            var material = powerup.GetComponentsInChildren<PowerupItemCell>().First();

            this.device.Tap(PathOf(material.transform.Find("Button")));
            this.device.Execute("frames 10");
            Assert.Equal(" 0/10", powerup.transform.Find("SelectedPowerupObjectText").GetComponent<Penguin.Extends.LocalizedText>().text);
            Assert.Equal("2", powerup.transform.Find("PreviewLevelText").GetComponent<Penguin.Extends.LocalizedText>().text);
            Assert.Equal(11, UserDM.UserCardById.Count);
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
        }

        [Fact]
        public void TheLessonWarnsOfTheExpThatGoesPastTheMaxLevel()
        {
            // the base card stands at level 9, 50 exp short of its max level (10 at 900)
            LogInToTheCardScene(1, new long[0], diff =>
            {
                diff.Set(UserModelDiff.Cards, 1, new Dictionary<string, object>(diff.Get(UserModelDiff.Cards, 1)) { ["level"] = 9L, ["exp"] = 850L });
            });
            var powerup = OpenTheLessonOfTheFirstCard("9");
            var material = powerup.GetComponentsInChildren<PowerupItemCell>().First();

            // one material card brings more exp than the card lacks: the confirm dialog warns of the surplus
            this.device.Tap(PathOf(material.transform.Find("Button")));
            this.device.Tap(PathOf(powerup.transform.Find("CardListExecuteButton/ExecuteButton")));
            var confirm = OpenDialogOf<PowerupConfirmDialogItem>();
            var warnings = confirm.GetComponentInChildren<PowerupConfirmDialogItem>().GetComponentsInChildren<Jigbox.Components.TextView>().Select(t => t.Text).ToList();
            Assert.Contains(warnings, w => w != null && w.Contains("50 exp past the max level is lost"));
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
        }

        [Fact]
        public void TheCardListOpensACardsDetailWhoseToggleLocksTheCard()
        {
            // cards whose other shot is unlocked: the first card's detail shows the shot switch beside the lock toggle
            LogInToTheCardScene(2);
            var top = UnityEngine.Object.FindObjectOfType<CardTop>();
            this.device.Tap(PathOf(top.transform.Find("CardListButton")));
            var list = RunUntilShown<CardList>();
            Penguin.View.Common.Card.CardThumbnail[] cells = null;
            RunUntil(() => (cells = list.GetComponentsInChildren<Penguin.View.Common.Card.CardThumbnail>()).Length > 0);
            this.device.Tap(PathOf(cells[0].transform.Find("Button")));
            CardDetailDialogItem detail = null;
            // the detail shows the card's total ability at its level (110 + 100 + 90)
            RunUntil(() => (detail = UnityEngine.Object.FindObjectOfType<CardDetailDialogItem>()) != null && detail.gameObject.activeInHierarchy
                && detail.transform.Find("TotalAbilityText").GetComponent<Penguin.Extends.LocalizedText>().text == "300" && !DMHttpApi.IsGuarded);
            Assert.False(UserDM.UserCardById[1].IsLock);

            this.device.Tap(PathOf(detail.transform.Find("LockToggle")));
            RunUntil(() => UserDM.UserCardById[1].IsLock);
            Assert.Equal(true, new UserModelDiff(this.server.Api.User).Get(UserModelDiff.Cards, 1)["is_lock"]);
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
        }

        [Fact]
        public void ADeckSlotTakesTheCardPickedInDeckCardSelect()
        {
            // the main deck holds the first card in its first slot
            LogInToTheCardScene(1, new long[0], diff =>
            {
                var mainDeckId = (long)this.server.Api.User.Status["main_deck_id"];
                var mainDeck = new Dictionary<string, object> { { "deck_id", mainDeckId }, { "name", null } };
                for (var slot = 1; slot <= 7; slot++)
                {
                    mainDeck["user_card_id_" + slot] = slot == 1 ? (object)1L : null;
                }
                diff.Set(UserModelDiff.Decks, mainDeckId, mainDeck);
            });
            var top = UnityEngine.Object.FindObjectOfType<CardTop>();
            this.device.Tap(PathOf(top.transform.Find("DeckEditButton")));
            var edit = RunUntilShown<DeckEdit>();
            Penguin.View.Common.Card.CardThumbnailLarge[] slots = null;
            RunUntil(() => (slots = edit.GetComponentsInChildren<Penguin.View.Common.Card.CardThumbnailLarge>()).Length == 7);

            // the user taps the first slot, picks the other card in DeckCardSelect and says yes to the swap dialog
            this.device.Tap(PathOf(slots[0].transform.Find("Button")));
            var select = RunUntilShown<DeckCardSelect>();
            Penguin.View.Common.Card.CardThumbnail[] cells = null;
            RunUntil(() => (cells = select.GetComponentsInChildren<Penguin.View.Common.Card.CardThumbnail>()).Length > 0);
            this.device.Tap(PathOf(cells[0].transform.Find("Button")));
            var confirm = OpenDialogOf<SwapDeckCardDialogItem>();
            this.device.Tap(PathOf(confirm.transform.Find("YesButton")));

            // the deck's save reached the server: the slot holds the picked card, and no runtime-error dialog opens
            var deckId = (long)this.server.Api.User.Status["main_deck_id"];
            RunUntil(() => 2L.Equals(new UserModelDiff(this.server.Api.User).Get(UserModelDiff.Decks, deckId)["user_card_id_1"]));
            RunUntilIdle();
            this.device.Execute("frames 30");
            Assert.False(Penguin.View.Common.Dialog.Base.ExistAnyDialog());
            Assert.Equal(2, UserDM.UserDeckById[(int)deckId].UserCardId1);
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
        }

        [Fact]
        public void TheSecondDeckIsRenamedFilledByTheRecommendationAndMadeTheMainDeck()
        {
            LogInToTheCardScene(1);
            var top = UnityEngine.Object.FindObjectOfType<CardTop>();
            this.device.Tap(PathOf(top.transform.Find("DeckEditButton")));
            var edit = RunUntilShown<DeckEdit>();
            var name = edit.transform.Find("DeckNameTextFrame/DeckNameText").GetComponent<Penguin.Extends.LocalizedText>();
            this.device.Tap(PathOf(edit.transform.Find("NextDeckButton")));

            // the name dialog's text is saved as the deck's name
            this.device.Tap(PathOf(edit.transform.Find("DeckNameChangeButton")));
            var rename = OpenDialogOf<DeckNameChangeDialogItem>();
            this.device.Type(PathOf(rename.transform.Find("ItemContainer/DeckNameChangeDialogItem(Clone)/DeckNameField")), "Live team");
            this.device.Tap(PathOf(rename.transform.Find("YesButton")));
            RunUntil(() => name.text == "Live team");
            Assert.Equal("Live team", new UserModelDiff(this.server.Api.User).Get(UserModelDiff.Decks, 2)["name"]);

            // the recommendation fills the seven slots, the strongest cards (the UR 1001, the SR 2001) in the center slot and the next
            this.device.Tap(PathOf(edit.transform.Find("RecommendButton")));
            var recommend = OpenDialogOf<Penguin.View.Common.Dialog.RecommandDialogItem>();
            this.device.Tap(PathOf(recommend.transform.Find("YesButton")));
            RunUntil(() => UserDM.UserDeckById.ContainsKey(2) && UserDM.UserDeckById[2].UserCardId4 != null);
            var deck = new UserModelDiff(this.server.Api.User).Get(UserModelDiff.Decks, 2);
            Assert.Equal(new object[] { 1L, 2L }, new[] { deck["user_card_id_4"], deck["user_card_id_3"] });
            Assert.All(Enumerable.Range(1, 7), slot => Assert.NotNull(deck["user_card_id_" + slot]));

            // the deck, its center filled, becomes the main deck
            this.device.Tap(PathOf(edit.transform.Find("MainDeckButton")));
            var saved = OpenDialogOf<Penguin.View.Common.MessageDialogItem>();
            Assert.Equal("Live team is now the main deck.", saved.GetComponentInChildren<Penguin.View.Common.MessageDialogItem>().GetComponentInChildren<Jigbox.Components.TextView>().Text);
            Assert.Equal(2L, this.server.Api.User.Status["main_deck_id"]);
            Assert.Equal(2, UserDM.MainDeckId);
            this.device.Tap(PathOf(saved.transform.Find("YesButton")));
            RunUntil(() => !Penguin.View.Common.Dialog.Base.ExistAnyDialog() && !Penguin.Loader.AssetLoader.IsLoading);
        }

        [Fact]
        public void ACardIsExchangedForMedalsThatBuyInTheMedalShop()
        {
            // the new user's cards past a lesson (level 2): the R card given (level 1) lists first, by level
            LogInToTheCardScene(1, new long[] { 1002 }, diff =>
            {
                foreach (var card in diff.Entries(UserModelDiff.Cards).Where(c => !1002L.Equals(c.Value["card_master_id"])).ToList())
                {
                    diff.Set(UserModelDiff.Cards, card.Key, new Dictionary<string, object>(card.Value) { ["level"] = 2L, ["exp"] = 100L });
                }
            });
            var top = UnityEngine.Object.FindObjectOfType<CardTop>();
            this.device.Tap(PathOf(top.transform.Find("MedalExchangeButton")));
            var exchange = RunUntilShown<MedalExchange>();
            Penguin.View.Common.Card.CardThumbnail[] cells = null;
            RunUntil(() => (cells = exchange.GetComponentsInChildren<Penguin.View.Common.Card.CardThumbnail>()).Length > 1);

            // the R card picked, the preview shows the gold medals it brings; the exchange's confirm sends it
            this.device.Tap(PathOf(cells[0].transform.Find("Button")));
            Assert.Equal("2 (+2)", exchange.transform.Find("MedalItems1/AfterValue").GetComponent<Jigbox.Components.TextView>().Text);
            this.device.Tap(PathOf(exchange.transform.Find("CardListExecuteButton/ExecuteButton")));
            var confirm = OpenDialogOf<CardConsumeConfirmDialogItem>();
            this.device.Tap(PathOf(confirm.transform.Find("YesButton")));
            var result = OpenDialogOf<MedalExchangeResultDialogItem>();
            Assert.DoesNotContain(UserDM.UserCardById.Values, c => c.CardMasterId == 1002);
            Assert.Equal(2L, new UserModelDiff(this.server.Api.User).Get(UserModelDiff.Medals, 2)["amount"]);
            Assert.Equal(2, UserDM.UserMedalByType[Penguin.DM.Dbapi.MedalType.Gold].Amount);
            this.device.Tap(PathOf(result.transform.Find("YesButton")));
            RunUntil(() => !Penguin.View.Common.Dialog.Base.ExistAnyDialog());

            // the medal shop lists the products, named as their items; one bought for two gold medals brings its item
            this.device.Tap(PathOf(exchange.transform.Find("MedalShopButton")));
            Penguin.View.Shop.ShopItem item = null;
            RunUntil(() => (item = UnityEngine.Object.FindObjectsOfType<Penguin.View.Shop.ShopItem>().FirstOrDefault()) != null);
            Assert.Equal("Vocal score", item.transform.Find("ItemName").GetComponent<Jigbox.Components.TextView>().Text);
            this.device.Tap(PathOf(item.transform.Find("SelectButton")));
            var purchase = OpenDialogOf<Penguin.View.Shop.ShopPurchaseMultiDialogItem>();
            this.device.Tap(PathOf(purchase.transform.Find("YesButton")));
            RunUntil(() => UserDM.UserMedalByType[Penguin.DM.Dbapi.MedalType.Gold].Amount == 0);
            Assert.Equal(1L, new UserModelDiff(this.server.Api.User).Get(UserModelDiff.ContentUnlockItems, 1)["amount"]);
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
        }

        [Fact]
        public void AContentBoardCellIsUnlockedWithTheItemsItNeeds()
        {
            // the user holds the one Vocal score that the only cell of the card's board (its costume) needs
            var board = OpenTheBoardOfTheCard(1);
            var name = board.transform.Find("ContentName").GetComponent<Jigbox.Components.TextView>();

            // the items' unlock, confirmed, reaches the server: the costume is the user's, the score spent
            this.device.Tap(PathOf(board.transform.Find("ConsumeItemButton")));
            var confirm = OpenDialogOf<Penguin.View.Common.MessageDialogItem>();
            this.device.Tap(PathOf(confirm.transform.Find("YesButton")));
            RunUntil(() => UserDM.UserCardUniqueByCardId[1002].HasSuit);
            var diff = new UserModelDiff(this.server.Api.User);
            Assert.Equal(1L, diff.Get(UserModelDiff.CardUniques, 1002)["content_flow_stage"]);
            Assert.Null(diff.Get(UserModelDiff.ContentUnlockItems, 1));
            // the costume's unlock shows; closed, the board shows its cell unlocked
            Penguin.View.InfoTrigger.SuitUnlockDialogItem unlocked = null;
            RunUntil(() => (unlocked = UnityEngine.Object.FindObjectOfType<Penguin.View.InfoTrigger.SuitUnlockDialogItem>()) != null);
            Assert.Equal("A new costume is unlocked!", unlocked.GetComponentInChildren<Jigbox.Components.TextView>().Text);
            var dialog = unlocked.GetComponentInParent<Penguin.View.Common.Dialog.Base>();
            // its buttons show once its effect has played (hidden at its setup, when the tap animator is made), and it
            // takes a close once its open animation (a second) has ended
            RunUntil(() => dialog.transform.Find("TapScreenAnimatorRoot").childCount > 0 && dialog.transform.Find("ButtonPattern2").gameObject.activeSelf);
            this.device.Execute("frames 90");
            this.device.Tap(PathOf(dialog.transform.Find("CloseButton")));
            RunUntil(() => board.transform.Find("UnlockedText").gameObject.activeSelf && !board.transform.Find("ConsumeItemButton").gameObject.activeSelf
                && !Penguin.View.Common.Loading.IsGuarded);
            Assert.EndsWith(": Costume", name.Text);
            this.device.Tap(PathOf(board.GetComponentInParent<Penguin.View.Common.Dialog.FullScreenDialog>().transform.Find("BackButton")));
            RunUntil(() => !Penguin.View.Common.Dialog.Base.ExistAnyDialog() && !Penguin.Loader.AssetLoader.IsLoading);
        }

        [Fact]
        public void WithoutTheItemsACellIsNotUnlockedAndNothingReachesTheServer()
        {
            // the user holds no Vocal score: the items' unlock of the costume says which are short
            var board = OpenTheBoardOfTheCard(0);
            this.device.Tap(PathOf(board.transform.Find("ConsumeItemButton")));
            var message = OpenDialogOf<Penguin.View.Common.MessageDialogItem>();
            Assert.StartsWith("Not enough items:", message.GetComponentInChildren<Penguin.View.Common.MessageDialogItem>().GetComponentInChildren<Jigbox.Components.TextView>().Text);
            this.device.Tap(PathOf(message.transform.Find("YesButton")));
            // its only button closes it; no unlock was sent
            RunUntil(() => message == null);
            Assert.DoesNotContain(this.lines, line => line.Contains("\"uses_items\""));
            Assert.Equal(0, UserDM.UserCardUniqueByCardId[1002].ContentFlowStage);
            this.device.Tap(PathOf(board.GetComponentInParent<Penguin.View.Common.Dialog.FullScreenDialog>().transform.Find("BackButton")));
            RunUntil(() => !Penguin.View.Common.Dialog.Base.ExistAnyDialog() && !Penguin.Loader.AssetLoader.IsLoading);
        }

        /// <summary>Logs a user holding the card 1002 (its suit not hers) and Vocal scores in and opens the card's board from the Card top.</summary>
        private ContentBoardDialogItem OpenTheBoardOfTheCard(long scores)
        {
            LogInToTheCardScene(1, new long[] { 1002 }, user => CardHandlers.GiveContentUnlockItem(user, 1, scores));
            var top = UnityEngine.Object.FindObjectOfType<CardTop>();
            this.device.Tap(PathOf(top.transform.Find("ContentBoardButton")));
            var select = RunUntilShown<ContentBoardSelect>();
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
            this.device.Tap(PathOf(select.transform.Find("LayoutGroup/1002/Button")));
            ContentBoardDialogItem board = null;
            RunUntil(() => (board = UnityEngine.Object.FindObjectOfType<ContentBoardDialogItem>()) != null && !Penguin.Loader.AssetLoader.IsLoading
                && board.transform.Find("ContentName").GetComponent<Jigbox.Components.TextView>().Text.EndsWith(": Costume"));
            return board;
        }

        /// <summary>Waits for the dialog holding the item to open fully.</summary>
        private Penguin.View.Common.Dialog.CommonDialog OpenDialogOf<T>() where T : Component
        {
            Penguin.View.Common.Dialog.CommonDialog dialog = null;
            RunUntil(() => UnityEngine.Object.FindObjectOfType<T>() != null
                && (dialog = UnityEngine.Object.FindObjectOfType<T>().GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>()).transform.localScale == Vector3.one);
            return dialog;
        }

        /// <summary>From the Card top: lesson, the first card as the base; waits for PowerupCardSelect to list the material.</summary>
        private PowerupCardSelect OpenTheLessonOfTheFirstCard(string baseLevel = "1")
        {
            var top = UnityEngine.Object.FindObjectOfType<CardTop>();
            this.device.Tap(PathOf(top.transform.Find("PowerupButton")));
            var baseSelect = RunUntilShown<PowerupBaseCardSelect>();
            Penguin.View.Common.Card.CardThumbnail[] cells = null;
            RunUntil(() => (cells = baseSelect.GetComponentsInChildren<Penguin.View.Common.Card.CardThumbnail>()).Length > 1);
            this.device.Tap(PathOf(cells[0].transform.Find("Button")));
            var powerup = RunUntilShown<PowerupCardSelect>();
            var level = powerup.transform.Find("PreviewLevelText").GetComponent<Penguin.Extends.LocalizedText>();
            RunUntil(() => powerup.GetComponentsInChildren<PowerupItemCell>().Length > 0 && level.text == baseLevel);
            return powerup;
        }

        [Fact]
        public void TheAlbumShowsTheCollectionAndAHeldCardsDetailZoomedIn()
        {
            LogInToTheCardScene(1);
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.Album);
            Penguin.View.Album.AlbumTop top = null;
            RunUntil(() => (top = UnityEngine.Object.FindObjectOfType<Penguin.View.Album.AlbumTop>()) != null && top.gameObject.activeInHierarchy
                && !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition && !Penguin.Loader.AssetLoader.IsLoading);

            // the collection: the new user's eleven cards held (one of each idol) of the master data's cards; the first opens its detail
            var total = Penguin.DM.Dbapi.CardMaster.Select(string.Empty).Count();
            Assert.Equal("11/" + total, top.transform.Find("OwnedFrame/Owned").GetComponent<Penguin.Extends.LocalizedText>().text);
            this.device.Tap(PathOf(top.transform.Find("TileView/Content")) + "/AlbumThumbnail(Clone)[1]/Button");
            Penguin.View.Album.AlbumDetailDialogItem detail = null;
            RunUntil(() => (detail = UnityEngine.Object.FindObjectOfType<Penguin.View.Album.AlbumDetailDialogItem>()) != null && !Penguin.Loader.AssetLoader.IsLoading);
            // its detail: how many the user holds
            var amount = detail.transform.Find("CardInfo/AmountLabelFrame/AmountLabel").GetComponent<Penguin.Extends.LocalizedText>();
            RunUntil(() => amount.text == "1");

            // a tap on the card zooms it in over a fade
            var zoom = detail.transform.Find("Zoom");
            var card = detail.transform.Find("CardContainer/Card(Clone)");
            this.device.Tap(PathOf(card.Find("Button")));
            RunUntil(() => zoom.Find("ZoomRect/Target") != null && zoom.Find("Fade").gameObject.activeSelf);
            this.device.Execute("frames 60");
            // another tap zooms it out
            this.device.Tap(PathOf(card.Find("Button")));
            RunUntil(() => !zoom.Find("Fade").gameObject.activeSelf && !Penguin.Loader.AssetLoader.IsLoading);
        }

        /// <summary>Boots to the title, logs a user holding the given cards beside the new user's (every shot unlocked to the step) in, and loads the Card scene.</summary>
        private void LogInToTheCardScene(long unlockedImageStep, params long[] cardMasterIds)
        {
            LogInToTheCardScene(unlockedImageStep, cardMasterIds, null);
        }

        private void LogInToTheCardScene(long unlockedImageStep, long[] cardMasterIds, Action<UserModelDiff> change)
        {
            PastTheTutorial.LogIn(this.device, this.server, RunUntil, cardMasterIds, diff =>
            {
                foreach (var held in diff.Entries(UserModelDiff.CardUniques).ToList())
                {
                    var unique = new Dictionary<string, object>(held.Value);
                    unique["unlocked_card_image_step"] = unlockedImageStep;
                    diff.Set(UserModelDiff.CardUniques, held.Key, unique);
                }
                if (change != null)
                {
                    change(diff);
                }
            });
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.Card);
            RunUntilShown<CardTop>();
        }
    }
}
