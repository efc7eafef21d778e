using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Penguin.DM;
using Penguin.View.Title;
using Player;
using SelmeVel;
using SelmeVel.Structure;
using Server;
using UnityEngine;
using Xunit;

namespace Penguin.Tests
{
    /// <summary>
    /// The title's account panels: a returning device opens the title's data recovery (LoginPanel), registers a KC
    /// account by mobile with the SMS code the server sends and is logged in with it; a password is reset by SMS, the
    /// old one refused and the new one logging in.
    /// </summary>
    [Collection("Engine")]
    public class AccountTests : IDisposable
    {
        private const string Mobile = "13800138000";

        private readonly GameServer server;
        private readonly List<string> lines = new List<string>();
        private readonly Device device;

        public AccountTests()
        {
            Environment.SetEnvironmentVariable("PENGUIN_DATA", Path.Combine(Path.GetTempPath(), "penguin-account-test"));
            EngineHost.Reset();
            Penguin.View.Common.Dialog.Base.CloseAll();
            State.Set((StateObject)null);
            this.server = new GameServer(GameServer.FreePort(), ServerKeys.DefaultStartupKey);
            this.server.Start();
            PlayerPrefs.DeleteAll();
            this.device = new Device(this.lines.Add) { RealTime = false };
            this.device.Configure(this.server.Url);
            SelmeVel.Config.Initialize();
        }

        public void Dispose()
        {
            Penguin.View.Common.Dialog.Base.CloseAll();
            DMHttpApi.Logout();
            Sqlite.CloseAll();
            this.server.Stop();
        }

        [Fact]
        public void AnAccountRegisteredByMobileFromTheTitleLogsIn()
        {
            var login = OpenTheLogin();
            this.device.Tap(PathOf(login.transform.Find("RegisterBtn")));
            var register = OpenItem<Penguin.View.Title.Login.RegisterPanel>().transform;
            this.device.Tap(PathOf(register.Find("SelMobile")));
            var mobile = register.Find("MobileReg1");
            this.device.Type(PathOf(mobile.Find("TelInputField")), Mobile);
            this.device.Tap(PathOf(mobile.Find("NextBtn")));
            var set = register.Find("MobileReg2");
            RunUntil(() => set.gameObject.activeInHierarchy);
            this.device.Type(PathOf(set.Find("VerifyCodeText")), this.server.Api.VerifyCodes[Mobile]);
            this.device.Type(PathOf(set.Find("PasswordText")), "secret-1");
            this.device.Tap(PathOf(set.Find("RegisterBtn")));

            // registered, the panel logs in with the account (a third-platform login) and the title goes on Home
            RunUntilFound<Penguin.View.Home.EntryPoint>();
            Assert.Equal(Mobile, this.server.Api.User.KcUserName);
            Assert.Equal("secret-1", this.server.Api.User.KcPassword);
            Assert.Equal(Penguin.DM.Dbapi.ThirdPlatformType.Ralnenex, (Penguin.DM.Dbapi.ThirdPlatformType)UserKey.GetUserPlatForm());
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
        }

        [Fact]
        public void APasswordResetBySmsRefusesTheOldPasswordAndLogsInWithTheNew()
        {
            var login = OpenTheLogin(Mobile, "old-pass-1");
            this.device.Tap(PathOf(login.transform.Find("FindPassBtn")));
            var find = OpenItem<Penguin.View.Title.Login.FindPassPanel>().transform;
            this.device.Type(PathOf(find.Find("MobileInputField")), Mobile);
            this.device.Tap(PathOf(find.Find("NextButton")));
            RunUntil(() => !find.Find("InputMobile").gameObject.activeSelf);
            this.device.Type(PathOf(find.Find("VerifyCodeField")), this.server.Api.VerifyCodes[Mobile]);
            this.device.Tap(PathOf(find.Find("SureVerCode")));
            RunUntil(() => !find.Find("SendVerifyCode").gameObject.activeSelf);
            this.device.Type(PathOf(find.Find("PasswordField")), "new-pass-2");
            this.device.Type(PathOf(find.Find("PasswordFieldSure")), "new-pass-2");
            this.device.Tap(PathOf(find.Find("SureButton")));
            var done = OpenMessage("密码设置成功");
            Assert.Equal("new-pass-2", this.server.Api.User.KcPassword);
            this.device.Tap(PathOf(done.Find("YesButton")));

            // the old password is refused with the server's error, shown by its name's text
            this.device.Type(PathOf(login.transform.Find("UserNameInputField")), Mobile);
            this.device.Type(PathOf(login.transform.Find("PasswordInputField")), "old-pass-1");
            this.device.Tap(PathOf(login.transform.Find("LoginBtn")));
            var refused = OpenMessage(LocaleDM.GetText("lt", "ErrorLoginUserOrPassIncorrect"));
            this.device.Tap(PathOf(refused.Find("YesButton")));
            this.device.Type(PathOf(login.transform.Find("PasswordInputField")), "new-pass-2");
            this.device.Tap(PathOf(login.transform.Find("LoginBtn")));
            RunUntilFound<Penguin.View.Home.EntryPoint>();
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
        }

        /// <summary>
        /// A device that made its user and passed the tutorial before (the user holding the KC account given, if any)
        /// starts at the title and opens its data recovery: the KC account login.
        /// </summary>
        private Penguin.View.Title.Login.LoginPanel OpenTheLogin(string account = null, string password = null)
        {
            LoginResponse made = null;
            DMHttpApi.Login(res => made = res);
            RunUntil(() => made != null);
            DMHttpApi.Logout();
            var user = this.server.Api.User;
            user.KcUserName = account;
            user.KcPassword = password;
            this.server.Api.Handle("/tutorial/setInitialFavoriteIdol", new Dictionary<string, object> { { "idol_id", 1L } });
            user.Status["terms_of_use_version"] = ApiHandlers.TermsOfUseVersion;
            user.Status["tutorial_step"] = (long)Penguin.DM.Dbapi.TutorialStep.Finished;
            user.Status["tutorial_end_at"] = 1L;
            TitleDM.SaveTutorialFlag();
            PeLocalStorage.FirstHomeViewed = 1;

            Assert.True(this.device.Start("Intro"));
            var title = RunUntilFound<Title>();
            RunUntil(() => title.isActiveAndEnabled && !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition);
            this.device.Tap(PathOf(title.transform.Find("DataRecoveryButton")));
            return OpenItem<Penguin.View.Title.Login.LoginPanel>();
        }

        // The dialog item, once its dialog is fully open.
        private T OpenItem<T>() where T : Component
        {
            T item = null;
            RunUntil(() => (item = UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(i => i.gameObject.activeInHierarchy)) != null);
            var dialog = item.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            RunUntil(() => dialog.transform.localScale == Vector3.one);
            return item;
        }

        // The message dialog showing the text, once fully open.
        private Transform OpenMessage(string text)
        {
            Penguin.View.Common.MessageDialogItem message = null;
            RunUntil(() => (message = UnityEngine.Object.FindObjectsOfType<Penguin.View.Common.MessageDialogItem>()
                .FirstOrDefault(m => m.GetComponentInChildren<Jigbox.Components.TextView>().Text == text)) != null);
            var dialog = message.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            RunUntil(() => dialog.transform.localScale == Vector3.one);
            return dialog.transform;
        }

        private T RunUntilFound<T>() where T : UnityEngine.Object
        {
            T found = null;
            RunUntil(() => (found = UnityEngine.Object.FindObjectOfType<T>()) != null);
            return found;
        }

        private void RunUntil(Func<bool> done)
        {
            for (var i = 0; i < 3000 && !done(); i++)
            {
                this.device.Execute("frames 1");
                System.Threading.Thread.Sleep(2);
            }
            Assert.True(done(), "not within 3000 frames: " + string.Join(" | ", this.lines));
        }

        private static string PathOf(Transform t)
        {
            return PastTheTutorial.PathOf(t);
        }
    }
}
