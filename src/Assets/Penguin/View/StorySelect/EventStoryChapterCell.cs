/*
 * One row of the event-story chapter list. Setup fills title, period, open or closed icon, new
 * badge and banner from a chapter and keeps the click handler; clicking plays the decision sound
 * and hands the chapter back to the list. OnAwake adds the new-badge prefab under newIcon once per
 * cell, so Setup only toggles it.
 */
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.View.Common;
using System;
using UnityEngine;

namespace Penguin.View.StorySelect
{
    public class EventStoryChapterCell : ViewBase
    {
        [SerializeField] private SimpleButton cellButton;

        [SerializeField] private GameObject stateOpenIcon;
        [SerializeField] private GameObject stateCloseIcon;

        [SerializeField] private LocalizedText period;
        [SerializeField] private LocalizedText title;

        [SerializeField] private GameObject newIcon;
        [SerializeField] private AsyncImage banner;
        [SerializeField] private GameObject newIconPrefab;

        private StorySelectEventDM.EventStoryChapter chapter;

        private Action<StorySelectEventDM.EventStoryChapter> onChapterClick;

        /// <summary>
        /// Each call replaces the chapter and handler and resets every displayed field, so nothing
        /// from a previous chapter remains.
        /// </summary>
        public void Setup(StorySelectEventDM.EventStoryChapter chapter, Action<StorySelectEventDM.EventStoryChapter> onChapterClick)
        {
            this.chapter = chapter;
            this.onChapterClick = onChapterClick;

            this.title.text = chapter.Title;
            this.stateOpenIcon.SetActive(chapter.IsOpen);
            this.stateCloseIcon.SetActive(!chapter.IsOpen);
            this.period.text = chapter.Period;
            this.newIcon.SetActive(chapter.Status == StoryStatus.New);
            this.banner.LoadImage(chapter.BannerAssetPath);
        }

        protected override void OnAwake()
        {
            this.cellButton.AddEvent(InputEventType.OnClick, this.OnClick);
            Instantiate(newIconPrefab, newIcon.transform, false);
        }

        private void OnClick()
        {
            Sound.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonDecision));
            this.onChapterClick.NullSafeInvoke(this.chapter);
        }
    }
}
