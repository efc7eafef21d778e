/*
 * Shows the dialog for clearing a marathon event mission. Setup stores an
 * EventMarathonMissionClearInfo, LoadAssets loads its reward thumbnail, and OnOpen places that
 * sprite on the Image at the item path inside the UI effect. Each step relies on the state stored
 * by the previous one, so the order is fixed.
 */
using Penguin.DM;
using static Penguin.DM.InfoTriggerDM;
using Penguin.Loader;
using Penguin.View.Common.Dialog;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.InfoTrigger {
	public class EventMarathonMissionClearDialogItem : InfoTriggerCommonDialogItemBase {
		public static readonly string RewardImageHierarchyPath = "root/motion/item";

		EventMarathonMissionClearInfo info;
		Sprite rewardSprite;
		Image rewardImage;
	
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
			info = parameter.Get<EventMarathonMissionClearInfo>(InfoParamKey);
		}

		/// <summary>
		/// Depends on info from Setup; the sprite is stored only when the load callback fires.
		/// </summary>
		public override IAsyncOperation LoadAssets() {
			return
				AssetLoader.LoadAsync<Sprite>(info.RewardThumbnailAssetPath,
					sprite => {
						rewardSprite = sprite;
					});
		}

    public override void OnOpen() {
			// If the path is not found, no sprite is assigned and nothing else happens.
			Transform trans = UIEffect.transform.Find(RewardImageHierarchyPath);

			if(trans != null) {
				rewardImage = trans.GetComponent<Image>();
				rewardImage.sprite = rewardSprite; 
			}
		}
  }
}
