/*
 * Shows a dialog with the ability and bonus breakdown of one deck for one live. The opener builds
 * the parameter with CreateParam, and Setup reads the detail and live id back under the same keys.
 * OnOpen then fills the labels, and the live header is drawn without a difficulty icon.
 */
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.View.Common.Dialog;

namespace Penguin.View.LivePrepare
{
	public class LiveDeckSelectDetailDialogItem : CommonDialogItemBase
	{
		/// <summary>
		/// Both keys are written by CreateParam and read by Setup, so a parameter built another way
		/// lacks them.
		/// </summary>
		private static readonly string DeckParamKey = "DeckParamKey";

		private static readonly string LiveIdKey = "LiveIdKey";

		[UnityEngine.SerializeField]
		private LiveInfo liveInfo;

		[UnityEngine.SerializeField]
		private LocalizedText singer;

		[UnityEngine.SerializeField]
		private LocalizedText unitAbilityTotal;

		[UnityEngine.SerializeField]
		private LocalizedText targetScore;

		[UnityEngine.SerializeField]
		private LocalizedText abilityTotal;

		[UnityEngine.SerializeField]
		private LocalizedText ability1;

		[UnityEngine.SerializeField]
		private LocalizedText ability2;

		[UnityEngine.SerializeField]
		private LocalizedText ability3;

		[UnityEngine.SerializeField]
		private LocalizedText attributeBonus;

		[UnityEngine.SerializeField]
		private LocalizedText idolBonus;

		[UnityEngine.SerializeField]
		private LocalizedText eventBonus;

		[UnityEngine.SerializeField]
		private LocalizedText skillBonus;

		[UnityEngine.SerializeField]
		private LiveAbilityIndicator abilityIndicator;

		private LiveDeckSelectDM.LiveDeckSelectDetail deckDetail;

		private int liveId;

		public override CommonDialog.DialogAttribute Attribute
		{
			get
			{
				// Combines a close button with the large horizontal layout.
				return CommonDialog.DialogAttribute.CloseButton | CommonDialog.DialogAttribute.HorizonLarge;
			}
		}

		public override string Title
		{
			get
			{
				return LiveDeckSelectDM.GetLiveDeckSelectDetailDialogTitle();
			}
		}

		public static Jackpot.IMemory CreateParam(LiveDeckSelectDM.LiveDeckSelectDetail detail, int liveId)
		{
			Jackpot.Memory memory = new Jackpot.Memory();
			memory.Set(DeckParamKey, detail);
			memory.Set(LiveIdKey, liveId);
			return memory;
		}

		public override void Setup(Jackpot.IMemory parameter)
		{
			base.Setup(parameter);
			// Expects a Memory produced by CreateParam.
			deckDetail = parameter.Get<LiveDeckSelectDM.LiveDeckSelectDetail>(DeckParamKey);
			liveId = parameter.Get<int>(LiveIdKey);
		}

		public override void OnOpen()
		{
			base.OnOpen();
			// Labels are filled on open, after Setup has stored the detail and live id.
			SetupContent();
		}

		private void SetupContent()
		{
			// The one-argument overload hides the difficulty icon.
			liveInfo.Setup(liveId);
			// The singer label is hidden when the singer is null or empty.
			bool flag = !string.IsNullOrEmpty(deckDetail.SelectMusicDetail.Singer);
			((UnityEngine.Component)singer).gameObject.SetActive(flag);
			if (flag)
			{
				singer.text = LiveDeckSelectDM.GetSingerString(deckDetail.SelectMusicDetail.Singer);
			}
			unitAbilityTotal.text = deckDetail.TotalAbility.ToString();
			targetScore.text = deckDetail.RankSScore.ToString();
			abilityTotal.text = deckDetail.CardTotalAbility.ToString();
			ability1.text = deckDetail.CardAbilities[CardAbilityType.Ability1].ToString();
			ability2.text = deckDetail.CardAbilities[CardAbilityType.Ability2].ToString();
			ability3.text = deckDetail.CardAbilities[CardAbilityType.Ability3].ToString();
			attributeBonus.text = deckDetail.AttributeMatchingBonus.ToString();
			idolBonus.text = deckDetail.IdolMatchingBonus.ToString();
			eventBonus.text = deckDetail.EventBonus.ToString();
			skillBonus.text = deckDetail.SkillBonus.ToString();
			abilityIndicator.Setup(deckDetail);
		}
	}
}
