/*
 * Lets the player choose a card-ability filter and a live-attribute filter, then saves an
 * automatically organized deck for a given deck index. OpenDialog packs the deck index and a
 * callback into a memory that Setup stores as Parameter and OnYes reads back.
 */
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using System;
using UnityEngine;

namespace Penguin.View.Common.Dialog
{
	public class RecommandDialogItem : CommonDialogItemBase
	{
		public static void OpenDialog(int deckIndex, Action<Deck> callback)
		{
			var memory = new Jackpot.Memory();
			memory.Set<int>(DeckIndexParamKey, deckIndex);
			memory.Set<Action<Deck>>(DeckCallbackKey, callback);
			CommonDialog.Open(AssetPath.RecommandDialogItemPath, memory);
		}

		[SerializeField]
		private ToggleGroup cardAbilityToggleGroup = null;

		[SerializeField]
		private ToggleGroup liveAttributeToggleGroup = null;

		private static readonly string RecommandedDialogParamKey = "RecommandedDialogParamKey";
		private static readonly string DeckIndexParamKey = "DeckIndexParamKey";
		private static readonly string DeckCallbackKey = "DeckCallbackKey";

		public override CommonDialog.DialogAttribute Attribute
		{
			get { return CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton | CommonDialog.DialogAttribute.YellowFrame; }
		}

		public override string Title
		{
			get { return LocaleDM.GetText("common", "ui_View_Common_DialogItem_RecommandDialogItem_1"); }
		}

		public override void Setup(Jackpot.IMemory parameter)
		{
			this.Parameter = parameter;
		}

		public override void OnYes()
		{
			// Toggle index 0 means no filter and becomes null, and any other index is cast
			// straight to the enum, for example index 2 becomes (CardAbilityType)2, so toggle
			// order has to match the enum values.
			CardAbilityType? cardAbilityType = (cardAbilityToggleGroup.ActiveToggleIndex == 0) ? (CardAbilityType?)null : (CardAbilityType?)this.cardAbilityToggleGroup.ActiveToggleIndex;
			LiveAttribute ? liveAttribute = (liveAttributeToggleGroup.ActiveToggleIndex == 0) ? (LiveAttribute?)null : (LiveAttribute?)this.liveAttributeToggleGroup.ActiveToggleIndex;
			int deckIndex = Parameter.Get<int>(DeckIndexParamKey);
			Action<Deck> callback = Parameter.Get<Action<Deck>>(DeckCallbackKey);
			DeckCardDM.SaveAutoOrganizedDeck(
				Parameter.Get<int>(DeckIndexParamKey),
				cardAbilityType,
				liveAttribute,
				deck => {
					// The caller's callback gets the saved deck before base.OnYes runs, and both
					// wait until the save reports back.
					callback.NullSafeInvoke(deck);
					base.OnYes();
				});
		}
	}
}
