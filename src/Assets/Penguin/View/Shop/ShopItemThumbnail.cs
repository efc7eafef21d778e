/*
 * Product thumbnail that switches between a white tint and a grey tint for disabled products.
 */
using UnityEngine;

using Jackpot;
using Penguin.View.Common;

namespace Penguin.View.Shop {

	public class ShopItemThumbnail : AsyncImage {
		protected static readonly Color DisableColorDefault = new Color(0.5f, 0.5f, 0.5f);

		public ShopItemThumbnail() {

		}

		public void SetEnableColor() {
			Color = Color.white;
		}

		public void SetDisableColor() {
			Color = DisableColorDefault;
		}

	}
}
