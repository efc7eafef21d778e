/*
 * Draws the deck's ability gauge. Five rank markers run from D up to S, each pushed above the rank
 * below it. A shader gauge is split into coloured segments for total performance, attribute,
 * event, chara and skill bonuses. Each bonus is converted to gauge units. The running sums become
 * the start thresholds of the segments, and the grand total becomes the filled value.
 */
using Jigbox.Components;
using Penguin.DM;
using UnityEngine;

namespace Penguin.View.LivePrepare
{
	public class LiveAbilityIndicator : ViewBase
	{
		private const float MinInterval = 0.05f;

		[SerializeField]
		private Gauge targetS;
		[SerializeField]
		private Gauge targetA;
		[SerializeField]
		private Gauge targetB;
		[SerializeField]
		private Gauge targetC;
		[SerializeField]
		private Gauge targetD;

		[SerializeField]
		private Color totalPerformanceColor;
		[SerializeField]
		private Color attributeBonusColor;
		[SerializeField]
		private Color eventBonusColor;
		[SerializeField]
		private Color charaBonusColor;
		[SerializeField]
		private Color skillBonusColor;

		private float gaugePositionX;
		private float gaugeWidth;
		[SerializeField]
		private Material gaugeMaterial;

		public void Setup(LiveDeckSelectDM.LiveDeckSelectDetail deckSelectDetail)
		{
			// Ranks are set bottom-up so each AdjustInterval call sees the final value of the rank
			// below. For example, D at 0.30 and a raw C of 0.32 puts C at 0.35.
			targetD.Value = LiveDeckSelectDM.GetAbilityGaugeValue(deckSelectDetail, deckSelectDetail.RankDScore);
			targetC.Value = AdjustInterval(LiveDeckSelectDM.GetAbilityGaugeValue(deckSelectDetail, deckSelectDetail.RankCScore), targetD.Value);
			targetB.Value = AdjustInterval(LiveDeckSelectDM.GetAbilityGaugeValue(deckSelectDetail, deckSelectDetail.RankBScore), targetC.Value);
			targetA.Value = AdjustInterval(LiveDeckSelectDM.GetAbilityGaugeValue(deckSelectDetail, deckSelectDetail.RankAScore), targetB.Value);
			targetS.Value = AdjustInterval(LiveDeckSelectDM.GetAbilityGaugeValue(deckSelectDetail, deckSelectDetail.RankSScore), targetA.Value);

			gaugePositionX = 3F;
			gaugeWidth = (transform as RectTransform).sizeDelta.x - gaugePositionX * 2f;

			var basic = LiveDeckSelectDM.GetAbilityGaugeValue(deckSelectDetail, deckSelectDetail.CardTotalAbility);
			var attribute = LiveDeckSelectDM.GetAbilityGaugeValue(deckSelectDetail, deckSelectDetail.AttributeMatchingBonus);
			var eventBonus = LiveDeckSelectDM.GetAbilityGaugeValue(deckSelectDetail, deckSelectDetail.EventBonus);
			var chara = LiveDeckSelectDM.GetAbilityGaugeValue(deckSelectDetail, deckSelectDetail.IdolMatchingBonus);

			var skill = LiveDeckSelectDM.GetAbilityGaugeValue(deckSelectDetail, deckSelectDetail.SkillBonus);

			var Total = basic + attribute + eventBonus + chara + skill;

			// Each threshold is the sum of the segments before it, paired index by index with
			// colors. For example, basic 0.4 and attribute 0.1 place the attribute colour from 0.4
			// to 0.5.
			var thresholds = new float[] {
				0f, basic, basic + attribute, basic + attribute + eventBonus, basic + attribute + eventBonus + chara };

			var colors = new Color[] { totalPerformanceColor, attributeBonusColor, eventBonusColor, charaBonusColor, skillBonusColor };

			gaugeMaterial.SetColorArray("_ColorArray", colors);
			gaugeMaterial.SetFloatArray("_ThresholdArray", thresholds);
			gaugeMaterial.SetFloat("_Value", Total);
		}

		private float AdjustInterval(float targetRank, float underRank)
		{
			// Returns the larger of the raw value and underRank plus 0.05, so a marker is never
			// within 0.05 of the one below.
			return Mathf.Max(targetRank, underRank + MinInterval);
		}
	}
}
