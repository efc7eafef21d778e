using System;
using System.Collections.Generic;
using Penguin.DM;
using Penguin.View.Title;
using SelmeVel;
using SelmeVel.Structure;
using Server;
using UnityEngine;
using Xunit;
using static Penguin.Tests.PastTheTutorial;

namespace Penguin.Tests
{
    /// <summary>
    /// Start and log in: the device starts at Intro against the stand-in server started in this process. A new
    /// user starts new, logs in, agrees to the terms, picks a favourite idol (not the first) and chooses the
    /// download, which starts the tutorial's prologue, read by taps on to the tutorial's live, played to its end, and
    /// the title sends them Home, where the main-play guide leads them through the main story's episodes 1 and 2 on to
    /// its live; a returning user taps the title, logs in and the TutorialChecker sends them Home.
    /// </summary>
    [Collection("Engine")]
    public class TitleTests : EngineTest
    {
        public TitleTests()
            : base("penguin-title-test")
        {
        }

        [Fact]
        public void ANewUserPicksAnIdolPlaysTheTutorialAndFollowsTheMainPlayGuide()
        {
            Assert.True(this.device.Start("Intro"));
            var select = RunUntilFound<UserDataRecoverySelectDialog>();
            Assert.Null(this.server.Api.User);

            TapWhenOpen(select.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>(), select.transform.Find("NewUserButton"));
            var terms = RunUntilFound<TermsOfUseDialogItem>().GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            Assert.NotNull(this.server.Api.User);
            Assert.Equal(1, this.server.Api.User.AuthCount);

            TapWhenOpen(terms, terms.transform.Find("YesButton"));
            var idols = RunUntilFound<FavoriteIdolSelect>();
            Assert.True(TitleDM.IsReadLatestTermsOfUse());

            this.device.Tap(PathOf(idols.transform.Find("Cells2")));
            this.device.Tap(PathOf(idols.transform.Find("Confirm/YesButton")));
            RunUntil(() => TitleDM.IsSetFavoriteIdol());
            var notify = RunUntilFound<NotifyRecommendDialogItem>().GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            Assert.Equal(3001, State.Inst.FavoriteIdolCardId);

            // the download choice (whole or normal), confirmed, starts the tutorial: the prologue's Story scene
            TapWhenOpen(notify, notify.transform.Find("YesButton"));
            var choice = RunUntilFound<Penguin.View.Common.MessageDialogItem>().GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            TapWhenOpen(choice, choice.transform.Find("NoButton"));
            var confirm = RunUntilFound<Penguin.View.Common.MessageDialogItem>().GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            TapWhenOpen(confirm, confirm.transform.Find("YesButton"));
            RunUntilFound<Penguin.View.Story.EntryPoint>();
            RunUntilIdle();
            Assert.Equal("Story", Jigbox.SceneTransition.StackableSceneManager.Instance.CurrentSceneName);
            Assert.Equal(CheckLightOrHeavyDownload.Instance.ChoiceLight, LocalStorage.GetString(CheckLightOrHeavyDownload.Instance.DownloadChoiceKey, null));
            Assert.Equal((long)Penguin.DM.Dbapi.TutorialStep.BeforeEpisode, this.server.Api.User.Status["tutorial_step"]);

            // the prologue's line, read by taps to its end, goes on to the tutorial's next step: its live
            Jigbox.NovelKit.AdvWindowTextController window = null;
            RunUntil(() => (window = UnityEngine.Object.FindObjectOfType<Jigbox.NovelKit.AdvWindowTextController>()) != null
                && window.transform.Find("MainText").GetComponent<Jigbox.Components.TextView>().Text == "Hello.");
            TapUntil("/EntryPoint/StorySubScene/AdvMainEngine/AdvUIManager", () => UnityEngine.Object.FindObjectOfType<Penguin.View.LivePerformance.TutorialPlayer>() != null);
            Assert.Equal((long)Penguin.DM.Dbapi.TutorialStep.LiveTutorial, this.server.Api.User.Status["tutorial_step"]);

            // the live plays its chart to its end untouched and the tutorial is over: the title logs in again, asks
            // once more for the notices (until Home has been seen) and goes Home, whose guide points at the story
            notify = RunUntilFound<NotifyRecommendDialogItem>().GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            Assert.Equal((long)Penguin.DM.Dbapi.TutorialStep.Finished, this.server.Api.User.Status["tutorial_step"]);
            Assert.Equal(2, this.server.Api.User.AuthCount);
            TapWhenOpen(notify, notify.transform.Find("YesButton"));
            RunUntilFound<Penguin.View.Home.EntryPoint>();
            RunUntil(() => Penguin.View.Tutorial.MainTutorialManager.Instance.IsPlaying && UnityEngine.Object.FindObjectOfType<Penguin.View.Tutorial.TutorialBarrier>() != null);
            Assert.Equal("Home", Jigbox.SceneTransition.StackableSceneManager.Instance.CurrentSceneName);

            // the main-play guide: after the login bonus, Home's page, then the barrier's focus (its cursor) on the
            // global menu's story button, which the barrier lets through to StorySelect
            var barrier = UnityEngine.Object.FindObjectOfType<Penguin.View.Tutorial.TutorialBarrier>();
            var bonus = RunUntilFound<Penguin.View.InfoTrigger.DailyLoginBonusRewardDialogItem>().GetComponentInParent<Penguin.View.Common.Dialog.InfoTriggerDialog>();
            this.device.Execute("frames 120");
            this.device.Tap(PathOf(bonus.transform.Find("TapScreenButton")));
            RunUntil(() => bonus == null);
            Assert.Equal("Your guide starts here: read the main story first. Tap Story.", CloseGuidePage());
            RunUntil(() => barrier.transform.Find("Canvas/cursorPrefab(Clone)") != null && barrier.transform.Find("Canvas/cursorPrefab(Clone)").gameObject.activeInHierarchy
                && !barrier.transform.Find("FocusBarrier").GetComponent<UnityEngine.UI.Image>().raycastTarget);
            this.device.Tap("/EntryPoint/Home/GlobalMenu/StoryButton");
            RunUntilFound<Penguin.View.StorySelect.StorySelectTop>();
            RunUntilIdle();
            this.device.Tap("/EntryPoint/StorySelectTop/MainStoryButton");
            var part = RunUntilFound<Penguin.View.StorySelect.MainStoryPartCell>();
            RunUntilIdle();
            this.device.Tap(PathOf(part.transform.Find("CellButton")));
            RunUntilFound<Penguin.View.StorySelect.MainStoryEpisode>();
            Assert.Equal("An episode opens for story keys. Open the first episode and read it.", CloseGuidePage());

            // the guide's story stages: the new user's keys open episode 1 and then 2, each read to its end
            ReadEpisode(1, "Use 1 story keys to open it? (held: 3)", "Hello.");
            Assert.Equal(Penguin.DM.Dbapi.TutorialMainPlay.MainStory2, TutorialMainPlayDM.GetCurrentGuideProgress());
            ReadEpisode(2, "Use 2 story keys to open it? (held: 2)", "See you.");
            Assert.Equal(Penguin.DM.Dbapi.TutorialMainPlay.Live, TutorialMainPlayDM.GetCurrentGuideProgress());

            // back out of StorySelect, the guide goes on to its live: the song select, with its page
            this.device.Tap("/EntryPoint/BackButton/BackButton");
            RunUntilShown<Penguin.View.StorySelect.MainStoryChapter>();
            this.device.Tap("/EntryPoint/BackButton/BackButton");
            RunUntilShown<Penguin.View.StorySelect.StorySelectTop>();
            this.device.Tap("/EntryPoint/BackButton/BackButton");
            RunUntilFound<Penguin.View.LivePrepare.LiveMusicSelect>();
            Assert.Equal("Pick the song to play.", CloseGuidePage());

            // the guide's live (1002, the first part's): its stand-in supporter and the recommended deck (the strongest of
            // the user's cards, each idol's first and the tutorial live's) play it to a clear; the result, rewards and card experience lead on to the gacha
            Assert.Equal(Penguin.DM.Dbapi.Constant.TutorialMainPlayLiveId, LiveSelectDM.LoadLiveIdentifer().Live.LiveId);
            this.device.Tap("/EntryPoint/LiveMusicSelect/ListView/Content/selectedCellPrefab(Clone)/Button");
            Assert.Equal("Pick a supporter to join your live.", CloseGuidePage());
            this.device.Tap("/EntryPoint/LiveSupporterSelect/ListView/Content/LiveSupporterSelectCell(Clone)/Button");
            Assert.Equal("Your deck plays the live with you. Start the live.", CloseGuidePage());
            this.device.Tap("/EntryPoint/LiveDeckSelect/StartButton/Button");
            RunUntilShown<Penguin.View.LiveResult.LiveResult>();
            Assert.Equal(1L, new UserModelDiff(this.server.Api.User).Get(UserModelDiff.LiveDifficultyPermanents, 10021)["clear_count"]);
            TapUntil("/EntryPoint/LiveResult/NextButton/Button", () => UnityEngine.Object.FindObjectOfType<Penguin.View.ImageDialogItem>() != null);
            Assert.Equal("A cleared live brings you rewards.", CloseGuidePage());
            TapUntil("/EntryPoint/UserReward/NextButton/Button", () => UnityEngine.Object.FindObjectOfType<Penguin.View.LiveResult.CardExperience>() != null);
            RunUntilIdle();
            this.device.Execute("frames 300");
            this.device.Tap("/EntryPoint/CardExperience/NextButton/Button");
            Assert.Equal("The cards of your deck gained experience.", CloseGuidePage());
            this.device.Execute("frames 300");
            this.device.Tap("/EntryPoint/CardExperience/NextButton/Button");
            Assert.Equal("Your idol's love level rose.", CloseGuidePage());
            var achievements = RunUntilFound<Penguin.View.LivePrepare.LiveAchievementDialogItem>();
            TapUntil(PathOf(achievements.transform.Find("TapScreenButton")), () => UnityEngine.Object.FindObjectOfType<Penguin.View.Common.MessageDialogItem>() != null);
            var rewards = RunUntilFound<Penguin.View.Common.MessageDialogItem>().GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            TapWhenOpen(rewards, rewards.transform.Find("YesButton"));
            TapUntil(PathOf(achievements.transform.Find("TapScreenButton")), () => UnityEngine.Object.FindObjectOfType<Penguin.View.Gacha.GachaTop>() != null);

            // the guide's draw: the ten draw for the new user's coins, its confirm's text, the animation skipped
            Assert.Equal("Draw new cards in the gacha.", CloseGuidePage());
            this.device.Tap("/EntryPoint/GachaTop/DrawButtons1/Button");
            var draw = RunUntilFound<Penguin.View.Gacha.GachaDrawConfirmDialogItem>();
            Assert.Equal("Draw 10 for <prism>Prism 500?", draw.transform.Find("Description").GetComponent<Jigbox.Components.TextView>().Text);
            TapWhenOpen(draw.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>(), draw.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>().transform.Find("YesButton"));
            var touch = RunUntilFound<Penguin.View.Gacha.GachaAnimationTouch>();
            TapUntil(PathOf(touch.transform) + "/TouchButton", () => touch.transform.Find("SkipButton").gameObject.activeInHierarchy);
            this.device.Tap(PathOf(touch.transform.Find("SkipButton")));
            Assert.Equal("Your new cards are in your card list. Next, level a card up.", CloseGuidePage());
            Assert.True(Penguin.DM.SelmeVelDM.UserDM.TutorialMainPlayGacha);

            // Home's barrier points at the card button; the guide's lesson levels a card up with another
            this.device.Tap("/EntryPoint/GachaResult/BackButton");
            RunUntil(() => barrier.transform.Find("Canvas/cursorPrefab(Clone)") != null && barrier.transform.Find("Canvas/cursorPrefab(Clone)").gameObject.activeInHierarchy
                && !barrier.transform.Find("FocusBarrier").GetComponent<UnityEngine.UI.Image>().raycastTarget);
            this.device.Tap("/EntryPoint/Home/GlobalMenu/CardButton");
            Assert.Equal("Level a card up with lessons.", CloseGuidePage());
            this.device.Tap("/EntryPoint/Top/PowerupButton");
            RunUntilShown<Penguin.View.Card.PowerupBaseCardSelect>();
            TapUntil("/EntryPoint/PowerupBaseCardSelect/TileList/Content/CardThumbnail(Clone)/Button", () => UnityEngine.Object.FindObjectOfType<Penguin.View.Card.PowerupCardSelect>() != null);
            var powerup = RunUntilShown<Penguin.View.Card.PowerupCardSelect>();
            RunUntil(() => powerup.GetComponentsInChildren<Penguin.View.Card.PowerupItemCell>().Length > 1);
            var selected = powerup.transform.Find("SelectedPowerupObjectText").GetComponent<Penguin.Extends.LocalizedText>();
            var materials = powerup.GetComponentsInChildren<Penguin.View.Card.PowerupItemCell>();
            for (var i = 0; i < materials.Length; i++)
            {
                // the cells share one name: the N-th of them is tapped by its index
                var material = materials[i];
                if (selected.text == " 0/10" && !material.transform.Find("ThumbnailContainer/CardThumbnail(Clone)/InDeckIcon").gameObject.activeInHierarchy)
                {
                    this.device.Tap(PathOf(material.transform) + "[" + (i + 1) + "]/Button");
                    this.device.Execute("frames 60");
                }
            }
            Assert.Equal(" 1/10", selected.text);
            this.device.Tap(PathOf(powerup.transform.Find("CardListExecuteButton/ExecuteButton")));
            var lesson = RunUntilFound<Penguin.View.Card.PowerupConfirmDialogItem>().GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            TapWhenOpen(lesson, lesson.transform.Find("YesButton"));
            Assert.Equal("The card's level rose.", CloseGuidePage());
            Assert.True(Penguin.DM.SelmeVelDM.UserDM.TutorialMainPlayCardLevelUp);

            // back Home: no barrier, the guide's summary; a trip to another scene and back, and the guide is over
            TapUntil("/EntryPoint/BackButton/BackButton", () => UnityEngine.Object.FindObjectOfType<Penguin.View.Home.EntryPoint>() != null);
            Assert.Equal("You have learnt the basics. Enjoy the game!", CloseGuidePage());
            Assert.False(Penguin.View.Tutorial.MainTutorialManager.Instance.IsPlaying);
            this.device.Tap("/EntryPoint/Home/GlobalMenu/LiveButton");
            RunUntilShown<Penguin.View.LivePrepare.LiveMusicSelect>();
            RunUntilIdle();
            this.device.Execute("back");
            RunUntilFound<Penguin.View.Home.EntryPoint>();
            RunUntil(() => Penguin.DM.SelmeVelDM.UserDM.IsTutorialMainPlayClear);
            Assert.NotEqual(0L, this.server.Api.User.Status["tutorial_end_at"]);
            Assert.DoesNotContain(this.lines, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void AReturningUserTapsTheTitleLogsInAndReachesHome()
        {
            // the device made its user and passed the tutorial checker before; the server holds the user past the tutorial
            LoginResponse made = null;
            DMHttpApi.Login(res => made = res);
            RunUntil(() => made != null);
            DMHttpApi.Logout();
            var user = this.server.Api.User;
            this.server.Api.Handle("/tutorial/setInitialFavoriteIdol", new Dictionary<string, object> { { "idol_id", 1L } });
            user.Status["terms_of_use_version"] = ApiHandlers.TermsOfUseVersion;
            user.Status["tutorial_step"] = (long)Penguin.DM.Dbapi.TutorialStep.Finished;
            user.Status["tutorial_end_at"] = 1L;
            TitleDM.SaveTutorialFlag();
            PeLocalStorage.FirstHomeViewed = 1;

            Assert.True(this.device.Start("Intro"));
            var title = RunUntilFound<Title>();
            RunUntil(() => title.isActiveAndEnabled && !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition);
            this.device.Tap(PathOf(title.transform.Find("TapToStartButton")));
            RunUntilFound<Penguin.View.Home.EntryPoint>();
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);

            Assert.Equal(2, user.AuthCount);
            Assert.Equal(new[] { "Home" }, Jigbox.SceneTransition.StackableSceneManager.Instance.GetStackList().ConvertAll(s => s.SceneName));
            Assert.Null(UnityEngine.Object.FindObjectOfType<Title>());
        }

        // Waits for the dialog to open fully, taps its button and waits for the dialog to close.
        private void TapWhenOpen(Penguin.View.Common.Dialog.CommonDialog dialog, Transform button)
        {
            RunUntil(() => dialog.transform.localScale == Vector3.one);
            this.device.Tap(PathOf(button));
            RunUntil(() => dialog == null);
        }

        // The guide's page (an image dialog of m_guide_scene) opens; its OK closes it. Returns its caption.
        private string CloseGuidePage()
        {
            var page = RunUntilFound<Penguin.View.ImageDialogItem>();
            var dialog = page.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            RunUntil(() => dialog.transform.localScale == Vector3.one);
            var caption = page.transform.Find("Caption").GetComponent<Jigbox.Components.TextView>().Text;
            TapWhenOpen(dialog, dialog.transform.Find("YesButton"));
            return caption;
        }

        // From the episode list, opens the main story's episode (chapter 1, part 1) for its keys and reads its one
        // line by taps to its end, back on the episode list.
        private void ReadEpisode(int episode, string confirmText, string line)
        {
            this.device.Tap("/EntryPoint/MainStoryEpisode/ListView/Content/1_1_" + episode + "/CellButton");
            var confirm = RunUntilFound<Penguin.View.Common.MessageDialogItem>();
            var dialog = confirm.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            RunUntil(() => dialog.transform.localScale == Vector3.one);
            Assert.Equal(confirmText, confirm.transform.Find("PlaneNode/Message").GetComponent<Jigbox.Components.TextView>().Text);
            TapWhenOpen(dialog, dialog.transform.Find("YesButton"));
            Jigbox.NovelKit.AdvWindowTextController window = null;
            RunUntil(() => (window = UnityEngine.Object.FindObjectOfType<Jigbox.NovelKit.AdvWindowTextController>()) != null
                && window.transform.Find("MainText").GetComponent<Jigbox.Components.TextView>().Text == line);
            TapUntil("/EntryPoint/StorySubScene/AdvMainEngine/AdvUIManager", () => Jigbox.SceneTransition.StackableSceneManager.Instance.CurrentSceneName == "StorySelect");
            RunUntilShown<Penguin.View.StorySelect.MainStoryEpisode>();
            RunUntilIdle();
        }

        // Taps the object at the path (while it is there) once a second until done.
        private void TapUntil(string path, Func<bool> done)
        {
            var frame = 0;
            RunUntil(() =>
            {
                if (frame++ % 60 == 0 && GameObject.Find(path) != null)
                {
                    this.device.Tap(path);
                }
                return done();
            });
        }
    }
}
