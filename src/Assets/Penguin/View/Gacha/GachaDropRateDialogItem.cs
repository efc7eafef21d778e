/*
 * Lists gacha drop rates in a dialog as one virtualized vertical list, with cells made from
 * cardTemplate and filled on demand. Setup reads the GachaDrop record from parameter memory and
 * passes it to the header. OnOpen sizes the list, and UpdateCell maps each flat index to a rarity
 * group. OnClose clears the cells again.
 */
using UnityEngine;
using System;
using System.Linq;
using Jigbox.Components;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using Jackpot;
using GachaDrop = Penguin.DM.GachaTopDM.GachaDrop;

namespace Penguin.View.Gacha {
	public class GachaDropRateDialogItem : CommonDialogItemBase {
		public static readonly string GachaDropParamKey = "GachaDropKey";

		[SerializeField]
		private FixedAreaListViewVertical fixedAreaListViewVertical;

		[SerializeField]
		private GachaDropRateDialogHeader gachaDropRateDialogHeader;

		[SerializeField]
		private GameObject cardTemplate;

		private GachaDrop gachaDrop;

		public override CommonDialog.DialogAttribute Attribute {
			get {
				return CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.HorizonLarge;
			}
		}

		public override string Title {
			get {
				return gachaDrop.Title;
			}
		}

		public override void Setup(IMemory parameter) {
			base.Setup(parameter);
			gachaDrop = parameter.Get<GachaDrop>(GachaDropParamKey);
			gachaDropRateDialogHeader.Setup(gachaDrop);
		}

		public override void OnOpen() {
			// see GachaDropRateDialogItem.UpdateCell
			var cardCount = gachaDrop.RarityList.Sum(m => {
				return m.CardList.Count;
			}) + gachaDrop.RarityList.Count * 2 - 1;
			fixedAreaListViewVertical.VirtualCellCount = cardCount;
			fixedAreaListViewVertical.FillCells(GenerateCellObject);
		}

		public override void OnClose() {
			Cleanup();
		}

		protected override void OnAwake() {
			// UpdateCell is registered by name, so renaming that method breaks cell filling.
			fixedAreaListViewVertical.OnUpdateCellDelegates.Add(this, "UpdateCell", null, 0);
		}

		private GameObject GenerateCellObject() {
			var cell = Instantiate(cardTemplate);
			cell.SetActive(true);
			return cell;
		}

		private void UpdateCell(GameObject gameObject, int index) {
			var cell = gameObject.GetComponent<GachaCardDropRateCell>();

			var rarityIndex = 0;
			// Skips whole groups of count + 2 cells. With counts 3 and 2, index 6 gives 6 - 5 = 1
			// in rarity 1.
			for (; gachaDrop.RarityList[rarityIndex].CardList.Count + 2 <= index
				; index -= gachaDrop.RarityList[rarityIndex].CardList.Count + 2, rarityIndex++) {
			}

			if (index == 0) {
				cell.Setup(gachaDrop.RarityList[rarityIndex].CardListTitle);
			} else if (gachaDrop.RarityList[rarityIndex].CardList.Count + 1 == index) {
				// With no arguments the cell is set up as the blank cell that separates this
				// rarity from the next.
				cell.Setup();
			} else {
				// Memo: card begins with index 1
				cell.Setup(
					gachaDrop.RarityList[rarityIndex].CardList[index - 1],
					gachaDrop.RarityList[rarityIndex].CardList.Count == index,
					index % 2 == 1
				);
			}
		}

		private void Cleanup() {
			fixedAreaListViewVertical.ClearAllCells();
		}
	}
}
