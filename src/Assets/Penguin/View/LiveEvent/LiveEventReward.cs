/*
 * Shows the player's current event point total and a scrolling list of event rewards. OnLoad reads
 * the user info once, keeps its reward list and sizes the list view to match it. OnUpdateCell,
 * registered in OnAwake, then fills each visible cell from that stored list by index. The entry
 * point must be bound before LoadAssets and OnLoad.
 */
using System.Collections.Generic;
using Jigbox.Delegatable;
using Penguin.AsyncRunner;
using Penguin.DM;
using static Penguin.DM.LiveEventDM;
using static Penguin.DM.LocaleDM;
using Penguin.Extends;
using UnityEngine;

namespace Penguin.View.LiveEvent
{
	public class LiveEventReward : SubSceneBase
	{
		#region OverrideProperty
		public override bool StopBGMRestarterOnLoad
		{
			get
			{
				return false;
			}
		}
		#endregion

		#region InspectorField
		[SerializeField]
		Jigbox.Components.ListViewVertical listView = null;
		[SerializeField]
		LocalizedText ownedPointText = null;
		[SerializeField]
		GameObject cellOriginal = null;
		#endregion

		private EntryPoint entryPoint = null;
		/// <summary>
		/// Kept so cell updates can read rewards by index after OnLoad. Its count sets the virtual
		/// cell count, so update indexes stay within the list.
		/// </summary>
		private IList<LiveEventRewardInfo> rewardList = null;

		#region Public Method
		public void BindEntryPoint(EntryPoint e)
		{
			this.entryPoint = e;
		}
		#endregion

		#region OverrideMethod
		public override IAsyncOperation LoadAssets()
		{
			BackgroundTheme bgTheme = LiveEventDM.GetBackgroundImageAssetTheme();
			return this.entryPoint.GetBGController().LoadBackground(bgTheme, (Texture2D tex) => {
				BackgroundImage = tex;
			});
		}

		public override void OnLoad()
		{
			this.entryPoint.SetTitle(GetText("live", "ui_View_LiveEvent_LiveEventReward_1"), GetText("live", "ui_View_LiveEvent_LiveEventReward_2"));

			this.entryPoint.SetActiveUserStatus(false);

			var userInfo = GetLiveEventUserInfo();

			this.ownedPointText.text = userInfo.EventPoint;
			this.rewardList = userInfo.RewardList;
			this.listView.VirtualCellCount = this.rewardList.Count;
			this.listView.FillCells(this.cellOriginal);
		}
		protected override void OnAwake()
		{
			this.listView.AddUpdateEvent(OnUpdateCell);
		}
		#endregion

		#region Private Method
		private void OnUpdateCell(GameObject gameObject, int index)
		{
			gameObject.GetComponent<RewardCell>().Setup(this.rewardList[index]);
		}
		#endregion
	}
}
