/*
 * Shows the live event ranking screen. LoadDM fetches ranking data before the screen appears.
 * OnLoad then fills the header and starts a repeating refresh of the time-left and fetch-time
 * texts, and OnUnload stops it. A toggle group picks between the reward view and a ranking list
 * fed from the top, nearby-player or friend list. The refresh button fetches again only while
 * LiveEventDM reports ranking as fetchable, then redraws the current tab. The entry point must be
 * bound before LoadAssets and OnLoad, since both use it.
 */
using System;
using Jackpot;
using Jigbox.Delegatable;
using Penguin.AsyncRunner;
using Penguin.DM;
using static Penguin.DM.LiveEventDM;
using static Penguin.DM.LocaleDM;
using Penguin.Extends;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using UnityEngine;

namespace Penguin.View.LiveEvent
{
	public class LiveEventRanking : SubSceneBase
	{
		/// <summary>
		/// Interval handed to Scheduler.Schedule in OnLoad for each call to RefreshTimeText.
		/// </summary>
		private static readonly float TimeLeftUpdateInterval = 1.0f;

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
		Jigbox.Components.TextView timeLeftText = null;
		[SerializeField]
		SimpleButton refreshButton = null;
		[SerializeField]
		Jigbox.Components.TextView refreshButtonTimeText = null;
		[SerializeField]
		PenguinToggleGroup toggleGroup = null;
		[SerializeField]
		RankingReward rankingReward = null;
		[SerializeField]
		Ranking ranking = null;
		#endregion

		/// <summary>
		/// Kept so OnUnload can finish the repeating refresh; it stays null if OnLoad never ran,
		/// which OnUnload checks before use.
		/// </summary>
		private IScheduler timeLeftUpdateScheduler = null;
		private EntryPoint entryPoint = null;

		#region Public Method
		public void BindEntryPoint(EntryPoint e)
		{
			this.entryPoint = e;
		}
		#endregion

		#region OverrideMethod
		public override ICompleter LoadDM()
		{
			// The completer reports completion only after the fetch succeeds and the active tab
			// has been redrawn with the new data; on error the update dialog is shown instead.
			return new Completer((Action complete) => {
				FetchLiveEventRanking(() => {
					this.OnClickToggle();
					complete.Invoke();
				  }, () => {
					SystemMessageDialog.NeedUpdateAssetError();
				});
			});
		}

		public override IAsyncOperation LoadAssets()
		{
			BackgroundTheme bgTheme = LiveEventDM.GetBackgroundImageAssetTheme();
			return this.entryPoint.GetBGController().LoadBackground(bgTheme, (Texture2D tex) => {
				BackgroundImage = tex;
			});
		}

		public override void OnLoad()
		{
			this.entryPoint.SetTitle(GetText("live", "ui_View_LiveEvent_LiveEventRanking_1"), null);
			this.entryPoint.SetActiveUserStatus(false);
			this.timeLeftText.Text = LiveEventDM.GetLiveEventTimeLeft();
			// An empty time-left text is taken to mean the event has closed, so the closing text
			// is shown in its place.
			if (string.IsNullOrEmpty(this.timeLeftText.Text))
            {
				this.timeLeftText.Text = LiveEventDM.GetLiveEventCloseText();
			}
            this.refreshButtonTimeText.Text = LiveEventDM.GetFetchTimeText();
            // The refresh button's toggle state mirrors whether a ranking fetch is allowed right
            // now; RefreshTimeText keeps it current on each interval.
            this.refreshButton.GetComponent<SimpleToggle>().IsOn.Value = LiveEventDM.IsRankingFetchable();


			this.timeLeftUpdateScheduler = Scheduler.Schedule(TimeLeftUpdateInterval, RefreshTimeText);
		}
		public void RefreshTimeText()
		{
			this.timeLeftText.Text = LiveEventDM.GetLiveEventTimeLeft();
			if (string.IsNullOrEmpty(this.timeLeftText.Text))
			{
				this.timeLeftText.Text = LiveEventDM.GetLiveEventCloseText();
			}

			this.refreshButtonTimeText.Text = LiveEventDM.GetFetchTimeText();
			this.refreshButton.GetComponent<SimpleToggle>().IsOn.Value = LiveEventDM.IsRankingFetchable();
		}

		public override void OnUnload()
		{
			if (timeLeftUpdateScheduler != null)
			{
				timeLeftUpdateScheduler.Finish();
			}
		}

		protected override void OnAwake()
		{
			this.refreshButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickUpdate);
			this.toggleGroup.OnActiveToggleChangedDelegates.Add(OnClickToggle);
			OnClickToggle();
		}
		#endregion

		#region Private Method
		private void OnClickToggle()
		{
			// Index 0 shows the reward view and hides the list, and any other index does the
			// reverse. The switch's default branch therefore covers index 0 as well as any index
			// above 3.
			this.rankingReward.gameObject.SetActive(this.toggleGroup.ActiveToggleIndex == 0);
			this.ranking.gameObject.SetActive(this.toggleGroup.ActiveToggleIndex != 0);

			switch (this.toggleGroup.ActiveToggleIndex)
			{
				default:
					this.rankingReward.Setup();
					break;
				case 1:
					this.ranking.Setup(GetLiveEventTopList(), false);
					break;
				case 2:
					// Only the nearby-player list passes true, so that list scrolls to the
					// player's own row.
					this.ranking.Setup(GetLiveEventUserPeripheralList(), true);
					break;
				case 3:
					this.ranking.Setup(GetLiveEventFriendList(), false);
					break;
			}
		}

		private void OnClickUpdate()
		{
			if (LiveEventDM.IsRankingFetchable())
			{
				// On success the active tab is redrawn with the fetched data; on failure the
				// update-error dialog opens.
				LiveEventDM.FetchLiveEventRanking(OnClickToggle, () => {
					SystemMessageDialog.NeedUpdateAssetError();
				});
			}
		}
		#endregion
	}
}
