/*
 * Shows the next event live: its bonus label, card ability icon and jacket image, all read from
 * GetNextLive in Setup. The info and reward buttons are wired in OnAwake. Each one reads the next
 * live again when pressed and opens a common dialog with it, and the reward dialog is also given
 * the chosen event difficulty.
 */
using Jigbox.Delegatable;
using Penguin.DM.Dbapi;
using static Penguin.DM.LiveEventDM;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using Penguin.View.LivePrepare;
using UnityEngine;

namespace Penguin.View.LiveEvent
{
	public class MusicInfo : ViewBase
	{
		[SerializeField]
		SimpleButton infoButton = null;
		[SerializeField]
		SimpleButton rewardButton = null;
		[SerializeField]
		GameObject bonusIcon = null;
		[SerializeField]
		Jigbox.Components.TextView bonusLabel = null;
		[SerializeField]
		GameObject[] cardAbilityTypes = null;
		[SerializeField]
		Jacket jacket = null;

		public void Setup()
		{
			var liveEventInfo = GetNextLive();
			UpdateBonus(liveEventInfo.LiveBonus);
			UpdateCardAbilityType(liveEventInfo.Ability);

			// The previous image path is cleared before the new one is applied and the jacket
			// effect is played.
			ClearJacket();
			this.jacket.ApplyImagePath(liveEventInfo.JacketImageAssetPath);
			this.jacket.PlayEffect();
		}

		public void ClearJacket()
		{
			this.jacket.ClearImagePath();
		}
		#region OverrideMethod
		protected override void OnAwake()
		{
			this.infoButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickMusicInfoButton);
			this.rewardButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickRewardButton);
		}
		#endregion

		#region Private Method
		void UpdateBonus(string bonus)
		{
			// The bonus icon is shown only for a non-empty bonus, while the label is set even when
			// it is empty.
			bonusIcon.SetActive(!string.IsNullOrEmpty(bonus));
			bonusLabel.Text = bonus;
		}

		/// <summary>
		/// cardAbilityTypes is indexed by ability, with Ability1 at 0, Ability2 at 1 and Ability3
		/// at 2, so it needs at least three entries. Every icon is hidden first, so null or any
		/// other value leaves none shown.
		/// </summary>
		void UpdateCardAbilityType(CardAbilityType? cardAbility)
		{
			foreach (var ability in this.cardAbilityTypes)
			{
				ability.SetActive(false);
			}

			if (cardAbility == null)
			{
				return;
			}

			switch (cardAbility)
			{
				case CardAbilityType.Ability1:
					this.cardAbilityTypes[0].SetActive(true);
					break;
				case CardAbilityType.Ability2:
					this.cardAbilityTypes[1].SetActive(true);
					break;
				case CardAbilityType.Ability3:
					this.cardAbilityTypes[2].SetActive(true);
					break;
			}
		}

		private void OnClickMusicInfoButton()
		{
			var parameter = LiveInfoDialogItem.CreateParameter(GetNextLive());
			CommonDialog.Open(AssetPath.LiveInfoDialogItemPath, parameter);
		}

		private void OnClickRewardButton()
		{
			var parameter = LiveRewardDialogItem.CreateParameter(GetNextLive(), GetEventDifficulty());
			CommonDialog.Open(AssetPath.LiveRewardDialogItemPath, parameter);
		}
		#endregion
	}
}
