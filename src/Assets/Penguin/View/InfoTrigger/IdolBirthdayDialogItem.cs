/*
 * Shows an idol's birthday dialog. A themed background, a Live2D idol model, voice and wait event
 * groups, and three decorative sprites all load together in LoadAssets. OnOpen then places the
 * sprites on Images under the UI effect before the base class runs its own opening logic. Several
 * overridden values adjust positions and timing for this layout, and the steps must run in order:
 * Setup, then LoadAssets, then OnOpen.
 */
using System.Collections.Generic;
using System.Linq;
using Penguin.DM;
using Penguin.DM.Dbapi;
using static Penguin.DM.InfoTriggerDM;
using Penguin.Loader;
using Penguin.View.Common.Dialog;
using Penguin.View.Live2D;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.InfoTrigger {
	public class IdolBirthdayDialogItem : InfoTriggerCommonLive2DDialogItemBase {
		static readonly string HappyBirthdayHierarchy = "root/motion_hb/hb";
		static readonly string NameRibbonHierarchy = "root/motion_ribbon/ribbon";
		static readonly string DateBalloonHierarchy = "root/motion_baloon/baloon";

		/// <summary>
		/// Set in the inspector; LoadAssets uses it without checking, so it must be assigned in the
		/// prefab.
		/// </summary>
		[SerializeField]
		private BackgroundController background;

		IdolBirthday info;

		Sprite happyBirthdaySprite;
		Sprite nameRibbonSprite;
		Sprite dateBalloonSprite;

		public override bool EnableTapScreenButton {
			get {
				return true;
			}
		}

		public override Vector2 UIEffectLocalPosition {
			get {
				return new Vector2(0, 30); // バルーンが少し上で欠けて見えるため若干下げて調整
			}
		}

		public override Vector2 AuraEffectLocalPosition {
			get {
				return new Vector2(3.4f, 1); // Messageを避けるため少し右の位置で固定
			}
		}

		public override SoundCueInfo OpenSE {
			get {
				return SoundDM.GetCueInfo(SoundEvent.IdolBirthdayStart);
			}
		}

		protected override string Message {
			get {
				return info == null ? string.Empty : info.Message;
			}
		}

		/// <summary>
		/// The base class waits this long before starting the target event group.
		/// </summary>
		protected override float TargetEventGroupDelay {
			get {
				return 2;
			}
		}

		protected override float BackgroundEffectSEDelay {
			get {
				// AuraEffectIdolBirthdayのタイムラインの、BackgroundEffect_Startに合わせた時間
				return 0.19f;
			}
		}

		protected override float MessageFramePosYBase {
			// UIEffectLocalPosition からの相対値
			get {
				return 90;
			}
		}

		public override void Setup(Jackpot.IMemory parameter) {
			info = parameter.Get<IdolBirthday>(InfoParamKey);
		}

		/// <summary>
		/// All five loads start together. The background image, model, event groups and sprites
		/// arrive through separate callbacks, and MixedAsyncOperation lets the caller wait for all
		/// of them.
		/// </summary>
		public override IAsyncOperation LoadAssets() {
			List<IAsyncOperation> ops = new List<IAsyncOperation>{
				background.LoadBackground(info.BackgroundTheme, tex => {
					background.SetImage(tex);
				}),
				Live2DFactory.CreateIdolModel(info.Suit, SetupIdolModel),
				EventGroupFactory.CreateFromVoiceMotionAsync(info.BirthdayIdolVoiceMotion, eventGroup => {
					TargetEventGroup = eventGroup;
				}),
				EventGroupFactory.CreateFromVoiceMotionAsync(info.WaitMotion, eventGroup => {
					WaitEventGroup = eventGroup;
				}),
				AssetLoader.LoadAllAsync<Sprite>(new string[] {
					info.HappyBirthdayAssetPath,
					info.NameRibbonAssetPath,
					info.DateBalloonAssetPath
				}, sprites => {
					// The indices follow the order of the path array above: 0 is happy birthday, 1
					// is the name ribbon, 2 is the date balloon. If paths are reordered, these
					// lines must be changed to match.
					happyBirthdaySprite = sprites[0];
					nameRibbonSprite = sprites[1];
					dateBalloonSprite = sprites[2];
				})
			};

			return new MixedAsyncOperation(ops.ToArray());
		}

		public override void OnOpen() {
			// Each lookup is done on its own, so a missing path skips only that one sprite.
			Transform t = null;

			t = UIEffect.transform.Find(HappyBirthdayHierarchy);
			if(t != null) {
				t.GetComponent<Image>().sprite = happyBirthdaySprite;
			}

			t = UIEffect.transform.Find(NameRibbonHierarchy);
			if(t != null) {
				t.GetComponent<Image>().sprite = nameRibbonSprite;
			}

			t = UIEffect.transform.Find(DateBalloonHierarchy);
			if(t != null) {
				t.GetComponent<Image>().sprite = dateBalloonSprite;
			}

			// Called after the sprites are set so that the base opening logic starts with the
			// decorations already in place.
			base.OnOpen();
		}
	}
	
}
