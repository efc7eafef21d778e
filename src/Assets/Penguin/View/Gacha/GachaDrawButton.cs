/*
 * Runs one gacha draw button from setup through to the draw. Setup stores the group, gacha and
 * draw data, fills the label, price, pay icon and balloon, and sets whether the button can be
 * pressed. A click checks the pay amount first. If the player is short, a dialog offers the shop;
 * otherwise the click opens either an idol-select dialog or a draw-confirm dialog. The idol choice
 * feeds into the same confirm dialog, and a Yes there calls GachaTopDM.Draw, whose success
 * callback packs the result into a Memory and loads the animation sub-scene. BindEntryPoint must
 * be called before a successful draw completes, because that callback reads entryPoint.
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
using GachaResultCard = Penguin.DM.GachaResultDM.GachaResultCard;
using GachaGroup = Penguin.DM.GachaGroup;
using GachaSelectIdol = Penguin.DM.GachaSelectIdol;

namespace Penguin.View.Gacha {
	public class GachaDrawButton : ViewBase {
		[SerializeField]
		protected SimpleButton button;

		[SerializeField]
		protected LocalizedText label;

		[SerializeField]
		protected Image payTypeIcon;

		[SerializeField]
		protected GameObject billingLabel;

		[SerializeField]
		protected LocalizedText price;

		[SerializeField]
		protected GameObject balloon;

		[SerializeField]
		protected LocalizedText balloonText;

		/// <summary>
		/// These three fields are filled by Setup and read by every click handler and by
		/// IsClickable, so Setup must run before the button is clicked.
		/// </summary>
		protected GachaGroup gachaGroupInfo;
		protected Penguin.DM.Gacha gachaInfo;
		protected GachaDraw gachaDrawInfo;
		/// <summary>
		/// Set by BindEntryPoint. The draw success callback uses it to read the current sub-scene
		/// and to load the animation.
		/// </summary>
		protected EntryPoint entryPoint;

		/// <summary>
		/// A draw needs the draw data to report drawable and the group to be unexpired. Setup uses
		/// this for the button state, and the click handler checks it again so an earlier setup
		/// cannot start a draw once the condition fails.
		/// </summary>
		protected virtual bool IsClickable {
			get {
				return gachaDrawInfo.IsDrawable && !GachaTop.IsGachaExpired(gachaGroupInfo);
			}
		}

		public void BindEntryPoint(EntryPoint e) {
			entryPoint = e;
		}

		public virtual void Setup(GachaGroup gachaGroup, Penguin.DM.Gacha gacha, GachaDraw gachaDraw, bool isGachaResult = false) {
			gachaGroupInfo = gachaGroup;
			gachaInfo = gacha;
			gachaDrawInfo = gachaDraw;
			// The balloon shows only when the list has at least one entry, and only the first
			// entry's text is used. An empty list hides the balloon and leaves balloonText as it
			// was.
			balloon.SetActive(gachaDrawInfo.BalloonList.Count > 0);
			if (gachaDrawInfo.BalloonList.Count > 0) {
				balloonText.text = gachaDrawInfo.BalloonList[0].Text;
			}

			// Result screens refresh only the balloon. The label, price, icon and clickable state
			// keep their earlier values.
			if (isGachaResult) {
				return;
			}
			label.text = gachaDrawInfo.Name;
			billingLabel.SetActive(gachaGroupInfo.GachaPay.PayType == PayType.BillingSnsCoin);
			price.text = gachaDrawInfo.Cost.ToString();
			// The icon loads asynchronously, so payTypeIcon keeps its previous sprite until this
			// callback runs.
			AssetLoader.LoadAsync<Sprite>(gachaGroupInfo.GachaPay.IconAssetPath, (Sprite sprite) => {
				payTypeIcon.sprite = sprite;
			});
			button.Clickable = IsClickable;
		}

		protected override void OnAwake() {
			button.AddEvent(InputEventType.OnClick, OnClickDrawButton);
		}

		protected virtual void OnClickDrawButton() {
			if (!IsClickable) {
				return;
			}

			// A non-null shortage means the draw cannot be paid. The No button is added only when
			// ForwardToShop is set, but Yes opens the gacha point shop either way.
			var shortageInfo = GachaTopDM.ValidateGachaPayAmount(gachaGroupInfo, gachaDrawInfo);
			if (shortageInfo != null) {
				var dialogAttribute = CommonDialog.DialogAttribute.YesButton;
				if (shortageInfo.ForwardToShop) {
					dialogAttribute |= CommonDialog.DialogAttribute.NoButton;
				}
				MessageDialog.Open(shortageInfo.Title, shortageInfo.Description, new CommonDialogItemBase.CustomDialogParameter{
					YesButtonText = LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawButton_7"),
				}, dialogAttribute, delegate(CommonDialog.ButtonType buttonType, IMemory dialogParameter) {
					// 必要石が足りない場合はショップに遷移する
					if (buttonType == CommonDialog.ButtonType.Yes) {
						ShopDialog.Open(ProductCategory.GachaPoint);
					}
				});
				return;
			}

			// Gachas that need an idol choice open a full-screen selection first, and its result
			// returns through OnSelectIdol. Others go straight to the confirm dialog with no
			// selected idol.
			var parameter = new Memory();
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

		protected void OnSelectIdol(IMemory param)
		{
			// If the selection closes without a choice, nothing opens. Otherwise the same Memory
			// is passed on, so the chosen idol reaches OnConfirmedDraw under its key.
			var gachaSelectIdol = param.Get<GachaSelectIdol>(GachaIdolSelectDialogItem.GachaSelectIdolParamKey, null);

			if (gachaSelectIdol == null) {
				return;
			}

			var drawConfirm = GachaTopDM.GetGachaDrawConfirm(gachaGroupInfo, gachaInfo, gachaDrawInfo, gachaSelectIdol);
			param.Set(GachaDrawConfirmDialogItem.GachaDrawConfirmParamKey, drawConfirm);
			CommonDialog.Open(AssetPath.GachaDrawConfirmDialogItemPath, param, OnConfirmedDraw);
		}

		protected virtual void OnConfirmedDraw(CommonDialog.ButtonType type, IMemory parameter) {
			if (type != CommonDialog.ButtonType.Yes) {
				return;
			}

			// Null when the confirm dialog was reached without an idol selection.
			var selectIdol = parameter.Get<GachaSelectIdol>(GachaIdolSelectDialogItem.GachaSelectIdolParamKey, null);
			GachaTopDM.Draw(
			    gachaGroupInfo,
			    gachaInfo,
			    selectIdol,
			    new System.Action<GachaGroup, Penguin.DM.Gacha, List<GachaResultCard>>((GachaGroup gachaGroup, Penguin.DM.Gacha gacha, List<GachaResultCard> result) => {
					// Collects the group, gacha, selected idol, raw result and animation card list
					// for the animation sub-scene.
					var gachaResultMemory = new Memory();
					gachaResultMemory.Set(GachaResult.GachaGroupParamKey, gachaGroup);
					gachaResultMemory.Set(GachaResult.GachaParamKey, gacha);
					gachaResultMemory.Set(GachaIdolSelectDialogItem.GachaSelectIdolParamKey, selectIdol);
					gachaResultMemory.Set(GachaResult.GachaResultParamKey, result);
					gachaResultMemory.Set(GachaAnimation.GachaAnimationParamKey, GachaAnimationDM.GetGachaAnimationCardList(gachaGroup, result));

					// If a result sub-scene is showing, it is popped before the animation
					// sub-scene is loaded in its place.
					var subScene = entryPoint.CurrentSubScene;
					if (subScene != null && subScene.Info == SubSceneInfo.GachaResult) {
						Transition.PopSubScene(SceneInfo.Gacha);
					}

					Transition.SetSceneParam(SceneInfo.Gacha, null);
					// Memo: doesn't have the gacha result when it's a gacha draw in order to show the gacha animation
					entryPoint.LoadSubScene(SubSceneInfo.GachaAnimation, gachaResultMemory);
			    }),
			    new System.Action<string, string>((string errorTitle, string errorMessage) => {
					// A failed draw only shows the error title and message; the button's state is
					// left unchanged.
					MessageDialog.Open(errorTitle, errorMessage);
			    })
			);
		}
	}
}
