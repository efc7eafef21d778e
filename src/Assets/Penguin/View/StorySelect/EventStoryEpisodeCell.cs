/*
 * Drives one cell of an event-story episode list: a scroll adaptor feeds it an EventStoryEpisode,
 * and each update shows the episode number, the new badge, the balloon message and the lock icon.
 * The cell keeps the episode it last showed. When the same chapter and number comes back no longer
 * unlockable, it fires the lock icon's animator trigger instead of resetting the icon. Clicks are
 * forwarded to the bound adaptor, so OnAwake must have run and an adaptor must be bound before
 * updates or clicks arrive.
 */
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using Penguin.Extends;
using Penguin.View.Common.Scroll;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.StorySelect
{
	public class EventStoryEpisodeCell : ViewBase, ICell, IRefreshEvent
	{
		[SerializeField, NullCheck]
		private Image background;

		[SerializeField, NullCheck]
		private SimpleButton cellButton;

		[SerializeField, NullCheck]
		private GameObject lockIconPrefab;

		[SerializeField, NullCheck]
		private GameObject lockIconContainer;

		[SerializeField, NullCheck]
		private GameObject finishEventUnlockBalloonIcon;

		[SerializeField, NullCheck]
		private TextView finishEventUnlockText;

		[SerializeField, NullCheck]
		private LocalizedText episodeText;

		[SerializeField, NullCheck]
		private GraphicGroup graphicGroup;

		[SerializeField, NullCheck]
		private GameObject newIconPrefab;

		[SerializeField, NullCheck]
		private GameObject newIcon;

		/// <summary>
		/// Animator of the lock icon instance that OnAwake creates under lockIconContainer.
		/// </summary>
		private Animator lockIconAnimator;

		private CellAdaptor<StorySelectEventDM.EventStoryEpisode> adaptor;

		/// <summary>
		/// Episode shown by the previous update. It stays null until the first OnUpdateCell, so a
		/// fresh cell never takes the animation branch.
		/// </summary>
		private StorySelectEventDM.EventStoryEpisode episode;

		private static readonly string LockAnimationOnTrigger = "on";

		public EventStoryEpisodeCell()
		{
		}

		public void RebindAdaptor(IAdaptor adaptor)
		{
			// Events are turned off on the adaptor this cell is leaving, so the old adaptor no
			// longer drives it. The cast below yields null for any adaptor that is not a
			// CellAdaptor of EventStoryEpisode.
			if (this.adaptor != null)
			{
				this.adaptor.SetCellEventEnabled(false);
			}
			this.adaptor = (adaptor as CellAdaptor<StorySelectEventDM.EventStoryEpisode>);
			this.adaptor.SetCellEventEnabled(true);
		}

		public void OnRefreshCell()
		{
			this.OnUpdateCell();
		}

		public void OnUpdateCell()
		{
			StorySelectEventDM.EventStoryEpisode valueObject = this.adaptor.ValueObject;

			// The trigger fires only when the same episode (same chapter id and number) goes from
			// unlockable on the last update to not unlockable now.
			if (this.episode != null && this.EpisodeEqual(valueObject) && this.episode.IsUnlockable && !valueObject.IsUnlockable)
			{
				this.lockIconAnimator.SetTrigger(LockAnimationOnTrigger);
			}
			else
			{
				// Otherwise the lock icon is hidden and shown again through Scheduler.DelayFrame
				// when the episode is locked, or is closed but unlockable.
				this.lockIconContainer.gameObject.SetActive(false);
				if (valueObject.IsLocked || (!valueObject.IsOpen && valueObject.IsUnlockable))
				{
					Jackpot.Scheduler.DelayFrame(delegate
					{
						this.lockIconContainer.gameObject.SetActive(true);
					});
				}
			}

			this.episode = valueObject;

			this.episodeText.text = LocaleDM.GetText("story", "ui_View_StorySelect_EventStory_EventStoryEpisodeCell_1", valueObject.No);
			// The balloon uses the same closed-and-unlockable test that keeps the lock icon
			// visible.
			this.finishEventUnlockBalloonIcon.SetActive(!valueObject.IsOpen && valueObject.IsUnlockable);
			this.finishEventUnlockText.Text = valueObject.SpecialUnlockBalloonMessage;
			this.newIcon.SetActive(valueObject.IsNew);
		}

		protected override void OnAwake()
		{
			this.cellButton.AddEvent(InputEventType.OnClick, new DelegatableObject.Callback(this.OnClick));
			this.lockIconAnimator = UnityEngine.Object.Instantiate(this.lockIconPrefab, this.lockIconContainer.transform, false).GetComponent<Animator>();
			UnityEngine.Object.Instantiate(this.newIconPrefab, this.newIcon.transform, false);
		}

		private void OnClick()
		{
			this.adaptor.InvokeClickEvent();
		}

		private bool EpisodeEqual(StorySelectEventDM.EventStoryEpisode episode)
		{
			return this.episode.ChapterId == episode.ChapterId && this.episode.No == episode.No;
		}
	}
}
