/*
 * Fills one shop cell: it shows the cell, spawns the item prefab as a child scaled to 0.78, lets
 * the clone's ItemElement display the item and writes the tuple's string into the text view.
 */
using UnityEngine;

using Jackpot;
using Jigbox.Components;
using Penguin.DM;
using Penguin.View.Common;
using Penguin.View.Common.Item;

namespace Penguin.View.Shop {

	public class ShopItemCell : ViewBase {
		private static readonly float ItemScale = 0.78f;

		[SerializeField]
		private TextView itemText;

		public ShopItemCell () {
		}

		public void Setup(GameObject prefab, Tuple<IItem, string> item) {

			gameObject.SetActive (true);
			var obj = GameObject.Instantiate (prefab);
			// Passing false keeps the clone's local transform, so it is placed relative to the
			// cell.
			obj.transform.SetParent (transform, false);
			obj.transform.localScale = Vector3.one * ItemScale;

			var image = obj.GetComponent<ItemElement> ();
			image.ApplyItem (item.Item1, (System.Nullable<int>)null, false, false, false);
			itemText.Text = item.Item2;
        }
	}
}
