/*
 * Shows a shop purchase failure dialog. Open packs the failure message into a Memory and opens the
 * dialog asset, and Setup reads the message back from it. Every message supplies the title and
 * body text. Only a VirtualMoneyLimitMessage also fills the detail block with an icon that loads
 * asynchronously and two amount texts.
 */
using UnityEngine;
using UnityEngine.UI;
using Jackpot;
using Jigbox.Components;
using Penguin.Loader;
using Penguin.DM;
using static Penguin.DM.ShopDM;
using Penguin.View.Common.Dialog;
using Penguin.Extends;

namespace Penguin.View.Common {
	public class ShopPurchaseFailureDialogItem : CommonDialogItemBase {
		/// <summary>
		/// Key that Open writes and Setup reads, so both sides use the same entry.
		/// </summary>
		static readonly string MessageKey = "MessageKey";

		/// <summary>
		/// Cached in Setup because Title is a property read by the dialog framework, not a value
		/// passed in.
		/// </summary>
		string title;
		[SerializeField]
		TextView messageText;
		[SerializeField]
		LocalizedText amountText;
		[SerializeField]
		GameObject detailAmount;
		[SerializeField]
		Image iconImage;
		[SerializeField]
		TextView detailAmountText;

		public override string Title {
			get {
				return title;
			}
		}

		public override CommonDialog.DialogAttribute Attribute {
			get {
				return CommonDialog.DialogAttribute.YesButton;
			}
		}

		public static void Open(IFailureMessage message) {
			var memory = new Memory();
			memory.Set<IFailureMessage>(MessageKey, message);
			CommonDialog.Open(AssetPath.ShopPurchaseFailureDialogItemPath, memory);
		}

		public override void Setup(IMemory parameter) {
			Parameter = parameter;

			var message = parameter.Get<IFailureMessage>(MessageKey);

			title = message.Title;
			messageText.Text = message.Message;

			// Any other IFailureMessage type gives null here and takes the early return, so the
			// detail block stays hidden and its fields are left untouched.
			var limitMessage = message as VirtualMoneyLimitMessage;
			if (limitMessage == null) {
				detailAmount.SetActive(false);
				return;
			}

			detailAmount.SetActive(true);
			// The sprite is assigned in the callback, so the icon can appear after the rest of the
			// dialog is shown.
			AssetLoader.LoadAsync<Sprite>(limitMessage.ThumbnailPath, sprite => {
				iconImage.sprite = sprite;
			});
			amountText.text = limitMessage.Amount.ToString();

			detailAmountText.Text = limitMessage.DetailAmount;
		}
	}
}
