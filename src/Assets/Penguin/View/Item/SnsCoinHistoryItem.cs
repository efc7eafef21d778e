/*
 * Fills one coin-history row from a VirtualMoneyHistoryItem: Setup copies the name and amount
 * text, shows the rounded corner pieces only on the first or last cell of a group, and paints both
 * background halves the same colour, table gray or white, so callers can alternate row shading.
 */
using Jigbox.Components;
using UnityEngine;
using UnityEngine.UI;
using Penguin.DM;
using Penguin.Extends;

namespace Penguin.View.Item
{
	/// <summary>
	/// コイン履歴の1件表示を行います。
	/// </summary>
	public class SnsCoinHistoryItem : ViewBase
	{
		[SerializeField]
		private TextView itemName = null;

		[SerializeField]
		private TextView itemAmount = null;

		[SerializeField]
		private GameObject cellTopLeftCorner = null;

		[SerializeField]
		private GameObject cellTopRightCorner = null;

		[SerializeField]
		private GameObject cellBottomLeftCorner = null;

		[SerializeField]
		private GameObject cellRightBottomCorner = null;

		[SerializeField]
		private Image cellRightBackground = null;

		[SerializeField]
		private Image cellLeftBackground = null;

		public void Setup(ItemListDM.VirtualMoneyHistoryItem historyInfo, bool isFirstCell, bool isLastCell, bool isGray)
		{
			this.itemName.Text = historyInfo.Name;
			this.itemAmount.Text = historyInfo.Amount;
			
			// A group of one row passes true for both flags, so all four corners are shown.
			this.cellTopLeftCorner.SetActive(isFirstCell);
			this.cellTopRightCorner.SetActive(isFirstCell);
			this.cellBottomLeftCorner.SetActive(isLastCell);
			this.cellRightBottomCorner.SetActive(isLastCell);

			var col = isGray ? UIColor.ColorType.TableGray.GetColor() : Color.white;
			this.cellLeftBackground.color = col;
			this.cellRightBackground.color = col;
		}
	}
}
