using System;
using System.Linq;
using Penguin.DM;
using Penguin.DM.SelmeVelDM;
using Penguin.View.Gacha;
using SelmeVel;
using SelmeVel.Structure;
using Server;
using UnityEngine;
using Xunit;
using static Penguin.Tests.PastTheTutorial;

namespace Penguin.Tests
{
    /// <summary>
    /// Draw gacha: a logged-in user past the tutorial goes from the title to the Gacha scene, whose top shows the
    /// server's gacha; tapping a draw button and confirming sends the draw, the coins go, the animation plays and
    /// the result shows the drawn card. Shop: a paid product's order reaches the server, the pay channel answers
    /// unpaid and the shop says the purchase failed.
    /// </summary>
    [Collection("Engine")]
    public class GachaTests : EngineTest
    {
        public GachaTests()
            : base("penguin-gacha-test")
        {
        }

        [Fact]
        public void ASingleDrawSpendsTheCoinPlaysTheAnimationAndShowsTheDrawnCard()
        {
            var top = OpenGachaTop(100L);
            var gacha = top.GetComponentInParent<Penguin.View.Gacha.EntryPoint>();
            var coin = top.transform.Find("FreeCoinLabel").GetComponent<Penguin.Extends.LocalizedText>();
            RunUntil(() => coin.text == "100");
            Assert.Equal("Draw 1", top.transform.Find("DrawButtons0/Label").GetComponent<Penguin.Extends.LocalizedText>().text);
            Assert.Equal("50", top.transform.Find("DrawButtons0/Price").GetComponent<Penguin.Extends.LocalizedText>().text);

            this.device.Tap(PathOf(top.transform.Find("DrawButtons0/Button")));
            var confirm = RunUntilFound<GachaDrawConfirmDialogItem>().GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            RunUntil(() => confirm.transform.localScale == Vector3.one);
            this.device.Tap(PathOf(confirm.transform.Find("YesButton")));
            RunUntil(() => gacha.CurrentSubScene.Info == Penguin.SubSceneInfo.GachaAnimation);
            Assert.Equal(50L, this.server.Api.User.Status["free_sns_coin"]);
            // the card drawn, beside the new user's eleven
            Assert.Equal(12, UserDM.UserCardById.Count);

            // the animation waits for a touch to start and another on the card; the user taps it through
            var touch = RunUntilFound<GachaAnimationTouch>();
            RunUntil(() =>
            {
                if (touch.TouchButton.Clickable)
                {
                    this.device.Tap(PathOf(touch.TouchButton.transform));
                }
                return gacha.CurrentSubScene.Info == Penguin.SubSceneInfo.GachaResult;
            });
            var card = RunUntilFound<Penguin.View.Common.Card.Card>();
            RunUntilIdle();

            // the drawn card is shown with its rarity and its idol's name
            var drawn = Penguin.DM.Dbapi.CardMaster.Get(UserDM.UserCardById[12].CardMasterId);
            Assert.True(card.transform.Find("RarityIconList" + ((int)drawn.Rarity - 1)).gameObject.activeSelf);
            Assert.True(card.transform.Find("NameImageList" + (drawn.IdolId - 1)).gameObject.activeSelf);
            Assert.Equal(50, UserDM.FreeSnsCoin);
        }

        [Fact]
        public void ATenDrawWithTooFewCoinsIsRefusedWithTheShortage()
        {
            var top = OpenGachaTop(100L);
            RunUntil(() => top.transform.Find("FreeCoinLabel").GetComponent<Penguin.Extends.LocalizedText>().text == "100");

            // the ten draw costs 500: the client refuses it, names the shortage and offers the shop
            this.device.Tap(PathOf(top.transform.Find("DrawButtons1/Button")));
            var dialog = RunUntilFound<Penguin.View.Common.MessageDialogItem>().GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            RunUntil(() => dialog.transform.localScale == Vector3.one);
            Assert.Equal("Not enough Prism", dialog.transform.Find("TitleTextList0").GetComponent<Jigbox.Components.TextView>().Text);
            Assert.Equal("<prism>400 short. Buy some in the shop?", dialog.GetComponentInChildren<Penguin.View.Common.MessageDialogItem>().GetComponentInChildren<Jigbox.Components.TextView>().Text);
            Assert.Equal("Shop", dialog.transform.Find("YesButtonText").GetComponent<Jigbox.Components.TextView>().Text);
            this.device.Tap(PathOf(dialog.transform.Find("NoButton")));
            RunUntil(() => !Penguin.View.Common.Dialog.Base.ExistAnyDialog());
            Assert.Equal(100L, this.server.Api.User.Status["free_sns_coin"]);
        }

        [Fact]
        public void TheDropRateButtonShowsTheGachasCardsAndRates()
        {
            var top = OpenGachaTop(100L);
            this.device.Tap(PathOf(top.transform.Find("DropRateButton")));
            var rates = RunUntilFound<GachaDropRateDialogItem>();
            var dialog = rates.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            RunUntil(() => dialog.transform.localScale == Vector3.one);

            // the header names the gacha; a cell a card, with its rate
            RunUntil(() => UnityEngine.Object.FindObjectsOfType<GachaDropRateDialogHeader>().Any(h => h.transform.Find("GachaNameFrame/GachaName").GetComponent<Penguin.Extends.LocalizedText>().text == "Penguin Gacha"));
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<GachaCardDropRateCell>().Select(c => c.transform.Find("RateText").GetComponent<Jigbox.Components.TextView>().Text), rate => rate.EndsWith("%"));
            this.device.Tap(PathOf(dialog.transform.Find("YesButton")));
            RunUntil(() => !Penguin.View.Common.Dialog.Base.ExistAnyDialog() && !Penguin.Loader.AssetLoader.IsLoading);
        }

        [Fact]
        public void APaidProductInTheShopStaysUnpaidAndTheShopSaysSo()
        {
            BootAndLogIn(0L);
            // paid coin is sold to a linked account: the user links a KC account and logs in again
            this.server.Api.User.KcUserName = "penguin";
            LogIn();

            Penguin.View.Shop.ShopDialog.Open(Penguin.DM.Dbapi.ProductCategory.VirtualMoney);
            Penguin.View.Shop.ShopItem item = null;
            RunUntil(() => (item = UnityEngine.Object.FindObjectsOfType<Penguin.View.Shop.ShopItem>().FirstOrDefault(i => i.transform.Find("Price").GetComponent<Jigbox.Components.TextView>().Text == "¥120")) != null);
            this.device.Tap(PathOf(item.transform.Find("SelectButton")));
            var prePay = RunUntilFound<Penguin.View.Shop.PrePayPanel>();
            var dialog = prePay.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            RunUntil(() => dialog.transform.localScale == Vector3.one);
            Assert.Equal("￥120", prePay.transform.Find("ItemPrice").GetComponent<UnityEngine.UI.Text>().text);

            // the order reaches the server; the pay channel answers unpaid, and the shop says the purchase failed
            var orders = ShopHandlers.OrderCount;
            this.device.Tap(PathOf(prePay.transform.Find("SureBtn")));
            var failed = LocaleDM.GetText("shop", "ui_View_Shop_ShopItem_2");
            Assert.Equal("The purchase failed.", failed);
            Penguin.View.Common.MessageDialogItem message = null;
            RunUntil(() => (message = UnityEngine.Object.FindObjectsOfType<Penguin.View.Common.MessageDialogItem>().FirstOrDefault(m => m.GetComponentInChildren<Jigbox.Components.TextView>().Text == failed)) != null);
            RunUntil(() => prePay == null && !Penguin.Loader.AssetLoader.IsLoading);
            Assert.Equal(orders + 1, ShopHandlers.OrderCount);
            Assert.Equal(0L, this.server.Api.User.Status["apple_sns_coin"]);
            Assert.Equal(0, UserDM.BillingSnsCoin);

            // the user dismisses the message and leaves the shop
            var messageDialog = message.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            RunUntil(() => messageDialog.transform.localScale == Vector3.one);
            this.device.Tap(PathOf(messageDialog.transform.Find("YesButton")));
            var shop = UnityEngine.Object.FindObjectOfType<Penguin.View.Common.Dialog.FullScreenDialog>();
            RunUntil(() => messageDialog == null);
            this.device.Tap(PathOf(shop.transform.Find("BackButton")));
            RunUntil(() => !Penguin.View.Common.Dialog.Base.ExistAnyDialog());
        }

        private void LogIn()
        {
            LoginResponse login = null;
            DMHttpApi.Login(res => login = res);
            RunUntil(() => login != null);
            State.Set(new StateObject(login));
            State.Inst.UserModel.UserStatus.TutorialEndAt = 1L;
        }

        private GachaTop OpenGachaTop(long freeSnsCoin)
        {
            BootAndLogIn(freeSnsCoin);
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.Gacha);
            var gacha = RunUntilFound<Penguin.View.Gacha.EntryPoint>();
            RunUntil(() => gacha.CurrentSubScene != null && !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition);
            return gacha.GetComponentInChildren<GachaTop>();
        }

        private void BootAndLogIn(long freeSnsCoin)
        {
            // the title waits for a new user to start new or recover; closing that leaves it idle
            Assert.True(this.device.Start("Intro"));
            var select = RunUntilFound<Penguin.View.Title.UserDataRecoverySelectDialog>().GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            RunUntil(() => select.transform.localScale == Vector3.one);
            this.device.Tap(PathOf(select.transform.Find("CloseButton")));
            RunUntil(() => !Penguin.View.Common.Dialog.Base.ExistAnyDialog());

            LoginResponse login = null;
            DMHttpApi.Login(res => login = res);
            RunUntil(() => login != null);
            var updated = false;
            MasterData.Update(GameServer.MasterVersion, () => updated = true);
            RunUntil(() => updated);
            var commit = MasterData.UpdateAssetDb(true);
            if (commit != null)
            {
                commit();
            }
            this.server.Api.User.Status["tutorial_end_at"] = 1L;
            this.server.Api.User.Status["free_sns_coin"] = freeSnsCoin;
            State.Set(new StateObject(login));
            State.Inst.UserModel.UserStatus.TutorialEndAt = 1L;
        }
    }
}
