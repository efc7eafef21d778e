using System;
using System.Linq;
using Penguin.DM;
using SelmeVel;
using SelmeVel.Structure;
using Server;
using UnityEngine;
using Xunit;
using static Penguin.Tests.PastTheTutorial;

namespace Penguin.Tests
{
    /// <summary>
    /// Settings: a user past the tutorial goes to the Settings scene and opens its dialogs. The live settings (note speed,
    /// timing) and the game settings are kept in the device's local storage (the project sends them to no server) and
    /// shown again; a gift code reaches /redeemCode/exchange; the items, help, contact, FAQ and related sites open.
    /// </summary>
    [Collection("Engine")]
    public class SettingsTests : EngineTest
    {
        public SettingsTests()
            : base("penguin-settings-test")
        {
        }

        [Fact]
        public void TheLiveSettingsDialogRaisesTheEasyNoteSpeed()
        {
            var settings = LogInToSettings();
            var before = LiveSettingsDM.GetLiveSettings().EasyNoteAcceleration;

            Penguin.View.Settings.LiveSettingsDialogItem item;
            var label = OpenTheLiveSettings(settings, out item);
            RunUntil(() => label.text == before.ToString());
            var easy = item.transform.Find("EasySpeedController");

            this.device.Tap(PathOf(easy.Find("PlusButton")));
            Assert.Equal((before + 1).ToString(), label.text);
            this.device.Tap(PathOf(item.transform.Find("ApplyButton")));
            RunUntil(() => !Penguin.View.Common.Dialog.Base.ExistAnyDialog());
            Assert.Equal(before + 1, LiveSettingsDM.GetLiveSettings().EasyNoteAcceleration);
            Assert.Equal(before + 1, PeLocalStorage.LiveSettingEasyNoteAcceleration);
            // the setting is kept on the device (LiveSettingsDM has no server call): opened again, the dialog shows it
            label = OpenTheLiveSettings(settings, out item);
            RunUntil(() => label.text == (before + 1).ToString());
            this.device.Tap(PathOf(item.transform.Find("ApplyButton")));
            RunUntil(() => !Penguin.View.Common.Dialog.Base.ExistAnyDialog());
            RunUntil(() => !Penguin.Loader.AssetLoader.IsLoading);
        }

        [Fact]
        public void GameSettingsAndTheLiveTimingAreKeptAndShownAgain()
        {
            var settings = LogInToSettings();

            // game settings: the BGM volume one step down, applied, and shown again (GameSettingsDM keeps it on the device)
            var game = TapAndWaitFor<Penguin.View.Settings.GameSettingsDialogItem>(settings.transform.Find("GameSettingsButton"));
            var bgm = game.transform.Find("BgmVolumeController/ValueLabel").GetComponent<Penguin.Extends.LocalizedText>();
            RunUntil(() => bgm.text == Penguin.DM.Dbapi.Constant.VolumeDefault.ToString());
            this.device.Tap(PathOf(game.transform.Find("BgmVolumeController/MinusButton")));
            TapAndWaitForNoDialog(game.transform.Find("ApplyButton"));
            Assert.Equal(Penguin.DM.Dbapi.Constant.VolumeDefault - 1, GameSettingsDM.GetGameSettings().BgmVolume);
            game = TapAndWaitFor<Penguin.View.Settings.GameSettingsDialogItem>(settings.transform.Find("GameSettingsButton"));
            bgm = game.transform.Find("BgmVolumeController/ValueLabel").GetComponent<Penguin.Extends.LocalizedText>();
            RunUntil(() => bgm.text == (Penguin.DM.Dbapi.Constant.VolumeDefault - 1).ToString());
            TapAndWaitForNoDialog(game.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>().transform.Find("CloseButton"));

            // live timing: the timing dialog of the live settings one step later, its yes and the live settings' apply
            Penguin.View.Settings.LiveSettingsDialogItem live;
            OpenTheLiveSettings(settings, out live);
            var timing = TapAndWaitFor<Penguin.View.Settings.LiveSettingsTimingDialogItem>(live.transform.Find("TimingButton"));
            this.device.Tap(PathOf(timing.transform.Find("PlusButton")));
            var timingDialog = timing.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            this.device.Tap(PathOf(timingDialog.transform.Find("YesButton")));
            RunUntil(() => timing == null);
            TapAndWaitForNoDialog(live.transform.Find("ApplyButton"));
            Assert.Equal(1, LiveSettingsDM.GetLiveSettings().NoteTiming);
            OpenTheLiveSettings(settings, out live);
            timing = TapAndWaitFor<Penguin.View.Settings.LiveSettingsTimingDialogItem>(live.transform.Find("TimingButton"));
            Assert.Equal("+1", timing.transform.Find("ProgressText").GetComponent<Jigbox.Components.TextView>().Text);
        }

        [Fact]
        public void AGoodRedeemCodeGivesItsCoinsAndAWrongOneShowsTheServersError()
        {
            var settings = LogInToSettings();
            var coins = (long)this.server.Api.User.Status["free_sns_coin"];

            Assert.Contains("Prism x100", Redeem(settings, "PENGUIN2026"));
            Assert.Equal(coins + 100, (long)this.server.Api.User.Status["free_sns_coin"]);
            // the server's error code, by its name's text (tag "lt")
            Assert.Equal(LocaleDM.GetText("lt", "ErrorRedeemCodeHasUsed"), Redeem(settings, "PENGUIN2026"));
            Assert.Equal(LocaleDM.GetText("lt", "ErrorInvaildRedeemCode"), Redeem(settings, "NOSUCHCODE"));
            Assert.Equal(coins + 100, (long)this.server.Api.User.Status["free_sns_coin"]);
        }

        [Fact]
        public void AHelpDetailWithoutTextOpensEmpty()
        {
            var settings = LogInToSettings();
            // the server holds no text for the category
            this.server.Api.Handlers["/help/getDetail"] = req => Answer.Ok(new System.Collections.Generic.Dictionary<string, object> { { "detail", "" } });

            var help = TapAndWaitFor<Penguin.View.Settings.HelpListDialogItem>(settings.transform.Find("HelpButton"));
            var detail = TapAndWaitFor<Penguin.View.Settings.HelpDetailDialogItem>(help.transform.Find("ListView/Content").GetChild(0).Find("Button"));
            Assert.Equal(string.Empty, detail.transform.Find("LongTextScrollViewParent/longTextScrollViewPrefab(Clone)/TextParent").GetChild(0).GetComponent<Jigbox.Components.TextView>().Text);
            Assert.DoesNotContain(this.lines, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void ItemsHelpFaqContactAndRelatedSitesOpenFromTheSettings()
        {
            var settings = LogInToSettings(diff => this.server.Api.User.Status["free_sns_coin"] = 250L);

            // the user's items: the sns coins with their amount
            var items = TapAndWaitFor<Penguin.View.Settings.UserItemListDialogItem>(settings.transform.Find("ItemButton"));
            var cells = items.transform.Find("ScrollList/Content");
            RunUntil(() => cells.childCount == 1
                && cells.GetChild(0).Find("ThumbnailContainer/ItemThumbnail(Clone)/AmountFrame/Amount").GetComponent<Penguin.Extends.LocalizedText>().text == "x250");
            TapAndWaitForNoDialog(DialogOf(items).Find("CloseButton"));

            // help: the categories of m_help_category, and the terms of use from /help/getDetail
            var help = TapAndWaitFor<Penguin.View.Settings.HelpListDialogItem>(settings.transform.Find("HelpButton"));
            var categories = help.transform.Find("ListView/Content");
            Assert.Equal(new[] { "Terms of use", "Privacy policy" }, Enumerable.Range(0, categories.childCount)
                .Select(i => categories.GetChild(i).Find("TitleFrame/Title").GetComponent<Penguin.Extends.LocalizedText>().text));
            var detail = TapAndWaitFor<Penguin.View.Settings.HelpDetailDialogItem>(categories.GetChild(0).Find("Button"));
            var text = detail.transform.Find("LongTextScrollViewParent/longTextScrollViewPrefab(Clone)/TextParent");
            Assert.Equal(ApiHandlers.TermsOfUseText, text.GetChild(text.childCount - 1).GetComponent<Jigbox.Components.TextView>().Text);
            this.device.Tap(PathOf(DialogOf(detail).Find("WhiteCustomButton")));
            RunUntil(() => detail == null);
            TapAndWaitForNoDialog(DialogOf(help).Find("WhiteCustomButton"));

            // contact: a mail to the game's support, and the FAQ's answers
            var contact = TapAndWaitFor<Penguin.View.Settings.ContactDialogItem>(settings.transform.Find("ContactButton"));
            this.device.Tap(PathOf(contact.transform.Find("GameContactButton")));
            Assert.Contains(this.lines, l => l.StartsWith("Application.OpenURL mailto:", StringComparison.Ordinal));
            var faqs = TapAndWaitFor<Penguin.View.Settings.CommonContactDialogItem>(contact.transform.Find("CommonContactButton"));
            var faq = TapAndWaitFor<Penguin.View.Settings.FaqDialogItem>(faqs.transform.Find("FaqButton2"));
            Assert.Equal(FaqDM.GetEmbeddedText("FAQ.DialogMessage2"), faq.transform.Find("Description").GetComponent<Jigbox.Components.TextView>().Text);
            this.device.Tap(PathOf(DialogOf(faq).Find("CloseButton")));
            RunUntil(() => faq == null);
            this.device.Tap(PathOf(DialogOf(faqs).Find("CloseButton")));
            RunUntil(() => faqs == null);
            TapAndWaitForNoDialog(DialogOf(contact).Find("CloseButton"));

            // related sites: m_related_site's site opens in the browser
            var sites = TapAndWaitFor<Penguin.View.Settings.RelatedSitesListDialogItem>(settings.transform.Find("SitesButton"));
            this.device.Tap(PathOf(sites.transform.Find("ListView/Content").GetChild(0).Find("Button")));
            Assert.Contains("Application.OpenURL https://penguin.example/", this.lines);
        }

        private static Transform DialogOf(Component item)
        {
            return item.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>().transform;
        }

        /// <summary>Types the code into the gift exchange panel and sends it; answers the message shown, and closes it.</summary>
        private string Redeem(Penguin.View.Settings.Settings settings, string code)
        {
            var panel = TapAndWaitFor<Penguin.View.Settings.RedeemCodePanel>(settings.transform.Find("GiftExchangeButton"));
            this.device.Type(PathOf(panel.transform.Find("ActiveInputField")), code);
            this.device.Tap(PathOf(panel.transform.Find("SureBtn")));
            Penguin.View.Common.MessageDialogItem message = null;
            RunUntil(() => (message = UnityEngine.Object.FindObjectOfType<Penguin.View.Common.MessageDialogItem>()) != null
                && message.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>().transform.localScale == Vector3.one);
            var text = message.transform.Find("PlaneNode/Message").GetComponent<Jigbox.Components.TextView>().Text;
            TapAndWaitForNoDialog(message.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>().transform.Find("YesButton"));
            return text;
        }

        /// <summary>Taps the Settings' live settings button; answers the easy speed gauge's value label once the dialog is open.</summary>
        private Penguin.Extends.LocalizedText OpenTheLiveSettings(Penguin.View.Settings.Settings settings, out Penguin.View.Settings.LiveSettingsDialogItem item)
        {
            item = TapAndWaitFor<Penguin.View.Settings.LiveSettingsDialogItem>(settings.transform.Find("LiveSettingsButton"));
            return item.transform.Find("EasySpeedController/ValueLabel").GetComponent<Penguin.Extends.LocalizedText>();
        }

        /// <summary>Taps the button and answers the dialog item of type T once its dialog is fully open.</summary>
        private T TapAndWaitFor<T>(Transform button) where T : Component
        {
            this.device.Tap(PathOf(button));
            T found = null;
            RunUntil(() => (found = UnityEngine.Object.FindObjectOfType<T>()) != null
                && found.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>().transform.localScale == Vector3.one);
            return found;
        }

        /// <summary>Taps the button of the dialog item's CommonDialog and waits until no dialog is open.</summary>
        private void TapAndWaitForNoDialog(Transform button)
        {
            this.device.Tap(PathOf(button));
            RunUntil(() => !Penguin.View.Common.Dialog.Base.ExistAnyDialog());
        }

        /// <summary>Logs a user past the tutorial in (holding the favourite idol's card, as CardTests gives it, and the change
        /// asked for) and loads the Settings scene; answers its view once it stands.</summary>
        private Penguin.View.Settings.Settings LogInToSettings(Action<UserModelDiff> change = null)
        {
            PastTheTutorial.LogIn(this.device, this.server, RunUntil, new long[] { 1001 }, change);
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.Settings);
            Penguin.View.Settings.Settings settings = null;
            RunUntil(() => (settings = UnityEngine.Object.FindObjectOfType<Penguin.View.Settings.Settings>()) != null
                && settings.gameObject.activeInHierarchy && !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition);
            return settings;
        }
    }
}
