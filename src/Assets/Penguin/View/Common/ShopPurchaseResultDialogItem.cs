/*
 * Shows the result dialog after a shop purchase. Open turns a BuyMessage into a Memory, and
 * CreateParameter has overloads that store the title and message, plus either an in-money warning
 * or a before/after pair. An optional bonus warning and a close callback are then added. OnAwake
 * hides every optional element, and Setup turns on only those it has content for. OnClose runs the
 * stored callback.
 */
using static Penguin.DM.ShopDM;
using Jigbox.Components;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using System;
using Jackpot;
using UnityEngine;

namespace Penguin.View.Common {
	public class ShopPurchaseResultDialogItem : CommonDialogItemBase {
		private static readonly string TitleKey = "TitleKey";
		private static readonly string MessageKey = "MessageKey";
		private static readonly string BonusWarningMessageKey = "BonusWarningMessageKey";
		private static readonly string InMoneyWarningMessageKey = "InMoneyWarningMessageKey";
		private static readonly string BeforeAmountKey = "BeforeAmountKey";
		private static readonly string AfterAmountKey = "AfterAmountKey";
		/// <summary>
		/// The key's string differs from the field name, so search for "ResultCloseCallbackKey"
		/// when tracing this entry.
		/// </summary>
		private static readonly string CloseCallbackKey = "ResultCloseCallbackKey";

		[SerializeField]
		private LocalizedText messageText;

		[SerializeField]
		private LocalizedText inMoneyWarningMessageText;

		[SerializeField]
		private LocalizedText bonusWarningMessageText;

		[SerializeField]
		private TextView beforeAmountText;

		[SerializeField]
		private TextView afterAmountText;

		[SerializeField]
		private GameObject diffFrame;

		/// <summary>
		/// Taken from the parameter in Setup so OnClose can run it. It may be null when Open was
		/// called without a callback.
		/// </summary>
		private Action closeCallback;

		public override string Title {
			get {
				return Parameter.Get<string>(TitleKey);
			}
		}

		public override CommonDialog.DialogAttribute Attribute {
			get {
				return CommonDialog.DialogAttribute.YesButton;
			}
		}

		/// <summary>
		/// The in-money warning takes priority over the amount change. When the warning is
		/// non-empty, ChangeElements are ignored and no before/after amounts are stored. Only the
		/// first change element is used: with three elements, only ChangeElements[0].BeforeText and
		/// AfterText reach the dialog.
		/// </summary>
		public static void Open(BuyMessage buyMessage, Action closeCallback = null) {
			IMemory parameter;
			if (!string.IsNullOrEmpty(buyMessage.InMoneyWarningMessage)) {
				parameter = CreateParameter(buyMessage.Title, buyMessage.Message, buyMessage.InMoneyWarningMessage);
			} else {
				if(buyMessage.ChangeElements.Count > 0) {
					parameter = CreateParameter(buyMessage.Title, buyMessage.Message, buyMessage.ChangeElements[0].BeforeText, buyMessage.ChangeElements[0].AfterText);
				} else {
					parameter = CreateParameter(buyMessage.Title, buyMessage.Message);
				}
            }

			// Stored only when non-empty, so Setup finds no entry and leaves the bonus text
			// hidden.
			if (!string.IsNullOrEmpty(buyMessage.BonusWarningMessage)) {
				parameter.Set(BonusWarningMessageKey, buyMessage.BonusWarningMessage);
			}
			// Always stored, even when null. OnClose relies on NullSafeInvoke for the null case.
			parameter.Set(CloseCallbackKey, closeCallback);
			CommonDialog.Open(AssetPath.ShopPurchaseResultDialogItemPath, parameter);
		}

		public override void Setup(IMemory parameter) {
			Parameter = parameter;
			closeCallback = parameter.Get<Action>(CloseCallbackKey);

			var bonusWarningMessage = parameter.Get<string>(BonusWarningMessageKey);
			if(!string.IsNullOrEmpty(bonusWarningMessage)) {
				bonusWarningMessageText.text = bonusWarningMessage;
				bonusWarningMessageText.gameObject.SetActive(true);
			}

			messageText.text = parameter.Get<string>(MessageKey);
			messageText.gameObject.SetActive(true);

			var inMoneyWarningMessage = parameter.Get<string>(InMoneyWarningMessageKey);
			// Returning here skips the amount texts, so diffFrame keeps the hidden state that
			// OnAwake set.
			if (!string.IsNullOrEmpty(inMoneyWarningMessage)) {
				inMoneyWarningMessageText.text = inMoneyWarningMessage;
				inMoneyWarningMessageText.gameObject.SetActive(true);
				return;
			}

			var beforeAmount = parameter.Get<string>(BeforeAmountKey);
			var afterAmount = parameter.Get<string>(AfterAmountKey);
			beforeAmountText.Text = parameter.Get<string>(BeforeAmountKey);
			afterAmountText.Text = parameter.Get<string>(AfterAmountKey);
			// The before/after frame appears only when both amounts were stored. The message-only
			// and warning paths leave them unset.
			diffFrame.SetActive(beforeAmountText.Text != null && afterAmountText.Text != null);
		}

		public override void OnClose() {
			closeCallback.NullSafeInvoke();
		}

		/// <summary>
		/// Every optional element starts hidden. Setup enables only those it fills, so a reused or
		/// freshly loaded dialog shows no stale sections.
		/// </summary>
		protected override void OnAwake() {
			bonusWarningMessageText.gameObject.SetActive(false);
			messageText.gameObject.SetActive(false);
			inMoneyWarningMessageText.gameObject.SetActive(false);
			diffFrame.SetActive(false);
		}

		private static IMemory CreateParameter(string title, string message) {
			var memory = new Memory();
			memory.Set(TitleKey, title);
			memory.Set(MessageKey, message);
			return memory;
		}

		private static IMemory CreateParameter(string title, string message,
		                                       string inMoneyWarningMessage) {
			var memory = new Memory();
			memory.Set(TitleKey, title);
			memory.Set(MessageKey, message);
			memory.Set(InMoneyWarningMessageKey, inMoneyWarningMessage);
			return memory;
		}

		private static IMemory CreateParameter(string title, string message,
		                                       string beforeAmount, string afterAmount) {
			var memory = new Memory();
			memory.Set(TitleKey, title);
			memory.Set(MessageKey, message);
			memory.Set(BeforeAmountKey, beforeAmount);
			memory.Set(AfterAmountKey, afterAmount);
			return memory;
		}
    }
}
