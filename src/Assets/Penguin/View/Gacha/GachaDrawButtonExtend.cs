/*
 * Adapts the draw button for specific gacha groups whose ids are held in GachaTopExtend. The
 * paid-ticket group shows a price of 1 and compares BillingSnsCoin with the draw cost. Depending
 * on that balance, it goes through yes/no dialogs that either draw directly or lead to the shop.
 * The normal, summer live and idol park groups count the user's gacha points for the group's pay
 * id before the shared shortage check, and all other groups skip the shortage dialog. Every draw
 * ends in the same animation sub-scene flow as the base class, and OnConfirmedDraw takes default
 * arguments so a dialog callback can call it bare.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Jigbox.Components;
using Jigbox.Delegatable;
using SelmeVel.Structure;
using Penguin.Extends;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Jackpot;
using Penguin.View.Common.Dialog;
using Penguin.View.Shop;
using Penguin.Loader;
using GachaDraw = Penguin.DM.GachaTopDM.GachaDraw;
using GachaPayAmountShortage = Penguin.DM.GachaTopDM.GachaPayAmountShortage;
using GachaResultCard = Penguin.DM.GachaResultDM.GachaResultCard;
using SelmeVelDM = Penguin.DM.SelmeVelDM;
using GachaGroup = Penguin.DM.GachaGroup;
using GachaSelectIdol = Penguin.DM.GachaSelectIdol;

namespace Penguin.View.Gacha {
	public class GachaDrawButtonExtend : GachaDrawButton {
		public static readonly int NotFreeGachaShopId = 504;

		protected override bool IsClickable {
			get {
				var payId = gachaGroupInfo.GachaPay.PayId;
				// When the pay id matches GachaTopExtend.GachaPayId, only expiry is checked and
				// IsDrawable is ignored. A null pay id never matches, so it falls back to the base
				// rule.
				if (payId == GachaTopExtend.GachaPayId && payId != null) {
					return !GachaTop.IsGachaExpired(gachaGroupInfo);
				}
				return gachaDrawInfo.IsDrawable && !GachaTop.IsGachaExpired(gachaGroupInfo);
			}
		}

		public override void Setup(GachaGroup gachaGroup, Penguin.DM.Gacha gacha, GachaDraw gachaDraw, bool isGachaResult = false) {
			base.Setup(gachaGroup, gacha, gachaDraw, isGachaResult);
			if (this.gachaGroupInfo.Id == GachaTopExtend.NormalGachaGroupId) {
				// The normal group's button is always made clickable. A click can still return
				// silently when IsClickable is false.
				this.button.Clickable = true;
			}

			if (this.gachaGroupInfo.Id == GachaTopExtend.NotFreeGachaGroupId) {
				// Shows 1 in place of gachaDrawInfo.Cost. This also happens on result screens,
				// because it runs after base.Setup whatever isGachaResult is.
				price.text = 1.ToString();
			}
		}

		protected override void OnClickDrawButton() {
			if (!IsClickable) {
				return;
			}

			//抽選券消費処理
			if (this.gachaGroupInfo.Id == GachaTopExtend.NotFreeGachaGroupId &&
			    SelmeVelDM.UserDM.BillingSnsCoin < gachaDrawInfo.Cost) {
				// Reached when the paid-ticket group's BillingSnsCoin is below the draw cost, for
				// example cost 10 with 9 coins. With 10 or more coins, the use-ticket dialog opens
				// instead. Either way the shortage check and confirm dialogs below are skipped.
				ShowBuyNotFreeTicketDailog();
				return;
			} else if (this.gachaGroupInfo.Id == GachaTopExtend.NotFreeGachaGroupId) {
				ShowSureUseNotFreeTicketDailog();
				return;
			}

			// 必要石が足りているか
			{
				// The shared shortage result is kept only for the normal, summer live and idol
				// park groups. Every other group clears it, so that group never sees the shortage
				// dialog and goes straight to confirmation.
				GachaPayAmountShortage shortageInfo = GachaTopDM.ValidateGachaPayAmount(gachaGroupInfo, gachaDrawInfo);

				//通常抽選時は別途チェック
				if (gachaGroupInfo.Id == GachaTopExtend.NormalGachaGroupId ||
				    gachaGroupInfo.Id == GachaTopExtend.SummerLiveGroupId ||
				    gachaGroupInfo.Id == GachaTopExtend.IdolParkGroupId) {
					// The owned count is the sum of the free, Apple and Google amounts for the
					// group's pay id, and a pay id with no entry counts as 0. For example, 3 free
					// + 2 Apple + 0 Google gives 5, which covers a cost of 5 but not a cost of 10.
					int normalTicket = 0;

					//所有数を取得
					if (SelmeVel.State.Inst.UserModel.UserGachaPointById.ContainsKey((int)gachaGroupInfo.GachaPay.PayId)) {
						UserGachaPoint userGachaPoint =
						    SelmeVel.State.Inst.UserModel.UserGachaPointById[(int)gachaGroupInfo.GachaPay.PayId];
						normalTicket = userGachaPoint.FreeAmount + userGachaPoint.AppleAmount
						+ userGachaPoint.GoogleAmount;
					}

					//ショップに遷移する処理
					if (normalTicket < gachaDrawInfo.Cost) {
						// Too few tickets opens the ticket shortage dialog and returns before the
						// shared shortage dialog is considered.
						ShowNormalTicketNotEnough();
						return;
					}
				} else {
					shortageInfo = null;
				}

				// Reached only by the three ticket-counted groups that have enough tickets. Yes
				// opens a shop only when ForwardToShop is set: the gacha point category for the
				// normal group and virtual money for the other two.
				if (shortageInfo != null) {
					var dialogAttribute = CommonDialog.DialogAttribute.YesButton;
					if (shortageInfo.ForwardToShop) {
						dialogAttribute |= CommonDialog.DialogAttribute.NoButton;
					}
					var title = shortageInfo.Title;
					var description = shortageInfo.Description;
					var param = new CommonDialogItemBase.CustomDialogParameter {
							YesButtonText = LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawButton_7"),
					};

					MessageDialog.Open(title, description, param, dialogAttribute, delegate(CommonDialog.ButtonType buttonType, IMemory dialogParameter) {
						// 必要石が足りない場合はショップに遷移する
						if (shortageInfo.ForwardToShop && buttonType == CommonDialog.ButtonType.Yes) {
							if (gachaGroupInfo.Id == GachaTopExtend.NormalGachaGroupId) {
								// ショップのプロダクトカテゴリが可変
								ShopDialog.Open(ProductCategory.GachaPoint);
							} else {
								ShopDialog.Open(ProductCategory.VirtualMoney);
							}
						}
					});
					return;
				}
			}

			// 抽選確認
			var parameter = new Memory();
			// The confirmation routing matches the base class. Idol-select gachas continue through
			// OnSelectIdol, and the rest open the confirm dialog with no idol.
			if (gachaInfo.IsSelectIdolConfirm) {
				var confirm = GachaTopDM.GetGachaSelectIdolConfirm(gachaGroupInfo, gachaInfo);
				parameter.Set(GachaIdolSelectDialogItem.GachaSelectIdolConfirmParamKey, confirm);
				FullScreenDialog.Open(AssetPath.GachaIdolSelectDialogItemPath, parameter, OnSelectIdol);
			} else {
				var confirm = GachaTopDM.GetGachaDrawConfirm(gachaGroupInfo, gachaInfo, gachaDrawInfo, null);
				parameter.Set(GachaDrawConfirmDialogItem.GachaDrawConfirmParamKey, confirm);
				CommonDialog.Open(AssetPath.GachaDrawConfirmDialogItemPath, parameter, OnConfirmedDraw);
			}
		}

		/// <summary>
		/// The defaults let the paid-ticket dialog call this with no arguments. That call counts as
		/// Yes and draws with no selected idol, which is why parameter is checked for null.
		/// </summary>
		protected override void OnConfirmedDraw(CommonDialog.ButtonType type = CommonDialog.ButtonType.Yes, IMemory parameter = null) {
			if (type != CommonDialog.ButtonType.Yes) {
				return;
			}

			GachaSelectIdol selectIdol = parameter == null
				? null
				: parameter.Get<GachaSelectIdol>(GachaIdolSelectDialogItem.GachaSelectIdolParamKey, null);
			GachaTopDM.Draw(
				gachaGroupInfo,
				gachaInfo,
				selectIdol,
				new System.Action<GachaGroup, Penguin.DM.Gacha, List<GachaResultCard>>((GachaGroup gachaGroup, Penguin.DM.Gacha gacha,
					List<GachaResultCard> result) => {
					var gachaResultMemory = new Memory();
					gachaResultMemory.Set(GachaResult.GachaGroupParamKey, gachaGroup);
					gachaResultMemory.Set(GachaResult.GachaParamKey, gacha);
					//デフォルト以外の確認タイプがあった場合渡してやらないと引いたキャラが表示されないのでセットする。
					gachaResultMemory.Set(GachaIdolSelectDialogItem.GachaSelectIdolParamKey, selectIdol);
					gachaResultMemory.Set(GachaResult.GachaResultParamKey, result);
					gachaResultMemory.Set(GachaAnimation.GachaAnimationParamKey,
						GachaAnimationDM.GetGachaAnimationCardList(gachaGroup, result));

					// A result sub-scene is popped first. Unlike the base class, the Gacha scene
					// parameter is not cleared before the animation loads.
					var subScene = entryPoint.CurrentSubScene;
					if (subScene != null && subScene.Info == SubSceneInfo.GachaResult) {
						Transition.PopSubScene(SceneInfo.Gacha);
					}

					// Memo: doesn't have the gacha result when it's a gacha draw in order to show the gacha animation
					entryPoint.LoadSubScene(SubSceneInfo.GachaAnimation, gachaResultMemory);
				}),
				new System.Action<string, string>((string errorTitle, string errorMessage) => {
					// A failed draw only shows the error title and message.
					MessageDialog.Open(errorTitle, errorMessage);
				})
			);
		}

		/// <summary>
		/// 不正利用抑制抽選券使用ダイアログ
		/// </summary>
		protected void ShowSureUseNotFreeTicketDailog() {
			//有償SR抽選券用タグ
			string inlineTagTicket = LocaleDM.GetText("gacha", "gacha_point_inline_image_tag_sr");
			// The description format receives the ticket tag, gachaInfo.Cost and the prism tag as
			// its three arguments. Yes draws at once through OnConfirmedDraw, and No does nothing.
			string inlineTagCost = LocaleDM.GetText("item", "inline_prism");
			string description = string.Format(LocaleDM.GetText("gacha", "ui_View_Gacha_Ticket_Desc1"),
				inlineTagTicket, gachaInfo.Cost, inlineTagCost);
			ShowDailog(
				LocaleDM.GetText("gacha", "ui_View_Gacha_Ticket_title"),
				description,
				delegate {
					OnConfirmedDraw();
				}
			);
		}

		/// <summary>
		/// 不正利用抑制抽選券購入ダイアログ
		/// </summary>
		protected void ShowBuyNotFreeTicketDailog() {
			//有償SR抽選券用タグ
			string inlineTagTicket = LocaleDM.GetText("gacha", "gacha_point_inline_image_tag_sr");
			// Builds the same text as the use-ticket dialog, but Yes leads to the prism shortage
			// dialog instead of a draw.
			string inlineTagCost = LocaleDM.GetText("item", "inline_prism");
			string description = string.Format(LocaleDM.GetText("gacha", "ui_View_Gacha_Ticket_Desc1"),
				inlineTagTicket, gachaInfo.Cost, inlineTagCost);
			ShowDailog(
				LocaleDM.GetText("gacha", "ui_View_Gacha_Ticket_title"),
				description,
				delegate {
					ShowCrystalNotEnough();
				}
			);
		}

		/// <summary>
		/// プリズム足りなくてすまん
		/// </summary>
		protected void ShowCrystalNotEnough() {
			// The format receives only the prism tag. Yes opens the virtual money shop.
			string inlineTagCost = LocaleDM.GetText("item", "inline_prism");
			string description = string.Format(LocaleDM.GetText("gacha", "ui_View_Gacha_Ticket_Desc2"),
				inlineTagCost);
			ShowDailog(
				LocaleDM.GetText("gacha", "ui_View_Gacha_Ticket_title"),
				description,
				delegate {
					ShopDialog.Open(ProductCategory.VirtualMoney);
				}
			);
		}

		/// <summary>
		/// 抽選券足りなくてすまん
		/// </summary>
		protected void ShowNormalTicketNotEnough() {
			// The format receives only the ticket tag. Yes opens the gacha point shop.
			string inlineTagCost = LocaleDM.GetText("gacha", "gacha_point_inline_image_tag_ticket");
			string description = string.Format(LocaleDM.GetText("gacha", "ui_View_Gacha_Ticket_Desc3"),
				inlineTagCost);
			ShowDailog(
				LocaleDM.GetText("gacha", "ui_View_Gacha_Ticket_title"),
				description,
				delegate {
					ShopDialog.Open(ProductCategory.GachaPoint);
				}
			);
		}
			
		protected void ShowDailog(string title, string description, Action callback=null) {
			// Every dialog built here has Yes and No buttons with the shared Yes label. Only Yes
			// invokes the callback.
			var dialogAttribute = CommonDialog.DialogAttribute.YesButton;
			dialogAttribute |= CommonDialog.DialogAttribute.NoButton;
			var param = new CommonDialogItemBase.CustomDialogParameter {
				YesButtonText = LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawButton_7"),
			};

			MessageDialog.Open(title, description, param, dialogAttribute, delegate(CommonDialog.ButtonType buttonType, IMemory parameter) {
				if (buttonType == CommonDialog.ButtonType.Yes) {
					callback.NullSafeInvoke();
				}
			});
		}
	}
}
