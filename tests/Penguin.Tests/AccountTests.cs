using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
    /// The title's account panels: a returning device opens the title's data recovery (LoginPanel), registers a KC
    /// account by mobile with the SMS code the server sends and is logged in with it, as the account's new user (not the
    /// user of another device that called last); a password is reset by SMS, the
    /// old one refused and the new one logging in; where the server asks, an activation code and the identity check. A
    /// new user's data recovery through Twitter, Rennoto ID or the game service ends in the service's refused sign-in;
    /// an account bound from the Settings gets no channel token and the bind fails. The title's contact and cache clear (a
    /// device with asset bundles chooses its download again);
    /// on a device with asset bundles, the download choice fetches the asset packs from the addresses the server gives.
    /// </summary>
    [Collection("Engine")]
    public class AccountTests : EngineTest
    {
        private const string Mobile = "13800138000";

        public AccountTests()
            : base("penguin-account-test")
        {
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

            // registered, the panel logs in with the account (a third-platform login): its new user starts at the terms
            OpenItem<TermsOfUseDialogItem>();
            Assert.Equal(Mobile, this.server.Api.User.KcUserName);
            Assert.Equal("secret-1", this.server.Api.User.KcPassword);
            Assert.Equal(Penguin.DM.Dbapi.ThirdPlatformType.Ralnenex, (Penguin.DM.Dbapi.ThirdPlatformType)UserKey.GetUserPlatForm());
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
        }

        [Fact]
        public void ANameOfTheWrongFormatIsRefusedWithTheFormatsText()
        {
            // a name that begins with a digit: the panel refuses it itself and says the name's format
            var login = OpenTheLogin();
            this.device.Tap(PathOf(login.transform.Find("RegisterBtn")));
            var register = OpenItem<Penguin.View.Title.Login.RegisterPanel>().transform;
            this.device.Tap(PathOf(register.Find("SelNormal")));
            var normal = register.Find("AccountReg");
            this.device.Type(PathOf(normal.Find("UserNameInputField")), "7miku");
            this.device.Type(PathOf(normal.Find("PasswordInputField")), "secret-1");
            this.device.Tap(PathOf(normal.Find("RegisterBtn")));
            Assert.Equal("※账号格式为6~16位字母、数字，不可纯数字", normal.Find("ErrorTipsFrame/ErrorTips").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Null(this.server.Api.User.KcUserName);
        }

        [Fact]
        public void AnAccountRegisteredFromTheTitleRightAfterAnotherDevicesCallIsANewUsersNotTheCallers()
        {
            var login = OpenTheLogin();
            var own = UserKey.GetID();
            var other = this.server.Api.NewUser();
            this.server.Api.User = other;
            RegisterByName(login.transform.Find("RegisterBtn"));

            // the title's registration names no user: the account's third-platform login makes its user
            OpenItem<TermsOfUseDialogItem>();
            Assert.NotEqual(other.UserId, UserKey.GetID());
            Assert.NotEqual(own, UserKey.GetID());
            Assert.Null(other.KcUserName);
            Assert.Equal("penguin_fan", this.server.Api.Users[UserKey.GetID().Value].KcUserName);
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

        [Fact]
        public void TheTitlesRecoveryLogsInToTheUserOfAnotherDeviceThroughItsAccount()
        {
            // another device's user holds the KC account; this device has a user of its own
            var other = this.server.Api.NewUser();
            PastTheTutorialHolding(other, "penguin_fan", "secret-1");
            var login = OpenTheLogin();
            Assert.NotEqual(other.UserId, UserKey.GetID());

            this.device.Type(PathOf(login.transform.Find("UserNameInputField")), "penguin_fan");
            this.device.Type(PathOf(login.transform.Find("PasswordInputField")), "secret-1");
            this.device.Tap(PathOf(login.transform.Find("LoginBtn")));
            RunUntilFound<Penguin.View.Home.EntryPoint>();
            Assert.Equal(other.UserId, UserKey.GetID());
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
        }

        [Fact]
        public void AnInactiveUserEntersTheActivationCodeAndThenPassesTheIdentityCheck()
        {
            // the server asks new users for an activation code and KC account users for their identity
            var login = OpenTheLogin();
            this.server.Api.ActivationRequired = true;
            this.server.Api.IdentityCheckOpen = true;
            RegisterByName(login.transform.Find("RegisterBtn"));

            // logged in, the title asks for an activation code: one the server did not give out is refused
            var active = OpenItem<Penguin.View.Title.Login.ActivePanel>().transform;
            this.device.Type(PathOf(active.Find("ActiveInputField")), "00000000x");
            this.device.Tap(PathOf(active.Find("SureBtn")));
            var refused = OpenMessage(LocaleDM.GetText("lt", "ErrorActiveCodeCodeNotExist"));
            this.device.Tap(PathOf(refused.Find("YesButton")));
            this.device.Type(PathOf(active.Find("ActiveInputField")), this.server.Api.ActiveCodes.Single());
            this.device.Tap(PathOf(active.Find("SureBtn")));

            // then, the KC account's identity not yet checked, for the real name and identity card
            var identity = OpenItem<Penguin.View.Title.Login.UserValidationPanel>().transform;
            Assert.True(this.server.Api.User.IsActive);
            this.device.Type(PathOf(identity.Find("UserNameInputField")), "张三");
            this.device.Type(PathOf(identity.Find("IdCardInputField")), "11010519491231002X");
            this.device.Tap(PathOf(identity.Find("SureBtn")));
            OpenItem<TermsOfUseDialogItem>();
            Assert.True(this.server.Api.User.IdentityChecked);
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
        }

        [Fact]
        public void RecoveryFromTheNewUserChoiceThroughEachServiceEndsInItsRefusedSignIn()
        {
            Assert.True(this.device.Start("Intro"));
            var choice = OpenItem<UserDataRecoverySelectDialog>();
            this.device.Tap(PathOf(choice.transform.Find("DataRecoveryButton")));
            var recovery = OpenItem<SupportDataLinkRecoveryDialogItem>().transform;

            // Twitter Kit, the Rennoto ID SDK and the game service never sign in: each says its sign-in failed
            foreach (var service in new[] {
                new KeyValuePair<string, string>("Twitter", TitleDM.GetTwitterLoginFailedMessage(TitleDM.GetTwitterString())),
                new KeyValuePair<string, string>("RennotoIdButton", TitleDM.GetKlabidLoginFailedMessage(TitleDM.GetRennoToIdString())),
                new KeyValuePair<string, string>("PlatfromButton", TitleDM.GetPlatformLoginFailedMessage(TitleDM.GetGameCenterString())),
            })
            {
                this.device.Tap(PathOf(recovery.Find(service.Key)));
                var failed = OpenMessage(service.Value);
                this.device.Tap(PathOf(failed.Find("YesButton")));
                RunUntil(() => failed == null);
            }
            Assert.Null(this.server.Api.User);
        }

        [Fact]
        public void AnAccountBoundFromTheSettingsGetsNoChannelTokenAndTheBindFails()
        {
            PastTheTutorial.LogIn(this.device, this.server, RunUntil, new[] { 1001L }, null);
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.Settings);
            Penguin.View.Settings.Settings settings = null;
            RunUntil(() => (settings = UnityEngine.Object.FindObjectOfType<Penguin.View.Settings.Settings>()) != null
                && settings.gameObject.activeInHierarchy && !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition);
            this.device.Tap(PathOf(settings.transform.Find("AccountButton")));
            var bind = OpenItem<Penguin.View.Title.Login.BindPanel>();
            RegisterByName(bind.transform.Find("RegisterBtn"));

            // registered and logged in, the bind sends the channel SDK's token: there is none, and the server refuses it
            var refused = LocaleDM.GetText("lt", "ErrorLinkThirdPlatformAccountAlreadyLinked");
            Penguin.View.Title.Login.CommonTips tips = null;
            RunUntil(() => (tips = UnityEngine.Object.FindObjectOfType<Penguin.View.Title.Login.CommonTips>()) != null
                && tips.GetComponentsInChildren<UnityEngine.UI.Text>().Any(t => t.text == refused));
            Assert.Equal("penguin_fan", this.server.Api.User.KcUserName);
            Assert.True(bind.gameObject.activeInHierarchy);
        }

        [Fact]
        public void TheTitlesContactOpensAndItsCacheClearStartsTheGameAgainAndDownloadsTheDataAgain()
        {
            var title = ToTitle();
            // the title's contact opens the contact choices; closed, the title stays
            this.device.Tap(PathOf(title.transform.Find("ContactButton")));
            var contact = OpenItem<Penguin.View.Settings.ContactDialogItem>().GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            this.device.Tap(PathOf(contact.transform.Find("CloseButton")));
            RunUntil(() => contact == null);

            this.device.Tap(PathOf(title.transform.Find("CacheClearButton")));
            var confirm = OpenMessage(TitleDM.GetCacheClearMessage());
            this.device.Tap(PathOf(confirm.Find("YesButton")));
            var cleared = OpenMessage(TitleDM.GetCacheClearedMessage());
            Assert.Null(LocalStorage.GetString("MASTERDATA_META", null));
            this.device.Tap(PathOf(cleared.Find("YesButton")));

            // back at the start (Intro) and the title; its start logs in and downloads the master data again
            RunUntil(() => title == null);
            var again = RunUntilFound<Title>();
            RunUntil(() => again.isActiveAndEnabled && !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition);
            this.device.Tap(PathOf(again.transform.Find("TapToStartButton")));
            RunUntilFound<Penguin.View.Home.EntryPoint>();
            Assert.NotNull(LocalStorage.GetString("MASTERDATA_META", null));
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
        }

        [Fact]
        public void ACacheClearedDeviceWithAssetBundlesChoosesItsDownloadAgainAndTakesTheAssetDatabase()
        {
            var title = ToTitle();
            PlayerPrefs.SetInt("ENABLE_ASSET_BUNDLE", 1);
            SelmeVel.Config.Initialize();
            this.device.Tap(PathOf(title.transform.Find("CacheClearButton")));
            this.device.Tap(PathOf(OpenMessage(TitleDM.GetCacheClearMessage()).Find("YesButton")));
            this.device.Tap(PathOf(OpenMessage(TitleDM.GetCacheClearedMessage()).Find("YesButton")));

            // started again, the device logs in and the title's download asks the download choice again: the download
            // takes the asset database, which Home asks for
            var choice = OpenMessage(Penguin.DM.SelmeVelDM.EmbeddedTextDM.GetEmbeddedText("Download_Select_Dialog"));
            this.device.Tap(PathOf(choice.Find("NoButton")));
            var confirm = OpenMessage(Penguin.DM.SelmeVelDM.EmbeddedTextDM.GetEmbeddedText("Download_Hint_Dialog_Normal"));
            this.device.Tap(PathOf(confirm.Find("YesButton")));
            RunUntilFound<Penguin.View.Home.EntryPoint>();
            Assert.True(MasterData.IsLatestAssetDb);
            RunUntilIdle();
        }

        [Fact]
        public void OnADeviceWithAssetBundlesTheDownloadChoiceGetsThePacksAddressesAndDownloadsThem()
        {
            // a device downloading asset packs, whose user stands at the tutorial's start (terms read, idol 1 the favourite)
            PlayerPrefs.SetInt("ENABLE_ASSET_BUNDLE", 1);
            SelmeVel.Config.Initialize();
            LoginResponse made = null;
            DMHttpApi.Login(res => made = res);
            RunUntil(() => made != null);
            DMHttpApi.Logout();
            this.server.Api.Handle("/tutorial/setInitialFavoriteIdol", new Dictionary<string, object> { { "idol_id", 1L } });
            this.server.Api.User.Status["terms_of_use_version"] = ApiHandlers.TermsOfUseVersion;
            var pack = Penguin.Loader.PathResolver.ResolveFullPath(Penguin.Loader.PackageManager.GetPackPath("main_1"));
            if (File.Exists(pack))
            {
                File.Delete(pack);
            }

            // the notices' question, then the download choice (normal, confirmed): the main package's pack is fetched
            // from the address /asset/getPackUrl gives, and the tutorial starts
            Assert.True(this.device.Start("Intro"));
            var notify = OpenItem<NotifyRecommendDialogItem>().GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            this.device.Tap(PathOf(notify.transform.Find("YesButton")));
            var choice = OpenMessage(Penguin.DM.SelmeVelDM.EmbeddedTextDM.GetEmbeddedText("Download_Select_Dialog"));
            this.device.Tap(PathOf(choice.Find("NoButton")));
            var confirm = OpenMessage(Penguin.DM.SelmeVelDM.EmbeddedTextDM.GetEmbeddedText("Download_Hint_Dialog_Normal"));
            this.device.Tap(PathOf(confirm.Find("YesButton")));
            RunUntilFound<Penguin.View.Story.EntryPoint>();
            Assert.True(File.Exists(pack));
            RunUntilIdle();
        }

        /// <summary>Taps the panel's register button and registers the KC account penguin_fan (password secret-1) by name.</summary>
        private void RegisterByName(Transform registerButton)
        {
            this.device.Tap(PathOf(registerButton));
            var register = OpenItem<Penguin.View.Title.Login.RegisterPanel>().transform;
            this.device.Tap(PathOf(register.Find("SelNormal")));
            var normal = register.Find("AccountReg");
            this.device.Type(PathOf(normal.Find("UserNameInputField")), "penguin_fan");
            this.device.Type(PathOf(normal.Find("PasswordInputField")), "secret-1");
            this.device.Tap(PathOf(normal.Find("RegisterBtn")));
        }

        /// <summary>The title's data recovery, opened on the title of <see cref="ToTitle"/>: the KC account login.</summary>
        private Penguin.View.Title.Login.LoginPanel OpenTheLogin(string account = null, string password = null)
        {
            var title = ToTitle(account, password);
            this.device.Tap(PathOf(title.transform.Find("DataRecoveryButton")));
            return OpenItem<Penguin.View.Title.Login.LoginPanel>();
        }

        /// <summary>
        /// A device that made its user and passed the tutorial before (the user holding the KC account given, if any)
        /// starts at the title.
        /// </summary>
        private Title ToTitle(string account = null, string password = null)
        {
            LoginResponse made = null;
            DMHttpApi.Login(res => made = res);
            RunUntil(() => made != null);
            DMHttpApi.Logout();
            PastTheTutorialHolding(this.server.Api.User, account, password);
            TitleDM.SaveTutorialFlag();
            PeLocalStorage.FirstHomeViewed = 1;

            Assert.True(this.device.Start("Intro"));
            var title = RunUntilFound<Title>();
            RunUntil(() => title.isActiveAndEnabled && !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition);
            return title;
        }

        /// <summary>Puts the server's user past the tutorial (idol 1 the favourite), holding the KC account given.</summary>
        private void PastTheTutorialHolding(UserState user, string account, string password)
        {
            user.KcUserName = account;
            user.KcPassword = password;
            this.server.Api.User = user;
            this.server.Api.Handle("/tutorial/setInitialFavoriteIdol", new Dictionary<string, object> { { "idol_id", 1L } });
            user.Status["terms_of_use_version"] = ApiHandlers.TermsOfUseVersion;
            user.Status["tutorial_step"] = (long)Penguin.DM.Dbapi.TutorialStep.Finished;
            user.Status["tutorial_end_at"] = 1L;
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
    }
}
