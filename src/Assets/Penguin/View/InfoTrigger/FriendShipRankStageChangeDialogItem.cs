/*
 * Shows a Live2D dialog for a change of friendship rank stage. Setup stores the info. LoadAssets
 * runs the idol model creation and two voice-motion event group builds together and joins them
 * into one operation. OnOpen fires the main effect trigger and then hands off to the base class,
 * which uses the model and event groups set here.
 */
using static Penguin.DM.InfoTriggerDM;
using Penguin.View.Common.Dialog;
using Penguin.View.Live2D;
using System.Collections.Generic;
using UnityEngine;

namespace Penguin.View.InfoTrigger {
  public class FriendShipRankStageChangeDialogItem : InfoTriggerCommonLive2DDialogItemBase {
		FriendShipRankStageChangeInfo info;

    public override bool EnableTapScreenButton {
			get {
				return true;
			}
		}

    protected override string Message {
			get {
				return info.Message;
			}
		}

		public override void Setup(Jackpot.IMemory parameter) {
			info = parameter.Get<FriendShipRankStageChangeInfo>(InfoParamKey);
		}

		/// <summary>
		/// The three loads run together, and MixedAsyncOperation wraps them so the caller can wait
		/// on a single operation.
		/// </summary>
		public override IAsyncOperation LoadAssets() {
			List<IAsyncOperation> ops = new List<IAsyncOperation>();

			ops.Add(Live2DFactory.CreateIdolModel(info.Suit, idolModel => {
        SetupIdolModel(idolModel);
      }));
			
			ops.Add(EventGroupFactory.CreateFromVoiceMotionAsync(info.VoiceMotion, eventGroup => {
				TargetEventGroup = eventGroup;
			}));
			
			ops.Add(EventGroupFactory.CreateFromVoiceMotionAsync(info.WaitMotion, eventGroup => {
				WaitEventGroup = eventGroup;
			}));

			return new MixedAsyncOperation(ops.ToArray());
		}

		/// <summary>
		/// The trigger is set before base.OnOpen so the main effect animation starts along with the
		/// base opening logic.
		/// </summary>
		public override void OnOpen() {
			var animator = MainEffect.GetComponent<Animator>();
			animator.SetTrigger(info.MainEffectTrigger);

			base.OnOpen();
		}
	}
}
