/*
 * Shows the daily login bonus reward dialog. Setup stores a DailyLoginBonusReward, LoadAssets
 * loads its thumbnail sprite, and OnOpen puts that sprite on the item Image and plays the reward's
 * voice. Both effect positions are pinned to the origin. The open sound effect and the voice both
 * come from the same info object, so it must be set before either is read.
 */
using Penguin.DM;
using static Penguin.DM.InfoTriggerDM;
using Penguin.View.Common.Dialog;
using UnityEngine;
using Penguin.Loader;
using UnityEngine.UI;

namespace Penguin.View.InfoTrigger {
	public class DailyLoginBonusRewardDialogItem : InfoTriggerCommonDialogItemBase {
		public static readonly string RewardImageHierarchyPath = "root/motion/item";

		DailyLoginBonusReward info;
		Sprite rewardSprite;
		Image reward;

		/// <summary>
		/// Zero here places the aura effect at its parent's origin rather than at an offset.
		/// </summary>
		public override Vector2 AuraEffectLocalPosition {
			get {
				return Vector2.zero;
			}
		}

		public override Vector2 UIEffectLocalPosition {
			get {
				return Vector2.zero;
			}
		}

		public override bool EnableTapScreenButton {
			get {
				return true;
			}
		}

		public override SoundCueInfo OpenSE {
			get {
				// Reads info directly, so Setup has to run before the dialog asks for its open
				// sound.
				return info.OpenSE;
			}
		}

		protected override string Message {
			get {
				return info == null ? string.Empty : info.Message;
			}
		}

		public override void Setup(Jackpot.IMemory parameter) {
			info = parameter.Get<DailyLoginBonusReward>(InfoParamKey);
		}

		/// <summary>
		/// Stores the loaded sprite in rewardSprite, which OnOpen later assigns to the Image.
		/// </summary>
		public override IAsyncOperation LoadAssets() {
			return
				AssetLoader.LoadAsync<Sprite>(info.RewardThumbnailAssetPath,
						sprite => {
							rewardSprite = sprite;
						});
		}

		public override void OnOpen() {
			Transform trans = UIEffect.transform.Find(RewardImageHierarchyPath);

			if(trans != null) {
				reward = trans.GetComponent<Image>();
				reward.sprite = rewardSprite;
			}

			// The voice is played even when the item Image path is missing.
			SingletonMonoBehaviour<Sound>.Instance.Play(info.OpenVoice);
		}
	}
}
