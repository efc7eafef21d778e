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
    /// Home: the device boots Intro -> Title, a user past the tutorial logs in and is sent Home, which shows its
    /// default sub-scene; the Mission sub-scene opens from the sub-menu and the back key returns to Home through
    /// Transition's sub-scene stack.
    /// </summary>
    [Collection("Engine")]
    public class HomeTests : EngineTest
    {
        public HomeTests()
            : base("penguin-home-test")
        {
        }

        [Fact]
        public void TheMissionOpensFromTheSubMenuAndTheBackKeyReturnsHome()
        {
            var home = BootToHome();
            Assert.Equal(SubSceneInfo.Home.SubSceneName, home.SubSceneController.GetActiveSubScene().name);

            var homeView = home.SubSceneController.GetActiveSubScene();
            var mission = home.SubSceneController.GetSubSceneBaseByName(SubSceneInfo.Mission.SubSceneName);
            this.device.Tap(PathOf(UnityEngine.Object.FindObjectOfType<Penguin.View.Home.SubMenu>().transform.Find("MissionButton")));
            RunUntil(() => home.SubSceneController.GetActiveSubScene() == mission && !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition);
            Assert.Equal(new[] { "Mission", "Home" }, Penguin.View.Transition.GetSubSceneStack(SceneInfo.Home).Select(s => s.Info.SubSceneName).ToArray());

            this.device.Execute("back");
            RunUntil(() => home.SubSceneController.GetActiveSubScene() == homeView && !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition);
            Assert.Equal(new[] { "Home" }, Penguin.View.Transition.GetSubSceneStack(SceneInfo.Home).Select(s => s.Info.SubSceneName).ToArray());
        }

        [Fact]
        public void TouchingTheIdolSendsLoveAndPlaysTheTouchEffect()
        {
            // a user who picked the idol 3 in the tutorial: she greets the user as the login bonus closes, and a touch
            // while she does (half a second on) and another while she answers it each send love
            BootToHome(diff => this.server.Api.Handle("/tutorial/setInitialFavoriteIdol", new Dictionary<string, object> { { "idol_id", 3L } }));
            TouchTheIdol(3);
            Assert.Equal(HomeHandlers.LovePerTap, UserDM.UserIdolByIdolId[3].Love);
            this.device.Execute("frames 60");
            Assert.Equal("+" + HomeHandlers.LovePerTap, UnityEngine.Object.FindObjectOfType<Penguin.View.Common.LoveGauge>().transform.Find("ValueFrame/Value").GetComponent<UnityEngine.UI.Text>().text);
            Assert.True(GameObject.Find("/EntryPoint/Live2DView/Live2DTouchEffect/04210100(Clone)").activeSelf);
            this.device.Execute("touch 640 479");
            RunUntil(() => UserDM.UserIdolByIdolId[3].Love == 2 * HomeHandlers.LovePerTap);
            Assert.DoesNotContain(this.lines, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void TouchingAFavouriteIdolOfNoCardGivenSendsLoveAndPlaysHerVoice()
        {
            // the idol 10 made the favourite, of whose cards no draw or tutorial gave the user one: she wears the first,
            // which a new user holds, and a touch plays its voices
            BootToHome(diff => this.server.Api.Handle("/idol/changeFavoriteIdol", new Dictionary<string, object> { { "idol_id", 10L } }));
            TouchTheIdol(10);
            this.device.Execute("frames 60");
            Assert.DoesNotContain(this.lines, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void TheDaysLoginBonusIsReceivedFromThePresentBox()
        {
            BootToHome();
            Assert.Single(this.server.Api.User.Presents);
            this.device.Tap(PathOf(UnityEngine.Object.FindObjectOfType<Penguin.View.Home.SubMenu>().transform.Find("PresentButton")));
            Penguin.View.Common.Dialog.PresentItem cell = null;
            RunUntil(() => (cell = UnityEngine.Object.FindObjectOfType<Penguin.View.Common.Dialog.PresentItem>()) != null);
            var dialog = cell.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            RunUntil(() => dialog.transform.localScale == Vector3.one);
            this.device.Tap(PathOf(cell.transform.Find("ReceiveButton")));
            RunUntil(() => this.server.Api.User.Presents.Count == 0);
            Assert.Equal(HomeHandlers.LoginBonusCoins, this.server.Api.User.Status["free_sns_coin"]);
            Assert.DoesNotContain(this.lines, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void EachGlobalMenuButtonMovesToItsSceneAndTheBackKeyReturnsHome()
        {
            BootToHome();
            foreach (var button in new[] { "StoryButton:StorySelect", "LiveButton:LivePrepare", "GachaButton:GachaTicket", "CardButton:Card", "IdolButton:Idol", "SettingsButton:Settings" })
            {
                this.device.Tap(PathOf(UnityEngine.Object.FindObjectOfType<Penguin.View.Common.Menu.GlobalMenu>().transform.Find(button.Split(':')[0])));
                RunUntil(() => !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition
                    && Jigbox.SceneTransition.StackableSceneManager.Instance.GetStackList().ConvertAll(x => x.SceneName).SequenceEqual(new[] { "Home", button.Split(':')[1] }));
                this.device.Execute("back");
                RunUntil(() => !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition
                    && Jigbox.SceneTransition.StackableSceneManager.Instance.GetStackList().ConvertAll(x => x.SceneName).SequenceEqual(new[] { "Home" }));
            }
            Assert.DoesNotContain(this.lines, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void TheNoticesListShowsTheUnreadNoticeAndOpensItsDetail()
        {
            BootToHome();
            var subMenu = UnityEngine.Object.FindObjectOfType<Penguin.View.Home.SubMenu>();
            Assert.Equal("1", subMenu.GetComponentsInChildren<Penguin.Extends.LocalizedText>(true).First(t => t.name == "UnreadCount").text);
            this.device.Tap(PathOf(subMenu.transform.Find("NoticeButton")));
            Penguin.View.Notice.NoticeDialogItemContent cell = null;
            RunUntil(() => (cell = UnityEngine.Object.FindObjectOfType<Penguin.View.Notice.NoticeDialogItemContent>()) != null);
            Assert.Equal("Welcome", cell.transform.Find("TitleText").GetComponent<Penguin.Extends.LocalizedText>().text);
            Assert.Matches(@"^\d{4}/\d\d/\d\d \d\d:\d\d$", cell.transform.Find("DateText").GetComponent<Penguin.Extends.LocalizedText>().text);
            Assert.Equal(0, NoticeHandlers.Unread(this.server.Api.User, 1));
            RunUntil(() => cell.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>().transform.localScale == Vector3.one);
            this.device.Tap(PathOf(cell.transform.Find("ContentButton")));
            Penguin.View.Notice.NoticeDetailDialogItem detail = null;
            RunUntil(() => (detail = UnityEngine.Object.FindObjectOfType<Penguin.View.Notice.NoticeDetailDialogItem>()) != null);
            this.device.Execute("frames 30");
            Assert.Equal("Welcome", detail.transform.Find("TitleText").GetComponent<Penguin.Extends.LocalizedText>().text);
            Assert.DoesNotContain(this.lines, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void EnteringFromTheTitleShowsTheAppealNoticeThenTheLoginBonus()
        {
            this.server.Api.AppealNotices.Add(new Dictionary<string, object> { { "appeal_notice_id", 1L }, { "title", "Spring" }, { "content", "Spring campaign" } });
            EnterHome();
            var appeal = RunUntilFound<Penguin.View.Notice.NoticeAppealDialogItem>();
            this.device.Execute("frames 60");
            Assert.Equal("Spring", appeal.transform.Find("TitleText").GetComponent<Jigbox.Components.TextView>().Text);
            Assert.Null(UnityEngine.Object.FindObjectOfType<Penguin.View.InfoTrigger.DailyLoginBonusRewardDialogItem>());
            this.device.Tap(PathOf(appeal.transform.Find("CloseButton")));
            Assert.Equal("ログインボーナス x" + HomeHandlers.LoginBonusCoins, CloseInfoTrigger<Penguin.View.InfoTrigger.DailyLoginBonusRewardDialogItem>());
            Assert.DoesNotContain(this.lines, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void TheMissionListShowsTheMissionAndItsClearPutsTheRewardInThePresentBox()
        {
            var home = BootToHome();
            // a touch that brings the idol's love to the next level clears the love level mission
            new UserModelDiff(this.server.Api.User).Get(UserModelDiff.Idols, 1)["love"] = 90L;
            this.device.Execute("touch 640 479");
            Assert.Equal("ミッション「アイドルの親愛度をLv2にする」達成！ 報酬 <prism>x20 をプレゼントボックスに送りました", CloseInfoTrigger<Penguin.View.InfoTrigger.OptionalTutorialClearDialogItem>());
            Assert.Equal(20L, ((Dictionary<string, object>)this.server.Api.User.Presents.Last()["item"])["amount"]);
            Assert.True(MissionDM.IsClearMission(Penguin.DM.Dbapi.MissionMaster.Select("WHERE id = 1").Single()));

            this.device.Tap(PathOf(UnityEngine.Object.FindObjectOfType<Penguin.View.Home.SubMenu>().transform.Find("MissionButton")));
            var cell = RunUntilFound<Penguin.View.Home.MissionListCell>();
            RunUntilIdle();
            Assert.Equal("アイドルの親愛度をLv2にする", cell.transform.Find("DetailText").GetComponent<Jigbox.Components.TextView>().Text);
            Assert.DoesNotContain(this.lines, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void TheProfileShowsTheUserAndKeepsANewBirthdayNameAndComment()
        {
            BootToHome();
            this.device.Tap(PathOf(UnityEngine.Object.FindObjectOfType<Penguin.View.Common.Menu.GlobalMenu>().transform.Find("SettingsButton")));
            RunUntil(() => GameObject.Find("/EntryPoint/Settings/ProfileButton") != null && !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition);
            this.device.Tap("/EntryPoint/Settings/ProfileButton");
            var detail = RunUntilFound<Penguin.View.Common.Dialog.UserDetailDialogItem>();
            var profile = detail.transform.Find("Profile");
            RunUntil(() => profile.Find("UserIdFrame/UserId").GetComponent<Penguin.Extends.LocalizedText>().text == this.server.Api.User.UserId.ToString());
            Assert.Equal("未設定", profile.Find("BirthDayFrame/BirthDay").GetComponent<Penguin.Extends.LocalizedText>().text);

            this.device.Tap(PathOf(profile.Find("BirthDaySettingButton")));
            var birthday = RunUntilFound<Penguin.View.BirthDayInputDialogItem>();
            this.device.Execute("frames 60");
            this.device.Execute("type " + PathOf(birthday.transform.Find("MonthField")) + " 4");
            this.device.Execute("type " + PathOf(birthday.transform.Find("DayField")) + " 15");
            this.device.Tap(PathOf(birthday.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>().transform.Find("YesButton")));
            RunUntil(() => profile.Find("BirthDayFrame/BirthDay").GetComponent<Penguin.Extends.LocalizedText>().text == "4月15日");
            Assert.Equal(15L, this.server.Api.User.Status["birth_day"]);
            CloseMessage();

            this.device.Execute("type " + PathOf(detail.transform.Find("PlayerNameField")) + " Mika");
            this.device.Execute("type " + PathOf(profile.Find("MessageInputField")) + " Hello");
            this.device.Execute("back");
            RunUntil(() => this.server.Api.User.Status.ContainsKey("name"));
            Assert.Equal("Mika", this.server.Api.User.Status["name"]);
            Assert.Equal("Hello", this.server.Api.User.Status["message"]);
            CloseMessage();
            RunUntil(() => detail == null);
            Assert.DoesNotContain(this.lines, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void AUserWhoReadASideStoryIsAskedForAReviewAndTheAnswerReachesTheServer()
        {
            var home = BootToHome(diff => diff.Set(UserModelDiff.StorySides, 1, new Dictionary<string, object> { { "read_at", 1L } }));
            // the touch's answer is the first that asks for the pop-ups since the side story was read
            this.device.Execute("touch 640 479");
            var review = RunUntilFound<Penguin.View.InfoTrigger.ReviewInductionDialogItem>();
            var dialog = review.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            RunUntil(() => dialog.transform.localScale == Vector3.one);
            this.device.Tap(PathOf(dialog.transform.Find("NoButton")));
            RunUntil(() => dialog == null);
            Assert.Equal(false, this.server.Api.User.Status["is_reviewed"]);
            Assert.DoesNotContain(this.lines, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void RefreshingTheSnsCoinsBringsTheServersCoins()
        {
            BootToHome();
            // as a channel's payment adds coins on the server
            this.server.Api.User.Status["free_sns_coin"] = 300L;
            HomeDM.RefreshGold();
            RunUntil(() => UserDM.FreeSnsCoin == 300);
        }

        [Fact]
        public void AUserInTheMainPlayGuidePressesLiveAndIsGivenTheGuidedSong()
        {
            BootToHome(diff => this.server.Api.User.Status["tutorial_end_at"] = 0L);
            this.device.Tap(PathOf(UnityEngine.Object.FindObjectOfType<Penguin.View.Common.Menu.GlobalMenu>().transform.Find("LiveButton")));
            var cell = RunUntilFound<Penguin.View.LivePrepare.LiveMusicSelectedCell>();
            this.device.Execute("frames 60");
            Assert.Equal(new[] { "Home", "LivePrepare" }, Jigbox.SceneTransition.StackableSceneManager.Instance.GetStackList().ConvertAll(x => x.SceneName));
            Assert.Equal(Penguin.DM.Dbapi.Constant.TutorialMainPlayLiveId, LiveSelectDM.LoadLiveIdentifer().Live.LiveId);
            Assert.DoesNotContain(this.lines, l => l.StartsWith("Exception"));
        }

        // Half a second into her greeting, touches the favourite idol's face, on the screen's middle line (the Player's
        // model: a figure two units tall on the origin), and waits for the love it sends.
        private void TouchTheIdol(int idolId)
        {
            this.device.Execute("frames 30");
            this.device.Execute("touch 640 479");
            RunUntil(() => UserDM.UserIdolByIdolId[idolId].Love > 0);
        }

        // Closes the message dialog that is open.
        private void CloseMessage()
        {
            var message = RunUntilFound<Penguin.View.Common.MessageDialogItem>().GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            RunUntil(() => message.transform.localScale == Vector3.one);
            this.device.Tap(PathOf(message.transform.Find("YesButton")));
            RunUntil(() => message == null);
        }

        // A returning user past the tutorial, entered Home from the title, closes the day's login bonus pop-up.
        private Penguin.View.Home.EntryPoint BootToHome(Action<UserModelDiff> change = null)
        {
            var home = EnterHome(change);
            CloseInfoTrigger<Penguin.View.InfoTrigger.DailyLoginBonusRewardDialogItem>();
            return home;
        }

        // Waits for the info pop-up of the given item, taps it away and answers its message.
        private string CloseInfoTrigger<T>() where T : Component
        {
            var item = RunUntilFound<T>();
            var dialog = item.GetComponentInParent<Penguin.View.Common.Dialog.InfoTriggerDialog>();
            this.device.Execute("frames 120");
            var message = item.transform.Find("MessageFrame/Message").GetComponent<Jigbox.Components.TextView>().Text;
            this.device.Tap(PathOf(dialog.transform.Find("TapScreenButton")));
            RunUntil(() => dialog == null);
            return message;
        }

        // A returning user past the tutorial (favourite idol 1, Home seen before on this device) boots Intro -> Title,
        // logs in there and is sent Home; the server's user is changed as asked first.
        private Penguin.View.Home.EntryPoint EnterHome(Action<UserModelDiff> change = null)
        {
            Jackpot.MainThreadDispatcher.Initialize();
            ServerConfig.ServerMasterDataEndpoint = this.server.Url;
            var updated = false;
            MasterData.Update(GameServer.MasterVersion, () => updated = true);
            RunUntil(() => updated);
            // the asset database of a title download done before
            var commit = MasterData.UpdateAssetDb(true);
            if (commit != null)
            {
                commit();
            }
            LoginResponse login = null;
            DMHttpApi.Login(res => login = res);
            RunUntil(() => login != null);
            var user = this.server.Api.User;
            user.Status["terms_of_use_version"] = ApiHandlers.TermsOfUseVersion;
            user.Status["tutorial_step"] = 4L;
            user.Status["tutorial_end_at"] = JobHandlers.Now();
            this.server.Api.Handle("/tutorial/setInitialFavoriteIdol", new Dictionary<string, object> { { "idol_id", 1L } });
            PeLocalStorage.FirstHomeViewed = 1;
            if (change != null)
            {
                change(new UserModelDiff(user));
            }

            Assert.True(this.device.Start("Intro"));
            Penguin.View.Home.EntryPoint home = null;
            RunUntil(() => (home = UnityEngine.Object.FindObjectOfType<Penguin.View.Home.EntryPoint>()) != null
                && home.SubSceneController != null && home.SubSceneController.GetActiveSubScene() != null
                && !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition);
            Assert.Equal(new[] { "Home" }, Jigbox.SceneTransition.StackableSceneManager.Instance.GetStackList().ConvertAll(x => x.SceneName));
            return home;
        }
    }
}
