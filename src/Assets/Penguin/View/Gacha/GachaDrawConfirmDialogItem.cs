/*
 * Shows a yes/no confirmation dialog before a gacha draw, filled from a GachaDrawConfirm record
 * that the caller puts into the dialog's parameter memory under GachaDrawConfirmParamKey. Setup
 * pulls that record out and keeps it; Title and the body text read from it later, so Setup has to
 * run before either is used. OnOpen then copies the description and the four optional lines into
 * their views.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common.Dialog;
using Jackpot;
using GachaDrawConfirm = Penguin.DM.GachaTopDM.GachaDrawConfirm;

namespace Penguin.View.Gacha {
	public class GachaDrawConfirmDialogItem : CommonDialogItemBase {
		public static readonly string GachaDrawConfirmParamKey = "GachaDrawConfirmKey";

		[SerializeField]
		private TextView description;

		[SerializeField]
		private TextView idolSelectInfo;

		[SerializeField]
		private TextView warningText;

		[SerializeField]
		private TextView beforeAfterText;

		[SerializeField]
		private TextView beforeAfterDetailText;

		private GachaDrawConfirm gachaDrawConfirm;

		public override CommonDialog.DialogAttribute Attribute {
			get {
				return CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton;
			}
		}

		public override string Title {
			get {
				return gachaDrawConfirm.Title;
			}
		}

		public override SoundCueInfo YesButtonSE {
			get {
				return SoundDM.GetCueInfo(SoundEvent.CommonDecisionStart);
			}
		}

		public override void Setup(IMemory parameter) {
			base.Setup(parameter);
			// The record is looked up by the shared static key, so whoever opens this dialog must
			// store it under that same key.
			gachaDrawConfirm = parameter.Get<GachaDrawConfirm>(GachaDrawConfirmParamKey);
			Parameter = parameter;
		}

		public override void OnOpen() {
			base.OnOpen();
			SetupContent();
		}

		private void SetupContent() {
			description.Text = gachaDrawConfirm.Description;

			// The four optional lines are grouped so that one loop can show or hide each view
			// based on whether its text is present.
			var texts = new Dictionary<TextView, string>()
			{
				{idolSelectInfo, gachaDrawConfirm.IdolSelectInfo},
				{warningText, gachaDrawConfirm.WarningText},
				{beforeAfterText, gachaDrawConfirm.BeforeAfterText},
				{beforeAfterDetailText, gachaDrawConfirm.BeforeAfterDetailText},
			};

			foreach (var kvp in texts) {
				// A null or empty text hides its view rather than showing a blank line.
				if (string.IsNullOrEmpty(kvp.Value)) {
					kvp.Key.gameObject.SetActive(false);
					continue;
				}
				kvp.Key.Text = kvp.Value;
				// The view is turned back on explicitly, so its visibility always follows the
				// current text whatever state it was left in.
				kvp.Key.gameObject.SetActive(true);
			}
		}
	}
}
