/*
 * Extends the gacha top screen with a ticket panel chosen by group Id. After the base pay display
 * runs, the three ticket group Ids hide the coin and item panels and show the user's ticket count
 * with a shop button. NotFreeGachaGroupId shows the coin panel next to a ticket panel with a fixed
 * "0" and no button. Other groups hide the ticket panel. The normal group also forces the first
 * two draw buttons visible. Both overrides pick the group through tabGroup.ActiveToggleIndex.
 */
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Button;
using Penguin.DM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.DM.Dbapi;
using Structure = SelmeVel.Structure;
using UnityEngine;
using UnityEngine.UI;
using Jigbox.Components;
using SelmeVel;
using Penguin.View.Shop;
using Penguin.AsyncRunner;
using Penguin.View.Common;
using Jackpot;

namespace Penguin.View.Gacha
{
	public class GachaTopExtend : GachaTop
	{
		/// <summary>
		/// Compared with GachaGroup.Id to pick the ticket display and the draw-button override.
		/// </summary>
		public static readonly int NormalGachaGroupId = 101;
		public static readonly int SummerLiveGroupId = 106;
		public static readonly int IdolParkGroupId = 108;
		public static readonly int NotFreeGachaGroupId = 102;
		public static readonly int GachaPayId = 1004;

		[SerializeField]
		private GameObject ticketObj = null;

		[SerializeField]
		private Image ticketItemIcon = null;

		[SerializeField]
		private LocalizedText ticketItemLabel = null;

		[SerializeField]
		private SimpleButton ticketButton = null;


		/// <summary>
		/// Runs after the base has hidden the draw buttons beyond the group's gacha count. For the
		/// normal group, buttons 0 and 1 are re-shown regardless of that count.
		/// </summary>
		override protected void SetupContents()
		{
			base.SetupContents();

			var tabId = tabGroup.ActiveToggleIndex;
			var gachaGroup = gachaGroupList[tabId];
			if (gachaGroup.Id == NormalGachaGroupId)
			{
				drawButtons[0].gameObject.SetActive(true);
				drawButtons[1].gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// The base runs first to set the coin and item panels, and the branches below then
		/// override their visibility.
		/// </summary>
		override protected void UpdateUserPayAmountInfo(bool? increased = null)
		{
			base.UpdateUserPayAmountInfo(increased);

			var tabId = tabGroup.ActiveToggleIndex;

			var gachaGroup = gachaGroupList[tabId];

			// ガチャチケット表示
			if (gachaGroup.Id == NormalGachaGroupId
			    || gachaGroup.Id == SummerLiveGroupId
			    || gachaGroup.Id == IdolParkGroupId)
			{
				coinStatus.SetActive(false);
				itemStatus.SetActive(false);
				ticketObj.SetActive(true);

				ticketButton.gameObject.SetActive(true);

				AssetLoader.LoadAsync<Sprite>(gachaGroup.GachaPay.IconAssetPath, (asset) =>
					{
						ticketItemIcon.sprite = asset;
					});

				// The count sums the free, Apple and Google amounts: 3 + 5 + 2 shows "10". With no
				// entry for the pay Id, it shows "0".
				var ticketNum = 0;
				if (State.Inst.UserModel.UserGachaPointById.ContainsKey(gachaGroup.GachaPay.PayId.Value))
				{
					var userItem = State.Inst.UserModel.UserGachaPointById[gachaGroup.GachaPay.PayId.Value];
					ticketNum = userItem.FreeAmount + userItem.AppleAmount + userItem.GoogleAmount;
				}
				ticketItemLabel.text = ticketNum.ToString();

				return;
			}
			// 無料じゃないガチャ（マジカルメモリー等）
			else if (gachaGroup.Id == NotFreeGachaGroupId)
			{
				coinStatus.SetActive(true);
				ticketObj.SetActive(true);
				itemStatus.SetActive(false);
				ticketButton.gameObject.SetActive(false);
				// SNSコイン
				AssetLoader.LoadAsync<Sprite>(gachaGroup.GachaPay.IconAssetPath, (asset) =>
					{
						ticketItemIcon.sprite = asset;
					});
				AssetLoader.LoadAsync<Sprite>(Constant.SnsCoinThumbnailAssetPath, (asset) =>
					{
						freeCoinIcon.sprite = asset;
						billingCoinIcon.sprite = asset;
					});
				ticketItemLabel.text = "0";
				return;
			}

			/// 何もなければチケット表示を隠す
			ticketObj.SetActive(false);
		}

		/// <summary>
		/// The ticket button opens the shop on the GachaPoint category.
		/// </summary>
		public void AddTicketBtnEvt()
		{
			ticketButton.AddEvent(Jigbox.Components.InputEventType.OnClick, () =>
				{
					ShopDialog.Open(ProductCategory.GachaPoint);
				});
		}

		/// <summary>
		/// Adds the ticket handler after the base button wiring.
		/// </summary>
		override public void BindEntryPoint(EntryPoint e)
		{
			base.BindEntryPoint(e);
			AddTicketBtnEvt();
		}
	}
}
