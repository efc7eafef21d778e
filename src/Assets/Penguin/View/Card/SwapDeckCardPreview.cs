/*
 * Shows one card's side of the swap dialog: its thumbnail, its total and three attribute abilities
 * with change arrows, and its skill texts. OnAwake creates the thumbnail from a prefab, sizes it
 * to the container and disables its button. SetValueObject must come after that, because it fills
 * the thumbnail and then compares against the before info when one is given.
 */
using UnityEngine;
using UnityEngine.UI;
using Penguin.View.Common.Card;
using Jigbox.Components;
using Penguin.Loader;
using Penguin.DM;

namespace Penguin.View.Card
{
    public class SwapDeckCardPreview : ViewBase
    {
		[SerializeField]
		Transform thumbnailContainer;

		[SerializeField]
		TextView skillDetail;

		[SerializeField]
		TextView centerSkillDetail;

		[SerializeField]
		Extends.LocalizedText totalAbilityText;

		[SerializeField]
		SwapArrow totalArrow;

		[SerializeField]
		Extends.LocalizedText attribute1AbilityText;

		[SerializeField]
		SwapArrow attribute1Arrow;

		[SerializeField]
		Extends.LocalizedText attribute2AbilityText;

		[SerializeField]
		SwapArrow attribute2Arrow;

		[SerializeField]
		Extends.LocalizedText attribute3AbilityText;

		[SerializeField]
		SwapArrow attribute3Arrow;

		/// <summary>
		/// Created in OnAwake; SetValueObject depends on it already existing.
		/// </summary>
		Common.Card.CardThumbnail thumbnail;

		public void SetValueObject(CardSwapInfo info, bool isCenterCard, CardSwapInfo beforeCardInfo = null)
		{
			thumbnail.ApplyValueObject(CardThumbnailObject.Generate(info.Thumbnail, CardThumbnailPattern.Basic), false, false);

			SetParameter(beforeCardInfo, info);

			// A null skill detail shows as empty, while the leader skill text is assigned as
			// given.
			skillDetail.Text = info.SkillDetail ?? string.Empty;
			centerSkillDetail.Text = info.LeaderSkillDetail;
			// The parent is toggled so the whole center skill panel hides for non-leader slots.
			centerSkillDetail.transform.parent.gameObject.SetActive(isCenterCard);
		}

		protected override void OnAwake()
		{
			var prefab = AssetLoader.Load<GameObject>(AssetPath.CardThumbnailPath);
			var instance = Instantiate(prefab);
			thumbnail = instance.GetComponent<Common.Card.CardThumbnail>();
			thumbnail.transform.SetParent(thumbnailContainer, false);

			thumbnail.EnbaleButton(false);

			var rt = instance.transform as RectTransform;
			// Copies the container's size so the thumbnail fills it exactly.
			rt.sizeDelta = (thumbnailContainer as RectTransform).sizeDelta;
		}

		void SetParameter(CardSwapInfo beforeCard, CardSwapInfo afterCard)
		{
			//初期値がnullの場合はafterと同じが入る
			if (beforeCard == null)
			{
				// Comparing the after values with themselves hides both arrows; for example a
				// total of 1200 against 1200 shows neither arrow.
				beforeCard = afterCard;
			}

			//表示
			totalAbilityText.text = afterCard.TotalAbility.ToString();
			attribute1AbilityText.text = afterCard.Ability1.ToString();
			attribute2AbilityText.text = afterCard.Ability2.ToString();
			attribute3AbilityText.text = afterCard.Ability3.ToString();

			//矢印表示
			totalArrow.ShowArrow(beforeCard.TotalAbility, afterCard.TotalAbility);
			attribute1Arrow.ShowArrow(beforeCard.Ability1, afterCard.Ability1);
			attribute2Arrow.ShowArrow(beforeCard.Ability2, afterCard.Ability2);
			attribute3Arrow.ShowArrow(beforeCard.Ability3, afterCard.Ability3);
		}
	}
}
