/*
 * Event-story chapter list sub-scene. LoadAssets supplies the cell prefab, OnAwake registers
 * UpdateCell with the list view, and OnLoad fills the list using the stored filter query for this
 * scene. The filter button opens a filter dialog seeded with the last query chosen here, and the
 * returned query is kept and used to reload the list. Picking a chapter opens the episode
 * sub-scene with that chapter under EventStoryEpisode.ChapterKey, unless the chapter is open but
 * its event story is unavailable, which shows an update-assets error.
 */
using Jigbox;
using Jigbox.Components;
using Penguin.DM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Dialog;
using System.Collections.Generic;
using UnityEngine;

namespace Penguin.View.StorySelect
{
    public class EventStoryChapter : SubSceneBase
    {
        [SerializeField] private ListViewVertical listView;
        [SerializeField] private SimpleButton filterButton;
        [SerializeField] private LocalizedText filterText;

        public override string TransitionAssetPath
        {
            get { return AssetPath.ClearFadeTransitionPath; }
        }

        private EntryPoint entryPoint;
        private List<StorySelectEventDM.EventStoryChapter> chapterList;

        /// <summary>
        /// Last query returned by the filter dialog; null until one is returned, and not read by
        /// OnLoad, which takes the query from FilterSorterDM.
        /// </summary>
        private FilterSorterQuery filterSorterQuery = null;

        public override IAsyncOperation LoadAssets()
        {
            return AssetLoader.LoadAsync<GameObject>(AssetPath.EventStoryChapterCellPath,
                obj => ((InstanceProvider<GameObject>)this.listView.CellProvider).Prefab = obj);
        }

        /// <summary>
        /// Must run before Setup, which uses the entry point; it also subscribes the filter button.
        /// </summary>
        public void BindEntryPoint(EntryPoint e)
        {
            this.entryPoint = e;
            this.filterButton.AddEvent(InputEventType.OnClick, this.OnClickFilterButton);
        }

        public override void Setup(object param)
        {
            base.Setup(param);

            this.entryPoint.SetTitle(StorySelectEventDM.GetEventStoryChapterTitle(), StorySelectEventDM.GetEventStoryChapterDetail());
        }

        public override void OnUnload()
        {
            base.OnUnload();

            // Cells are cleared on unload; OnLoad rebuilds them.
            this.listView.ClearAllCells();
        }

        public override void OnLoad()
        {
            var query = FilterSorterDM.GetFilterSorterQuery(DM.Dbapi.FilterSorterScene.EventStorySelect);
            this.ReloadEventStoryChapterList(query);
        }

        protected override void OnAwake()
        {
            // UpdateCell is registered by its name, so the method name must stay as written.
            this.listView.OnUpdateCellDelegates.Add(this, "UpdateCell", null, 0);
        }

        private void ReloadEventStoryChapterList(FilterSorterQuery query)
        {
            chapterList = StorySelectEventDM.GetEventStoryChapterList(query);

            // The label shows the first StoryEventTime filter's name; with no such filter it shows
            // a default text.
            if (query.Filters != null && query.Filters.ContainsKey(DM.Dbapi.FilterCondType.StoryEventTime))
            {
                var filter = (StoryEventTimeFilter)query.Filters[DM.Dbapi.FilterCondType.StoryEventTime][0];
                filterText.text = filter.Name;
            }
            else
            {
                filterText.text = LocaleDM.GetText("story", "ui_View_StorySelect_EventStory_EventStoryChapter_3");
            }

            // The virtual count equals chapterList's length, so every index passed to UpdateCell
            // stays in range.
            this.listView.VirtualCellCount = this.chapterList.Count;
            this.listView.RefreshAllCells(true);
        }

        /// <summary>
        /// Called by the list view for a cell and its index into chapterList.
        /// </summary>
        private void UpdateCell(GameObject item, int index)
        {
            var chapterCell = item.GetComponent<EventStoryChapterCell>();
            chapterCell.Setup(this.chapterList[index], this.OnClickChapter);
        }

        private void OnClickChapter(StorySelectEventDM.EventStoryChapter chapter)
        {
            if (chapter.IsOpen && !StorySelectEventDM.IsEventStoryAvailable(chapter.Id))
            {
                Common.Dialog.SystemMessageDialog.NeedUpdateAssetError();
                return;
            }

            var param = new Jackpot.Memory();
            param.Set<StorySelectEventDM.EventStoryChapter>(EventStoryEpisode.ChapterKey, chapter);
            this.entryPoint.LoadSubScene(SubSceneInfo.EventStoryEpisode, param);
        }

        private void OnClickFilterButton()
        {
            Jackpot.IMemory parameter;

            if (filterSorterQuery != null)
            {
                parameter = FilterDialogItem.CreateParameter(DM.Dbapi.FilterSorterScene.EventStorySelect, filterSorterQuery);
            }
            else
            {
                parameter = FilterDialogItem.CreateParameter(DM.Dbapi.FilterSorterScene.EventStorySelect);
            }

            FilterDialogItem.OpenDialog(parameter, FilterCallback);
        }

        private void FilterCallback(Jackpot.IMemory parameter)
        {
            this.filterSorterQuery = parameter.Get<FilterSorterQuery>(FilterDialogItem.QueryParamKey);

            // A null result is still stored, so the next dialog opens with the default parameters,
            // but the list is left unchanged.
            if (filterSorterQuery != null)
            {
                this.ReloadEventStoryChapterList(filterSorterQuery);
            }
        }
    }
}
