/*
 * Episode list for one event-story chapter. Setup reads the chapter from the parameter memory
 * under ChapterKey, and LoadAssets (chapter background) and OnLoad (episode list and key count)
 * both read that chapter, so it must be set first. Background blur is switched off when assets
 * load and back on at unload. Clicking an episode reports missing assets, shows a locked episode's
 * unlock condition, asks to confirm an unlock, or plays it; every playback goes through the
 * storage check before the story scene opens.
 */
using Jigbox.Components;
using Jackpot;
using Penguin.DM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Scroll;
using Penguin.View.Story;
using System.Collections.Generic;
using UnityEngine;

namespace Penguin.View.StorySelect
{
    public class EventStoryEpisode : SubSceneBase
    {
        /// <summary>
        /// Key under which EventStoryChapter passes the selected chapter.
        /// </summary>
        public static readonly string ChapterKey = "ChapterKey";

        [SerializeField] private PenguinScrollList listView;
        [SerializeField] private LocalizedText eventStoryKeyLabel;
        [SerializeField] private TextView eventTitle;

        public override string TransitionAssetPath
        {
            get { return AssetPath.ClearFadeTransitionPath; }
        }

        private EntryPoint entryPoint;
        private StorySelectEventDM.EventStoryChapter chapter;
        private List<StorySelectEventDM.EventStoryEpisode> episodeList;

        public void BindEntryPoint(EntryPoint e)
        {
            this.entryPoint = e;
        }

        public override IAsyncOperation LoadAssets()
        {
            this.entryPoint.GetBGController().IsBlur = false;

            return AssetLoader.LoadAsync<Texture2D>(this.chapter.BackgroundAssetPath, (asset) => BackgroundImage = asset);
        }

        public override void Setup(object param)
        {
            IMemory memory = param as IMemory;
            this.chapter = memory.Get<StorySelectEventDM.EventStoryChapter>(ChapterKey);

            this.entryPoint.SetTitle(StorySelectEventDM.GetEventStoryEpisodeTitle(), StorySelectEventDM.GetEventStoryEpisodeDetail());
            this.eventTitle.Text = this.chapter.Title;
        }

        public override void OnLoad()
        {
            this.episodeList = StorySelectEventDM.GetEventStoryEpisodeList(this.chapter.Id);

            // Each adaptor wraps one episode and routes its click to OnEpisodeClick.
            IList<CellAdaptor<StorySelectEventDM.EventStoryEpisode>> adaptorList = CellAdaptor<StorySelectEventDM.EventStoryEpisode>.CreateAdaptorList(this.episodeList, this.OnEpisodeClick);
            this.listView.BindAdaptors(adaptorList);

            // The key count label is set here and set again after each unlock.
            this.eventStoryKeyLabel.text = string.Format(LocaleDM.GetText("story", "ui_View_StorySelect_EventStory_EventStoryEpisode_2"), StorySelectEventDM.GetEventStoryKeyCount());
        }

        public override void OnUnload()
        {
            this.entryPoint.GetBGController().IsBlur = true;
        }

        /// <summary>
        /// Checks run in order: an open episode whose event story is unavailable stops with an
        /// update error before lock state is looked at. A locked episode only shows its unlock
        /// condition; an unlockable one asks for confirmation, unlocks, refreshes its cell and
        /// plays the story after the unlock sound; any other episode plays straight away.
        /// </summary>
        private void OnEpisodeClick(IAdaptor adaptor)
        {
            CellAdaptor<StorySelectEventDM.EventStoryEpisode> cellAdaptor = (CellAdaptor<StorySelectEventDM.EventStoryEpisode>)adaptor;
            StorySelectEventDM.EventStoryEpisode episode = cellAdaptor.ValueObject;

            if (episode.IsOpen && !StorySelectEventDM.IsEventStoryAvailable(episode.ChapterId))
            {
                Common.Dialog.SystemMessageDialog.NeedUpdateAssetError();
                return;
            }

            if (episode.IsLocked)
            {
                MessageDialog.Open(
                    StorySelectEventDM.ConfirmTitle,
                    episode.UnlockCondition,
                    CommonDialog.DialogAttribute.YesButton);
            }
            else if (episode.IsUnlockable)
            {
                MessageDialog.Open(
                    StorySelectEventDM.ConfirmTitle,
                    episode.ConfirmMessage,
                    CommonDialog.YesNoDialogAttribute,
                    (t, p) =>
                    {
                        // Any answer other than Yes cancels the unlock.
                        if (t != CommonDialog.ButtonType.Yes)
                            return;

                        // Unlock failures show the returned message in an error dialog and do not
                        // open the story.
                        StorySelectEventDM.UnlockStoryEpisode(episode, () =>
                             {
                                 this.OnUnlockEpisode(cellAdaptor, () =>
                                 {
                                     var storyEventParam = StorySelectEventDM.GetStoryEventParam(episode);
                                     StorySubScene.OpenDownloadCapacityDialog(storyEventParam, () => StorySubScene.Open(storyEventParam));
                                 });
                             },
                        (errorMessage) => MessageDialog.Open(StorySelectEventDM.ErrorTitle, errorMessage));
                    });
            }
            else
            {
                var storyEventParam = StorySelectEventDM.GetStoryEventParam(episode);
                StorySubScene.OpenDownloadCapacityDialog(storyEventParam, () => StorySubScene.Open(storyEventParam));
            }
        }


        /// <summary>
        /// The guarded loading screen stays until the unlock sound finishes, and endCallback runs
        /// only then. Meanwhile the cell's episode is replaced by the entry at the same index in a
        /// freshly fetched list, which assumes that list keeps the same order, and the key count
        /// label is refreshed.
        /// </summary>
        private void OnUnlockEpisode(CellAdaptor<StorySelectEventDM.EventStoryEpisode> cellAdaptor, System.Action endCallback)
        {
            Loading.Show(Loading.LoadingType.Guarded);
            Sound.Instance.Play(StorySelectEventDM.GetUnlockSeCue(), (info) =>
            {
                Loading.Hide(Loading.LoadingType.Guarded);
                endCallback.Invoke();
            });

            var updataList = StorySelectEventDM.GetEventStoryEpisodeList(cellAdaptor.ValueObject.ChapterId);
            cellAdaptor.UpdateValueObject(updataList[cellAdaptor.Index]);
            this.eventStoryKeyLabel.text = string.Format(LocaleDM.GetText("story", "ui_View_StorySelect_EventStory_EventStoryEpisode_2"), StorySelectEventDM.GetEventStoryKeyCount());
        }
    }
}
