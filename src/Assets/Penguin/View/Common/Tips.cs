/*
 * Shows a loading tip and replaces it on a timer or on a tap. Each new tip decides whether
 * switching continues: a non-switchable tip stops the timer and disables the tap area.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Jigbox.Components;
using Jackpot;
using Penguin.Extends;
using Penguin.DM;
using Penguin.DM.Dbapi;

namespace Penguin.View.Common
{
	public class Tips : ViewBase
	{
		[SerializeField] private LocalizedText text = null;
		[SerializeField] private SimpleButton tapArea = null;
		private IScheduler switchTask;

		protected override void OnAwake()
		{
			base.OnAwake();

			UpdateTip(LoadingDM.GetTip());
			// Finishing any earlier task first keeps at most one scheduled switch alive.
			UnscheduleSwitch();
			ScheduleSwitch();

			tapArea.AddEvent(InputEventType.OnClick, OnClick);
		}

		protected override void OnFinish()
		{
			base.OnFinish();
			UnscheduleSwitch();
		}

		private void OnClick()
		{
			var tip = LoadingDM.GetTip();
			UnscheduleSwitch();

			UpdateTip(tip);

			if (tip.IsSwitchable)
			{
				ScheduleSwitch();
			}
		}

		private void ScheduleSwitch()
		{
			// The interval constant is in milliseconds, so 3000 becomes a 3-second delay.
			switchTask = Scheduler.Schedule(Constant.TipsSwitchInterval / 1000f, () =>
			{
				var tip = LoadingDM.GetTip();
				UpdateTip(tip);

				if(!tip.IsSwitchable)
				{
					UnscheduleSwitch();
				}
			}, true);
		}

		private void UnscheduleSwitch()
		{
			if (switchTask != null)
			{
				switchTask.Finish();
				switchTask = null;
			}
		}

		private void UpdateTip(LoadingDM.Tip tip)
		{
			text.text = tip.Text;
			tapArea.enabled = tip.IsSwitchable;
		}
	}
}
