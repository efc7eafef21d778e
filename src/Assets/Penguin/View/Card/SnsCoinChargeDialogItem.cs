/*
 * Dialog shown when the user lacks coins, stating the shortfall and the current balance. Choosing
 * Yes closes it normally and then opens the shop on the virtual-money category.
 */
using System;
using UnityEngine;
using Penguin.View.Common.Dialog;
using Penguin.DM;
using Jackpot;
using UnityEngine.UI;
using Penguin.DM.Dbapi;

namespace Penguin.View.Card
{
    public class SnsCoinChargeDialogItem : CommonDialogItemBase
    {
		static readonly string PriceKey = "PriceKey";

		[SerializeField]
		Penguin.Extends.LocalizedText messageText;
		[SerializeField]
		Penguin.Extends.LocalizedText currentCoinText;

		public override CommonDialog.DialogAttribute Attribute
		{
			get
			{
				return CommonDialog.YesNoDialogAttribute;
			}
		}

		public override string Title
		{
			get
			{
				return LocaleDM.GetText("card", "ui_View_Card_DialogItem_SnsCoinChageDialogItem_1");
			}
		}

		/// <summary>
		/// Only the shortfall is passed in; the current balance is read from UserInfoDM at Setup
		/// time.
		/// </summary>
		public static IMemory CreateParameter(int diffPrice)
		{
			var parameter = new Memory();
			parameter.Set(PriceKey, diffPrice);

			return parameter;
		}

		public override void Setup(IMemory parameter)
		{
			var price = parameter.Get<int>(PriceKey);
			var userInfo = UserInfoDM.GetUserInfo();

			this.messageText.text = LocaleDM.GetText("card", "ui_View_Card_DialogItem_SnsCoinChageDialogItem_2", price);
			this.currentCoinText.text = LocaleDM.GetText("card", "ui_View_Card_DialogItem_SnsCoinChageDialogItem_3", userInfo.SnsCoinAmount);
		}

        public override void OnYes()
        {
			base.OnYes();
			// The base handling runs first, then the shop is opened.
			Penguin.View.Shop.ShopDialog.Open(ProductCategory.VirtualMoney);
        }
    }
}
