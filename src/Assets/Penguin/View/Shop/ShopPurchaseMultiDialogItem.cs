/*
 * Confirmation dialog for a multi-product purchase. Open stores a ProductMultiPreview and the Yes
 * action. Setup copies the preview's title, confirmation, item list and bonus texts into the
 * dialog. LoadAssets loads the item thumbnail prefab and then creates one ShopItemCell per entry
 * in ItemList under iconParent. OnYes closes the dialog before running the stored action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jackpot;
using Jigbox.Components;
using Penguin.DM;
using static Penguin.DM.ShopDM;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Item;
using Penguin.Loader;

namespace Penguin.View.Shop {
	public class ShopPurchaseMultiDialogItem : CommonDialogItemBase {
		public static readonly string ShopMultiItemKey = "ShopMultiItemKey";
		public static readonly string OnYesKey = "OnYesKey";

		[SerializeField]
		private TextView title;

		[SerializeField]
		private TextView items;

		[SerializeField]
		private TextView bonusInfo;

		[SerializeField]
		private GameObject shopItemCellOriginal;

		[SerializeField]
		private RectTransform iconParent;

		[SerializeField]
		private GameObject scrollBar;

		[SerializeField]
		private Mask autoHideMask;

		[SerializeField]
		private ScrollRect scrollRect;

		/// <summary>
		/// Kept for the Title property. The title TextView shows the confirmation message instead.
		/// </summary>
		private string dialogTitle;

		public override CommonDialog.DialogAttribute Attribute {
			get {
				return CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton;
			}
		}

		public override string Title {
			get {
				return dialogTitle;
			}
		}

		public static void Open(ProductMultiPreview bonusMessage, Action onYes) {
			Memory memory = new Memory();
			memory.Set<ProductMultiPreview>(ShopMultiItemKey, bonusMessage);
			memory.Set<Action>(OnYesKey, onYes);
			CommonDialog.Open(AssetPath.ShopPurchaseMultiDialogItemPath, memory);
		}

		public override void Setup(IMemory parameter) {
			Parameter = parameter;
			ProductMultiPreview message = parameter.Get<ProductMultiPreview>(ShopMultiItemKey);
			dialogTitle = message.Title;
			title.Text = message.ConfirmMessage;
			items.Text = message.ItemListMessage;
			bonusInfo.Text = message.BonusMessage;
		}

		public override IAsyncOperation LoadAssets() {
			// Read from Parameter again, so this depends on Setup having stored the parameter
			// first.
			var message = Parameter.Get<ProductMultiPreview>(ShopMultiItemKey);
			return AssetLoader.LoadAsync<GameObject>(AssetPath.ItemThumbnailPath,
			                                         itemThumbnailPrefab => {
				// An empty ItemList creates no cells. Each cell is a copy of shopItemCellOriginal
				// parented with worldPositionStays false, so it keeps its local layout under
				// iconParent.
				foreach (var item in message.ItemList) {
					var cell = Instantiate(shopItemCellOriginal);
					cell.transform.SetParent(iconParent, false);
					var shopCell = cell.GetComponent<ShopItemCell>();
					shopCell.Setup(itemThumbnailPrefab, item);
				}
			});
		}

		public override void OnYes() {
			DialogBase.Close();
			Parameter.Get<Action>(OnYesKey).NullSafeInvoke();
		}
    }
}
