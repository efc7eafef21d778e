/*
 * Fills the drop rate dialog header from one GachaDrop, copying its gacha name, lottery rule,
 * rarity rate, limitation and card list title into the matching text fields. The restriction block
 * is shown only when the limitation description is non-empty, though its title and description are
 * assigned either way.
 */
using UnityEngine;
using Jigbox.Components;
using Jackpot;
using Penguin.Extends;
using GachaDrop = Penguin.DM.GachaTopDM.GachaDrop;

namespace Penguin.View.Gacha {
	public class GachaDropRateDialogHeader : ViewBase {
		[SerializeField]
		private LocalizedText gachaName;

		[SerializeField]
		private LocalizedText ruleTitle;

		[SerializeField]
		private LocalizedText ruleDescription;

		[SerializeField]
		private LocalizedText rateTitle;

		[SerializeField]
		private LocalizedText rateDescription;
		
		[SerializeField]
		private GameObject restrictionNode;

		[SerializeField]
		private LocalizedText restrictionTitle;

		[SerializeField]
		private TextView restrictionDescription;

		[SerializeField]
		private LocalizedText cardListHeader;

		public void Setup(GachaDrop gachaDrop) {
			gachaName.text = gachaDrop.GachaName;
			ruleTitle.text = gachaDrop.LotteryRuleTitle;
			ruleDescription.text = gachaDrop.LotteryRuleDescription;
			rateTitle.text = gachaDrop.RarityRateTitle;
			rateDescription.text = gachaDrop.RarityRateDescription;

			// A null or empty limitation description hides the whole restriction node.
			restrictionNode.SetActive(!string.IsNullOrEmpty(gachaDrop.LimitationDescription));
			restrictionTitle.text = gachaDrop.LimitationTitle;
			restrictionDescription.Text = gachaDrop.LimitationDescription;

			cardListHeader.text = gachaDrop.CardListTitle;
		}
	}
}
