/*
 * Shows the current idol's still gallery as a tile list with filter and sort dialogs and an
 * owned/total counter. OnLoad fetches every still for the idol once into stillList and applies the
 * stored query. Each confirmed filter or sort dialog result runs ReloadList again against that
 * same cached list, saves the query, and binds freshly built adaptors to the tile view. LoadAssets
 * supplies the tile view's cell prefab. BindEntryPoint has to run before Setup, OnLoad or
 * TransitionAssetPath, because they all dereference entryPoint. Tapping an owned still goes
 * through a download capacity check before the viewer subscene opens, while an unowned still shows
 * its hint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jackpot;
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Still = Penguin.DM.IdolStillDM.Still;
using Penguin.View.Title;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Button;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Scroll;
using UnityEngine;

namespace Penguin.View.Idol
{
    /// <summary>
    /// スチルギャラリーの画面クラス
    /// </summary>
    public class IdolStill : SubSceneBase
    {
        /// <summary>
        /// Set by BindEntryPoint and used for the scene title, the current idol, the active
        /// subscene and subscene loading, so every use assumes it was bound first.
        /// </summary>
        private EntryPoint entryPoint = null;

        [SerializeField]
        private SimpleButton filterButton = null;

        [SerializeField]
        private SimpleButton sorterButton = null;

        [SerializeField]
        private RectTransform sortOrderIcon = null;

        [SerializeField]
        private LocalizedText ownedCount = null;

        [SerializeField]
        private PenguinTileList tileView = null;

        /// <summary>
        /// Adaptors currently bound to the tile view, replaced as a whole on each ReloadList.
        /// </summary>
        private IList<CellAdaptor<Still>> stillThumbnails = null;

        /// <summary>
        /// Unfiltered stills of the current idol, loaded in OnLoad; every filter or sort pass
        /// starts from this full list, so an earlier filter never narrows a later one.
        /// </summary>
        private List<Still> stillList = null;

        public IdolStill()
        {
        }

        public override string TransitionAssetPath
        {
            get
            {
                // When there is no active subscene the check fails and the clear fade transition
                // is used.
                SubSceneBase currentSubScene = this.entryPoint.SubSceneController.GetActiveSubScene();

                // スチルビューワー -> スチルギャラリーの時だけderiveを使用
                if (currentSubScene != null && currentSubScene.name == SubSceneInfo.IdolStillViewer.SubSceneName)
                {
                    return base.TransitionAssetPath;
                }

                return AssetPath.ClearFadeTransitionPath;
            }
        }

        public void BindEntryPoint(EntryPoint e)
        {
            this.entryPoint = e;
        }

        /// <summary>
        /// Loads the thumbnail prefab asynchronously and gives it to the tile view as its cell
        /// template when it arrives; the returned operation lets the caller wait for that load.
        /// </summary>
        public override IAsyncOperation LoadAssets()
        {
            return AssetLoader.LoadAsync<GameObject>(AssetPath.StillThumbnailPath, prefab =>
            {
                this.tileView.CellPrefab = prefab;
            });
        }

        public override void Setup(object param)
        {
            this.entryPoint.SetSceneTitle(LocaleDM.GetText("idol", "ui_View_Idol_IdolStill_1"), LocaleDM.GetText("idol", "ui_View_Idol_IdolStill_2"));
        }

        public override void OnLoad()
        {
            this.stillList = IdolStillDM.GetAllStillList(this.entryPoint.CurrentIdol.IdolId);
            // Reads the query stored under the still-list scene key, the same key ReloadList saves
            // under, so the gallery reopens with the last applied filter and order.
            FilterSorterQuery query = FilterSorterDM.GetFilterSorterQuery(FilterSorterScene.StillList);
            this.ReloadList(query);
        }

        public override void OnUnload()
        {
        }

        protected override void OnAwake()
        {
            // Handlers are registered once at awake; each opens a dialog whose callback may reload
            // the list.
            this.filterButton.AddEvent(InputEventType.OnClick, this.OnClickFilterButton);
            this.sorterButton.AddEvent(InputEventType.OnClick, this.OnClickSorterButton);
        }

        private void OnClickFilterButton()
        {
            IMemory param = FilterDialogItem.CreateParameter(FilterSorterScene.StillList);
            FilterDialogItem.OpenDialog(param, this.FilterCallback);
        }

        private void OnClickSorterButton()
        {
            IMemory param = SorterDialogItem.CreateParameter(FilterSorterScene.StillList);
            SorterDialogItem.OpenDialog(param, this.SorterCallback);
        }

        private void FilterCallback(IMemory parameter)
        {
            // When the dialog reports false, the list, the counter and the saved query all stay as
            // they were.
            bool shouldFilter = parameter.Get<bool>(FilterDialogItem.ShouldFilterParamKey);
            if (!shouldFilter)
            {
                return;
            }

            FilterSorterQuery query = parameter.Get<FilterSorterQuery>(FilterDialogItem.QueryParamKey);
            this.ReloadList(query);
        }

        private void SorterCallback(IMemory parameter)
        {
            // The sorter dialog result is read through its own ShouldFilterParamKey, with the same
            // early return.
            bool shouldFilter = parameter.Get<bool>(SorterDialogItem.ShouldFilterParamKey);
            if (!shouldFilter)
            {
                return;
            }

            FilterSorterQuery query = parameter.Get<FilterSorterQuery>(SorterDialogItem.QueryParamKey);
            this.ReloadList(query);
        }

        private void ReloadList(FilterSorterQuery query)
        {
            // Flips the order icon vertically: Asc keeps a y scale of 1, and any other order
            // mirrors it with -1.
            this.sortOrderIcon.localScale = new Vector3(1, query.Order == SortOrder.Asc ? 1 : -1, 1);

            // Only a SorterInfo sorter provides a display name; with any other sorter type the
            // button label keeps its previous text.
            var sorterDM = query.Sorter as SorterInfo;
            if (sorterDM != null)
            {
                this.sorterButton.SetText(sorterDM.Name);
            }

            List<Still> filteredList = IdolStillDM.GetFilterStillList(this.stillList, query);

            // filter save
            FilterSorterDM.SaveFilterSorterQuery(FilterSorterScene.StillList, query);

            // 取得数計算
            this.ownedCount.text = string.Format("{0}/{1}", filteredList.Count(x => x.Owned == true), filteredList.Count);

            // 一覧表示
            this.stillThumbnails = CellAdaptor<Still>.CreateAdaptorList(filteredList, OnClickStill);
            this.tileView.BindAdaptors(this.stillThumbnails);
        }

        private void OnClickStill(IAdaptor adaptor)
        {
            // Adaptors of any other type are ignored.
            CellAdaptor<Still> still = adaptor as CellAdaptor<Still>;
            if (still == null)
            {
                return;
            }

            // 所持がない場合は入手方法モーダルダイアログ表示
            if (!still.ValueObject.Owned)
            {
                MessageDialog.Open(IdolStillDM.HintTitle, still.ValueObject.Hint);
                return;
            }

            // Navigation happens only inside the callback of the capacity check for the still's
            // package, so the viewer opens only when that check invokes it.
            StillViewer.CheckDownloadableCapacity(still.ValueObject.PackageName, () =>
            {
                // ビューワの画面へ遷移
                IMemory viewerParam = StillViewer.CreateParameter(still.ValueObject);
                this.entryPoint.LoadSubScene(new SubScene(SubSceneInfo.IdolStillViewer, viewerParam), true);
            });
        }
    }
}
