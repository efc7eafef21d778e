using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Penguin.DM;
using Penguin.DM.SelmeVelDM;
using Player;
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
            var home = BootToHome();
            // the blank model has no drawable to hit, so the touch is given as the Live2D view gives it
            home.OnIdolTouch("Live2DView", play => { });
            RunUntil(() => UserDM.UserIdolByIdolId[1].Love > 0);
            Assert.Equal(HomeHandlers.LovePerTap, UserDM.UserIdolByIdolId[1].Love);
            this.device.Execute("frames 60");
            Assert.Equal("+" + HomeHandlers.LovePerTap, UnityEngine.Object.FindObjectOfType<Penguin.View.Common.LoveGauge>().transform.Find("ValueFrame/Value").GetComponent<UnityEngine.UI.Text>().text);
            Assert.True(GameObject.Find("/EntryPoint/Live2DView/Live2DTouchEffect/04210100(Clone)").activeSelf);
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

        // A returning user past the tutorial (favourite idol 1, Home seen before on this device) boots Intro -> Title,
        // logs in there and is sent Home.
        private Penguin.View.Home.EntryPoint BootToHome()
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
