/*
 * Displays an item's thumbnail with its background, an optional gray cover, a selection mark and
 * an amount label. ApplyItem requests the thumbnail and background textures together, then picks
 * the label: "selected of owned" when a selection amount is given, the plain owned count when the
 * item has one, or no label at all. The label's container is shown only while its text is
 * non-empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Penguin.DM;
using Penguin.Extends;

namespace Penguin.View.Common.Item
{
	public class ItemElement : AsyncImage
	{
		[SerializeField] protected RawImage background = null;
		[SerializeField] protected Image grayCover = null;	

		[SerializeField] private GameObject amountObject = null;
		[SerializeField] private GameObject frame = null;
		[SerializeField] private LocalizedText amount = null;
		[SerializeField] private GameObject selectedMark = null;


		public void ApplyItem(IItem item, int? selectAmount = null, bool grayOut = false, bool selected = false, bool pinkText = false)
		{
			if (item == null)
			{
				return;
			}

			// The order of the paths matters because LoadSuccess takes the second loaded texture
			// as the background.
			LoadImages(new string[] { item.ThumbnailAssetPath, item.ThumbnailBackgroundAssetPath });

			grayCover.gameObject.SetActive(grayOut);
			selectedMark.SetActive(selected);

			if (selectAmount.HasValue)
			{
				// An item with no amount uses 0 as the maximum, so a selection of 3 is shown
				// against 0.
				ChangeSelectAmount(selectAmount.Value, item.Amount ?? 0);
			}
			else if (item.Amount.HasValue)
			{
				ChangeAmount(item.Amount.Value);
			}
			else
			{
				HideAmountText();
			}

			amount.GetComponent<TextStyle>().FontColor = TextStyle.FontColorType.RGBFFFFFF;
			amount.GetComponent<TextStyle>().OutlineColor = pinkText ? TextStyle.OutlineColorType.Pink : TextStyle.OutlineColorType.Cyan;
		}

		public void ChangeAmount(int amount)
		{
			var text = LocaleDM.GetText("common", "ui_View_Common_Dialog_Item_2", amount);
			SetAmountText(text);
		}

		public void ChangeSelectAmount(int selectAmount, int maxAmount)
		{
			var text = LocaleDM.GetText("common", "ui_View_Common_Dialog_Item_1", selectAmount, maxAmount);
			SetAmountText(text);
		}

		public void SetSimpleVisual()
		{
			background.enabled = false;
			frame.SetActive(false);
		}

		public void HideAmountText()
		{
			SetAmountText(string.Empty);
		}


		protected override void LoadSuccess(System.Action success, Texture2D[] texs)
		{
			base.LoadSuccess(success, texs);
			// Index 1 matches the background path passed second in ApplyItem.
			background.texture = texs[1];
		}


		private void SetAmountText(string text)
		{
			amount.text = text;
			// Hiding the container on empty text is what lets HideAmountText remove the whole
			// label.
			amountObject.SetActive(!string.IsNullOrEmpty(text));
		}
	}
}
