using Penguin.Extends;
using Penguin.View.Common;
using UnityEngine;
using static Penguin.DM.LiveEventDM;

namespace Penguin.View.LiveEvent
{
	/// <summary>
	/// イベントポイント報酬の一覧の1行です
	/// </summary>
	public class RewardCell : ViewBase
	{
		[SerializeField]
		LocalizedText nameText = null;
		[SerializeField]
		LocalizedText eventPointText = null;
		[SerializeField]
		GameObject completed = null;

		#region Public Method
		public void Setup(LiveEventRewardInfo reward)
		{
			this.nameText.text = reward.Name;
			this.eventPointText.text = reward.EventPoint;
			this.completed.SetActive(reward.IsCompleted);
		}
		#endregion
	}
}
