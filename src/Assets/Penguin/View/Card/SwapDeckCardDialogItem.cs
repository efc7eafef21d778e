/*
 * Confirms replacing a deck card, showing the current card and the replacement side by side.
 * GetDialogParameter packs the two cards and a change callback, and OnOpen reads them back and
 * asks DeckCardDM for before and after previews. Yes saves the swap, and the dialog closes only
 * through the save's completion callback. The change callback runs on close unless No cleared it
 * first.
 */
using System;
using UnityEngine;
using Penguin.Loader;
using Penguin.View.Common.Dialog;
using Jackpot;
using Penguin.DM;
using Penguin.DM.Dbapi;

namespace Penguin.View.Card
{
	public class SwapDeckCardDialogItem : CommonDialogItemBase
	{
		static readonly string CurrentDeckCardKey = "currentDeckCard";
		static readonly string ReplaceCardKey = "replaceCard";
		static readonly string ChangeActionKey = "ChangeAction";

		[SerializeField]
		SwapDeckCardPreview beforePreview;

		[SerializeField]
		SwapDeckCardPreview afterPreview;

		DeckCard currentDeckCard;
		CardThumbnail replaceCard;

		IMemory initialParameter;

		Action onChange;

		public override CommonDialog.DialogAttribute Attribute
		{
			get
			{
				return CommonDialog.YesNoDialogAttribute | CommonDialog.DialogAttribute.HorizonLarge;
			}
		}

		public override string Title
		{
			get
			{
				return LocaleDM.GetText("card", "ui_View_Card_DialogItem_SwapDeckCardDialogItem_1");
			}
		}

		public static IMemory GetDialogParameter(DeckCard currentDeckCard, CardThumbnail replaceCard, Action onChange)
		{
			var param = new Jackpot.Memory();
			param.Set(CurrentDeckCardKey, currentDeckCard);
			param.Set(ReplaceCardKey, replaceCard);
			param.Set(ChangeActionKey, onChange);
			return param;
		}

		public override void Setup(IMemory parameter)
		{
			this.initialParameter = parameter;
		}

		public override void OnOpen()
		{
			this.currentDeckCard = initialParameter.Get<DeckCard>(CurrentDeckCardKey);
			this.replaceCard = initialParameter.Get<CardThumbnail>(ReplaceCardKey);
			this.onChange = initialParameter.Get<Action>(ChangeActionKey);

			var info = DeckCardDM.GetCardSwapPreview(currentDeckCard, replaceCard);

			//センターかどうか
			var isCenterCard = this.currentDeckCard.UserDeckCardIndexId == Constant.DeckLeaderCardIndexId;

			//比較なしモードとして表示
			beforePreview.SetValueObject(info.Before, isCenterCard);

			//比較ありモードとして表示
			afterPreview.SetValueObject(info.After, isCenterCard, info.Before);
		}

		public override void OnClose()
		{
			// Runs on every close path except after OnNo, which sets it to null.
			this.onChange.NullSafeInvoke();
		}

		public override void OnYes()
		{
			// base.OnYes is passed as the completion callback, so the dialog stays open until the
			// save reports back.
			DeckCardDM.SaveDeckCard(currentDeckCard, replaceCard, base.OnYes);
		}

		public override void OnNo()
		{
			//キャンセル時はSwap可否チェックを実行しない
			onChange = null;
			base.OnNo();
		}
	}
}
