/*
 * Loads the supporters for one live through LiveSupporterSelectDM, shows them in a virtual
 * vertical list, and lets the user filter the list or pick a supporter to move on to deck
 * selection. Setup must run before LoadDM, because LoadDM fetches with the LiveIdentifer that
 * Setup stores. LoadDM keeps the fetched list as the unfiltered source. OnLoad then shows that
 * list and clears any filter query. Each filter result is computed from the unfiltered list, so
 * filters replace one another rather than narrowing earlier results. Clicking a cell hands the
 * live identifier and the chosen supporter to the deck selection sub-scene.
 */
using System.Collections.Generic;
using Penguin.DM;
using Penguin.DM.Dbapi;
using LiveSupporter = Penguin.DM.LiveSupporterSelectDM.LiveSupporter;
using Jackpot;
using UnityEngine;
using UnityEngine.UI;
using System;
using Penguin.View.Common.Dialog;
using LiveIdentifer = Penguin.DM.LiveSelectDM.LiveIdentifer;
using Penguin.View.Common;
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.AsyncRunner;
using Penguin.Loader;
using Penguin.Extends;
using Jigbox.Tween;
using Jigbox;
using Penguin.View.Common.UserBasic;

namespace Penguin.View.LivePrepare
{
    /// <summary>
    /// ライブサポーター選択画面.
    /// </summary>
    public class LiveSupporterSelect : SubSceneBase
    {
        /// <summary>
        /// Set only by BindEntryPointBase. OnSupporterClick calls through it, so it must be bound
        /// before any cell is clicked.
        /// </summary>
        protected EntryPointBase entryPointBase;
        /// <summary>
        /// Assigned in Setup, then read by LoadDM, the filter callback and the deck selection
        /// parameters.
        /// </summary>
        protected LiveIdentifer liveIdentifer;

        [SerializeField]
        private ListViewVertical listView = null;
        [SerializeField]
        private SimpleButton filterButton = null;
        [SerializeField]
        private View.Common.SceneTitle sceneTitle = null;
        [SerializeField]
        private LiveInfo liveinfo = null;

        /// <summary>
        /// The list currently displayed. UpdateCell indexes into it, so it must stay in step with
        /// listView.VirtualCellCount, which ReloadSupporterList keeps.
        /// </summary>
        private IList<LiveSupporter> supporterList = null;
        /// <summary>
        /// The full fetched list. Every filter starts from this list, not from the filtered result.
        /// </summary>
        private IList<LiveSupporter> noFilterSupporterList = null;
        /// <summary>
        /// The last query returned by the filter dialog. It is passed back when the dialog reopens
        /// and is reset to null on each OnLoad.
        /// </summary>
        private FilterSorterQuery query = null;

        /// <inheritdoc/>
        public override bool StopBGMRestarterOnLoad
        {
            get
            {
                return false;
            }
        }

        /// <inheritdoc/>
        public override string TransitionAssetPath
        {
            get
            {
                return AssetPath.ClearFadeTransitionPath;
            }
        }

        /// <summary>
        /// エントリポイント保持.
        /// </summary>
        public void BindEntryPointBase(EntryPointBase e)
        {
            entryPointBase = e;
        }

        /// <inheritdoc/>
        public override ICompleter LoadDM()
        {
            // The completer finishes only inside the fetch callback, after the unfiltered list has
            // been stored for OnLoad to use.
            return new Completer((complete) =>
            {
                LiveSupporterSelectDM.FetchLiveSupporters(liveIdentifer, (list) =>
                {
                    noFilterSupporterList = list;
                    complete.NullSafeInvoke();
                });
            });
        }

        /// <inheritdoc/>
        public IAsyncOperation PreLoadAssets()
        {
            // Loads the cell prefab asynchronously and hands it to the list view's instance
            // provider, which creates the cells from it.
            return AssetLoader.LoadAsync<GameObject>(AssetPath.LiveSupporterSelectCellPath, (cell) =>
            {
                (listView.CellProvider as InstanceProvider<GameObject>).Prefab = cell;
            });
        }

        /// <inheritdoc/>
        public override void Setup(object param)
        {
            // The parameter must be a LiveIdentifer; any other type makes the cast throw.
            liveIdentifer = (LiveIdentifer)param;
            liveinfo.Setup(liveIdentifer.Live.LiveId, liveIdentifer.Difficulty);
        }

        /// <inheritdoc/>
        public override void OnLoad()
        {
            // Music is stopped only when this is the first sub-scene the entry point loads. The
            // flag is then set, so later loads leave the music playing.
            EntryPoint entryPoint = entryPointBase as EntryPoint;
            if (entryPoint != null)
            {
                if (!entryPoint.HasLoadedAnySubScene)
                {
                    Sound.Instance.Stop(DM.Dbapi.SoundCategory.Music);
                }

                entryPoint.HasLoadedAnySubScene = true;
            }

            sceneTitle.SetTitle(LiveSupporterSelectDM.GetSuppoterSelectTitle(), LiveSupporterSelectDM.GetSuppoterSelectMessage());
            // The unfiltered list is shown first. Clearing the query means the next filter dialog
            // opens without earlier choices.
            ReloadSupporterList(noFilterSupporterList);

            this.query = null;
        }

        /// <inheritdoc/>
        protected override void OnAwake()
        {
            // Registers the filter button handler and the per-cell update handler once, when the
            // component wakes.
            filterButton.AddEvent(InputEventType.OnClick, OnClickFilterButton);
            listView.AddUpdateEvent(UpdateCell);
        }

        /// <summary>
        /// サポーターが押されたとき.
        /// </summary>
        protected virtual void OnSupporterClick(LiveSupporter supporter)
        {
            // Bundles the current live and the chosen supporter under the keys LiveDeckSelect
            // reads.
            Jackpot.Memory parameter = new Jackpot.Memory();
            parameter.Set(LiveDeckSelect.LiveIdentiferParamKey, liveIdentifer);
            parameter.Set(LiveDeckSelect.LiveSupporterParamKey, supporter);
            entryPointBase.LoadSubScene(SubSceneInfo.LiveDeckSelect, parameter);
        }

        /// <summary>
        /// サポーターリストをリロードする.
        /// </summary>
        private void ReloadSupporterList(IList<LiveSupporter> supporterList)
        {
            // The cell count follows the list size; a list of 3 gives cells for indexes 0 to 2.
            // RefreshAllCells then runs UpdateCell again for the cells on screen.
            this.supporterList = supporterList;
            listView.VirtualCellCount = supporterList.Count;
            listView.RefreshAllCells();

            // Scrolling is switched off while the tutorial is active.
            listView.GetComponent<ScrollRect>().enabled = !TutorialMainPlayDM.IsTutorial();
        }

        /// <summary>
        /// セル更新時.
        /// </summary>
        private void UpdateCell(GameObject item, int index)
        {
            var cell = item.GetComponent<LiveSupporterSelectCell>();
            // Each cell gets OnSupporterClick as its click callback.
            cell.Setup(supporterList[index], OnSupporterClick);
        }

        /// <summary>
        /// フィルターボタンを押したとき.
        /// </summary>
        private void OnClickFilterButton()
        {
            // Builds the dialog parameters from the supporter-select filter and sort settings,
            // seeded with the current query.
            var memory = FilterDialogItem.CreateParameter(FilterSorterDM.GetFilterSorter(DM.Dbapi.FilterSorterScene.SupporterSelect, query));
            FilterDialogItem.OpenDialog(memory, FilterCallback);
        }

        /// <summary>
        /// フィルターが押されたときのコールバック.
        /// </summary>
        private void FilterCallback(Jackpot.IMemory parameter)
        {
            // The field takes the returned value even when it is null. Only a non-null query
            // refilters; otherwise the displayed list stays as it was.
            this.query = parameter.Get<FilterSorterQuery>(FilterDialogItem.QueryParamKey);
            if (query != null)
            {
                // Filtering always starts from the unfiltered list, so any earlier filter is
                // discarded.
                IList<LiveSupporter> list = LiveSupporterSelectDM.FilterLiveSupporters(liveIdentifer, query, noFilterSupporterList);
                ReloadSupporterList(list);
            }
        }
    }
}
