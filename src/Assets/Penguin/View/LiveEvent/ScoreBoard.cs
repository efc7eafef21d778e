using Penguin.Extends;
using Penguin.View.Common;
using UnityEngine;
using static Penguin.DM.LiveEventDM;

namespace Penguin.View.LiveEvent
{
	/// <summary>
	/// イベントトップの、ユーザーの順位・ポイント・次の報酬と、楽曲選択へ進むボタンの板です
	/// </summary>
	public class ScoreBoard : ViewBase
	{
		[SerializeField]
		LocalizedText rankText = null;
		[SerializeField]
		LocalizedText eventPointText = null;
		[SerializeField]
		LocalizedText nextRewardText = null;
		[SerializeField]
		LocalizedText timeLeftText = null;
		[SerializeField]
		SimpleButton startButton = null;

		private System.Action onClickStart = null;

		#region Public Method
		public IAsyncOperation LoadAssets()
		{
			return new MixedAsyncOperation(new IAsyncOperation[0]);
		}

		public void Setup(EntryPoint entryPoint, System.Action onClickStart)
		{
			var userInfo = GetLiveEventUserInfo();
			this.rankText.text = userInfo.CurrentRank;
			this.eventPointText.text = userInfo.EventPoint;
			this.nextRewardText.text = userInfo.NextRewardText;
			this.timeLeftText.text = GetLiveEventTimeLeft();
			this.onClickStart = onClickStart;
		}
		#endregion

		#region OverrideMethod
		protected override void OnAwake()
		{
			this.startButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickStartButton);
		}
		#endregion

		#region Private Method
		private void OnClickStartButton()
		{
			if (this.onClickStart != null)
			{
				this.onClickStart();
			}
		}
		#endregion
	}
}
