/*
 * Shows one idol choice in a selection grid, using a mask and a selected mark. Setup stores the
 * idol and click callback, greys out inactive idols and starts an async image load. SelectCell
 * toggles the mask and mark. The button click, wired once in OnAwake, passes the stored idol to
 * the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.Extends;
using Penguin.DM;
using Penguin.Loader;

namespace Penguin.View.Gacha {
	public class GachaIdolSelectCell : ViewBase {
		/// <summary>
		/// White at alpha 153/255, about 60% opacity.
		/// </summary>
		private static readonly Color DefaultMaskColor = new Color(255 / 255f, 255 / 255f, 255 / 255f, 153 / 255f);

		[SerializeField]
		private Image idolImage;

		[SerializeField]
		private Image mask;

		[SerializeField]
		private GameObject selectedMark;

		private GachaSelectIdol idol;

		private Action<GachaSelectIdol> callback;

		public GachaSelectIdol Idol { get { return idol; } }

		public void Setup(GachaSelectIdol idol, Action<GachaSelectIdol> callback) {
			this.idol = idol;
			this.callback = callback;

			if (idol.IsActive) {
				mask.gameObject.SetActive(false);
				// The default color is set here even while the mask is hidden, because
				// SelectCell(false) shows the mask again.
				mask.color = DefaultMaskColor;
			}
			else {
				mask.gameObject.SetActive(true);
				mask.color = UIColor.ColorType.DisableGray.GetColor();
			}

			AssetLoader.LoadAsync<Sprite>(idol.IdolImageAssetPath, delegate(Sprite sprite) {
				idolImage.sprite = sprite;
			});
			selectedMark.SetActive(false);
		}

		public void SelectCell(bool select) {
			if (!idol.IsActive) {
				// Inactive idols keep their grey mask whatever selection is requested.
				return;
			}

			mask.gameObject.SetActive(!select);
			selectedMark.SetActive(select);
		}

		protected override void OnAwake() {
			GetComponent<SimpleButton>().AddEvent(InputEventType.OnClick, delegate
			{
				// Sends the idol from the latest Setup, so reused cells report their current idol.
				callback.Invoke(idol);
			});
		}
	}
}
