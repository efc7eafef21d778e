/*
 * Shows the dialog for an item won as a marathon event point reward. Setup stores an
 * EventMarathonPointRewardItemInfo, LoadAssets loads its content icon sprite, and OnOpen places
 * that icon on the Image at the icon path inside the UI effect. The steps must run in this order.
 */
using Penguin.DM;
using static Penguin.DM.InfoTriggerDM;
using Penguin.Loader;
using Penguin.View.Common.Dialog;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.InfoTrigger {
	public class EventMarathonPointRewardItemDialogItem : InfoTriggerCommonDialogItemBase {
		public static readonly string ContentIconHierarchyPath = "root/motion_icon/icon";

		EventMarathonPointRewardItemInfo info;
		Sprite iconSprite;
		Image contentIcon;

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
      info = parameter.Get<EventMarathonPointRewardItemInfo>(InfoParamKey);
		}

		/// <summary>
		/// Needs info from Setup; iconSprite is set only when the load callback runs.
		/// </summary>
		public override IAsyncOperation LoadAssets() {
			return
				AssetLoader.LoadAsync<Sprite>(info.ContentIconAssetPath,
					sprite => {
						iconSprite = sprite;
					});
		}

		public override void OnOpen() {
			// A missing icon path skips the assignment without any error.
			Transform trans = UIEffect.transform.Find(ContentIconHierarchyPath);

			if(trans != null) {
				contentIcon = trans.GetComponent<Image>();
				contentIcon.sprite = iconSprite;
			}
		}
  }
}
