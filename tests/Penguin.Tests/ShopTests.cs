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
    /// The shop from the Settings scene: a user past the tutorial buys a story key with sns coins (the server takes the
    /// coins and gives the key); the histories show the shop's purchase, a card consumed and a gacha draw, and the item
    /// list's coins their history of the coins spent.
    /// </summary>
    [Collection("Engine")]
    public class ShopTests : EngineTest
    {
        public ShopTests()
            : base("penguin-shop-test")
        {
        }

        [Fact]
        public void AStoryKeyBoughtWithSnsCoinsTakesTheCoinsAndGivesTheKey()
        {
            // the shop sells items to a linked account
            var settings = ToSettings(new[] { 1001L }, diff =>
            {
                this.server.Api.User.Status["free_sns_coin"] = 100L;
                this.server.Api.User.KcUserName = "penguin_fan";
            });
            this.device.Tap(PathOf(settings.transform.Find("ShopButton")));
            Penguin.View.Shop.ShopItem item = null;
            RunUntil(() => (item = UnityEngine.Object.FindObjectsOfType<Penguin.View.Shop.ShopItem>().FirstOrDefault(i => i.transform.Find("Price").GetComponent<Jigbox.Components.TextView>().Text.EndsWith("30"))) != null);
            this.device.Tap(PathOf(item.transform.Find("SelectButton")));

            var confirm = OpenDialog<Penguin.View.Shop.ShopPurchaseMultiDialogItem>();
            this.device.Tap(PathOf(confirm.transform.Find("YesButton")));
            var result = OpenDialog<Penguin.View.Common.ShopPurchaseResultDialogItem>();
            Assert.Equal(70L, this.server.Api.User.Status["free_sns_coin"]);
            Assert.Equal(4L, this.server.Api.User.Status["story_main_point"]);
            Assert.Equal(70, UserDM.FreeSnsCoin);
            Assert.Equal(4, UserDM.StoryMainPoint);
            this.device.Tap(PathOf(result.transform.Find("YesButton")));
            RunUntil(() => result == null);
        }

        [Fact]
        public void TheHistoriesShowTheShopsPurchaseTheCoinsSpentAndTheCardConsumed()
        {
            var settings = ToSettings(new[] { 1001L }, diff =>
            {
                var user = this.server.Api.User;
                user.Status["free_sns_coin"] = 30L;
                this.server.Api.Handle("/shop/purchaseBySnsCoin", new Dictionary<string, object> { { "id", 401L } });
                ShopHandlers.AddHistory(user, ShopHandlers.HistoryCardConsumed, "card_master_id", 1001L, "reason", 1L);
            });

            // the general history of the shop's purchases and of the coins spent (/history/fetch), the cards consumed
            // (/history/fetchCardConsumed)
            this.device.Tap(PathOf(settings.transform.Find("HistoryButton")));
            var list = OpenDialog<Penguin.View.Shop.HistoryListDialogItem>();
            var item = list.GetComponentInChildren<Penguin.View.Shop.HistoryListDialogItem>().transform;
            Assert.Equal(new[] { "shop.story_key" }, ShownHistory(item.Find("ShopButton")));
            Assert.Equal(new[] { "shop.story_key" }, ShownHistory(item.Find("VirtualMoneyConsumedButton")));
            var card = Penguin.DM.Dbapi.CardMaster.Get(1001);
            Assert.Contains(card.Name, ShownHistory(item.Find("CardConsumedButton")).Single());
        }

        [Fact]
        public void TheGachaHistoryShowsADraw()
        {
            object drawn = null;
            var settings = ToSettings(new[] { 1001L }, diff =>
            {
                this.server.Api.User.Status["free_sns_coin"] = GachaHandlers.SingleCost;
                this.server.Api.Handlers["/gacha/gachaDraw"](new Dictionary<string, object> { { "gacha_id", GachaHandlers.SingleGachaId } });
                drawn = this.server.Api.User.Histories.Last()["card_master_id"];
            });

            // the gacha's history (/history/fetchGacha): the gacha's name and the card drawn
            this.device.Tap(PathOf(settings.transform.Find("HistoryButton")));
            var list = OpenDialog<Penguin.View.Shop.HistoryListDialogItem>();
            var item = list.GetComponentInChildren<Penguin.View.Shop.HistoryListDialogItem>().transform;
            var shown = ShownHistory(item.Find("GachaButton")).Single();
            Assert.Contains(GachaHandlers.GroupName, shown);
            Assert.Contains(Penguin.DM.Dbapi.CardMaster.Get(Convert.ToInt32(drawn)).Name, shown);
        }

        [Fact]
        public void TheItemListsCoinsOpenTheirHistoryOfTheCoinsSpent()
        {
            var settings = ToSettings(new[] { 1001L }, diff =>
            {
                this.server.Api.User.Status["free_sns_coin"] = 70L;
                ShopHandlers.AddHistory(this.server.Api.User, ShopHandlers.HistoryVirtualMoneyConsumed, "name", "Story key", "amount", 30L);
            });

            // the item list's coins (a billing item's cell) open the coins' history (/billing/getVirtualMoneyHistory)
            this.device.Tap(PathOf(settings.transform.Find("ItemButton")));
            Penguin.View.Item.BillingUserItem coins = null;
            RunUntil(() => (coins = UnityEngine.Object.FindObjectOfType<Penguin.View.Item.BillingUserItem>()) != null);
            var dialog = OpenDialogAfterTap<Penguin.View.Item.VirtualMoneyHistoryDialogItem>(coins.transform.Find("PopupButton"));
            Penguin.View.Item.SnsCoinHistoryItem line = null;
            RunUntil(() => (line = UnityEngine.Object.FindObjectOfType<Penguin.View.Item.SnsCoinHistoryItem>()) != null
                && line.transform.Find("ItemName").GetComponent<Jigbox.Components.TextView>().Text == "Story key");
            Assert.Equal("70", UnityEngine.Object.FindObjectOfType<Penguin.View.Item.VirtualMoneyHistoryDialogItem>()
                .transform.Find("FreeSnsCoin").GetComponent<Jigbox.Components.TextView>().Text);
            this.device.Tap(PathOf(dialog.transform.Find("CloseButton")));
            RunUntil(() => dialog == null);
        }

        // Taps a history kind and answers the details its dialog lists; closes it.
        private string[] ShownHistory(Transform button)
        {
            var dialog = OpenDialogAfterTap<Penguin.View.Shop.HistoryDetailDialogItem>(button);
            Penguin.View.UserItem[] cells = null;
            RunUntil(() => (cells = dialog.GetComponentsInChildren<Penguin.View.UserItem>()).Length > 0);
            var shown = cells.Select(c => c.transform.Find("Detail").GetComponent<Jigbox.Components.TextView>().Text).ToArray();
            this.device.Tap(PathOf(dialog.transform.Find("CloseButton")));
            RunUntil(() => dialog == null);
            return shown;
        }

        private Penguin.View.Common.Dialog.CommonDialog OpenDialogAfterTap<T>(Transform button) where T : Component
        {
            this.device.Tap(PathOf(button));
            T item = null;
            RunUntil(() => (item = UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(i => i.gameObject.activeInHierarchy)) != null);
            var dialog = item.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            RunUntil(() => dialog.transform.localScale == Vector3.one);
            return dialog;
        }

        private Penguin.View.Settings.Settings ToSettings(long[] cards, Action<UserModelDiff> change)
        {
            PastTheTutorial.LogIn(this.device, this.server, RunUntil, cards, change);
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.Settings);
            Penguin.View.Settings.Settings settings = null;
            RunUntil(() => (settings = UnityEngine.Object.FindObjectOfType<Penguin.View.Settings.Settings>()) != null
                && settings.gameObject.activeInHierarchy && !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition);
            return settings;
        }

        // The dialog holding the item, once fully open.
        private Penguin.View.Common.Dialog.CommonDialog OpenDialog<T>() where T : UnityEngine.Object
        {
            T item = null;
            RunUntil(() => (item = UnityEngine.Object.FindObjectOfType<T>()) != null);
            var dialog = ((Component)(object)item).GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            RunUntil(() => dialog.transform.localScale == Vector3.one);
            return dialog;
        }
    }
}
