/*
 * Confirmation dialog for buying a single product. Open stores the product and the Yes action.
 * Setup builds a ProductPreview from ShopDM and fills the change elements, the confirmation text
 * and the Yes button label. LoadAssets then uses that preview to load the item icon, so it depends
 * on Setup having run. OnYes closes the dialog and then runs the stored action.
 */
using System;
using UnityEngine;
using Jigbox.Components;
using Jackpot;
using Penguin.DM;
using static Penguin.DM.ShopDM;
using UnityEngine.UI;
using Penguin.View.Common.Dialog;
using Penguin.Loader;

namespace Penguin.View.Shop {
	public class ShopPurchaseDialogItem : CommonDialogItemBase {
		public static readonly string ShopItemKey = "ShopItemKey";
		public static readonly string OnYesKey = "OnYesKey";

		[SerializeField]
		private ChangeElement itemChangeElement;

		[SerializeField]
		private ChangeElement billingChangeElement;

		[SerializeField]
		private ChangeElement billingDetailChangeElement;

		[SerializeField]
		private RawImage itemIcon;

		[SerializeField]
		private TextView confirmation;

		/// <summary>
		/// Serialized, but Setup overwrites it with the preview's button text, which YesButtonText
		/// returns.
		/// </summary>
		[SerializeField]
		private string buttonText;

		public override CommonDialog.DialogAttribute Attribute {
			get {
				return CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton;
			}
		}

		public override string Title {
			get {
				return LocaleDM.GetText("shop", "ui_View_Shop_ShopPurchaseDialogItem_3");
			}
		}

		private ProductPreview preview;

		public override string YesButtonText {
			get {
				return buttonText;
			}
		}

		public static void Open(ShopProduct shopProduct, Action onYes) {
			Memory memory = new Memory();
			memory.Set<ShopProduct>(ShopItemKey, shopProduct);
			memory.Set<Action>(OnYesKey, onYes);
			CommonDialog.Open(AssetPath.ShopPurchaseDialogItemPath, memory);
		}

		public override IAsyncOperation LoadAssets() {
			// The icon is scaled back to one only when its texture arrives. Until then the zero
			// scale from OnAwake keeps an empty icon invisible.
			return AssetLoader.LoadAsync<Texture2D>(preview.ItemIcon, tex => {
				itemIcon.texture = tex;
				itemIcon.transform.localScale = Vector3.one;
			});
		}

		public override void Setup(IMemory parameter) {
			Parameter = parameter;
			ShopProduct shopProduct = parameter.Get<ShopProduct>(ShopItemKey);
			preview = ShopDM.GetProductPreview(shopProduct);
			confirmation.Text = preview.Confirmation;
			if (preview.ItemChangeElement != null) {
				itemChangeElement.Setup(preview.ItemChangeElement);
			} else {
				itemIcon.gameObject.SetActive(false);
				itemChangeElement.gameObject.SetActive(false);
			}
			billingChangeElement.Setup(preview.BillingChangeElement);
			if (preview.BillingDetailChangeElement != null) {
				billingDetailChangeElement.Setup(preview.BillingDetailChangeElement);
			} else {
				billingDetailChangeElement.gameObject.SetActive(false);
				(billingChangeElement.transform as RectTransform).anchoredPosition = Vector2.zero;
			}
			buttonText = preview.ButtonText;
		}

		public override void OnYes() {
			// The dialog closes before the action runs, so any dialog the action opens, such as a
			// purchase result, appears after this one.
			DialogBase.Close();
			Parameter.Get<Action>(OnYesKey).NullSafeInvoke();
		}

		protected override void OnAwake() {
			itemIcon.transform.localScale = Vector3.zero;
		}
	}
}
