/*
 * Shows a dialog for an unlocked background image. Setup takes a BackgroundImageUnlockInfo from
 * the parameter memory, LoadAssets loads its sprite, and OnOpen places that sprite on an Image
 * inside the UI effect. The calls depend on this order, since each one reads state stored by the
 * step before it.
 */
using Penguin.DM;
using static Penguin.DM.InfoTriggerDM;
using Penguin.Loader;
using Penguin.View.Common.Dialog;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.InfoTrigger {
	public class BackgroundUnlockDialogItem : InfoTriggerCommonDialogItemBase {
		public static readonly string BackgroundImageHierarchyPath = "root/motion_icon/bg";

		BackgroundImageUnlockInfo info;
		Sprite backgroundSprite;
		Image background;

		public override bool EnableTapScreenButton {
			get {
				return true;
			}
		}

		protected override string Message {
			get {
				// Returns an empty string until Setup has stored info.
				return info == null ? string.Empty : info.Message;
			}
		}
			
		public override void Setup(Jackpot.IMemory parameter) {
			info = parameter.Get<BackgroundImageUnlockInfo>(InfoParamKey);
		}

		/// <summary>
		/// Reads info, so Setup must run first; the sprite is only stored when the load callback
		/// fires.
		/// </summary>
		public override IAsyncOperation LoadAssets() {
			return
				AssetLoader.LoadAsync<Sprite>(info.BackgroundImageAssetPath,
					sprite => {
						backgroundSprite = sprite;
					});
		}

		public override void OnOpen() {
			// If nothing exists at this path, OnOpen does nothing and the sprite is simply not
			// shown.
			Transform trans = UIEffect.transform.Find(BackgroundImageHierarchyPath);

			if(trans != null) {
				background = trans.GetComponent<Image>();
				background.sprite = backgroundSprite;
			}
		}
	}
}
