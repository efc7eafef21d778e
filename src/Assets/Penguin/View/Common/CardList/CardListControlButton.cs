/*
 * Sort and filter buttons for a card list: each opens its dialog for the stored scene, and both
 * dialogs report back through one shared callback. When the dialog result asks for filtering, the
 * callback refreshes the sort label and direction arrow from the returned query and passes it to
 * onCloseDialog. Initialize must run before either button is tapped, since the dialogs are built
 * from the scene it stores.
 */
using System;
using Jackpot;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using UnityEngine;

namespace Penguin.View.Common.CardList
{
    public class CardListControlButton : ViewBase
    {
        [SerializeField] private SimpleButton sortButton;
        [SerializeField] private RectTransform sortOrderIcon;
        [SerializeField] private LocalizedText sortText;
        [SerializeField] private SimpleButton filterButton;
        [SerializeField] private GameObject filterIcon;
        
        private FilterSorterScene scene;
        private Action<FilterSorterQuery> onCloseDialog;
        private Action<FilterSorterQuery> onSortOrderChanged;

        public void Initialize(FilterSorterScene scene, FilterSorterQuery query, Action<FilterSorterQuery> onCloseDialog, Action<FilterSorterQuery> onSortOrderChanged)
        {
            this.scene = scene;
            this.onCloseDialog = onCloseDialog;
            this.onSortOrderChanged = onSortOrderChanged;
            UpdateView(query);
        }

        public void SetVisibleFilterButton(bool b)
        {
            filterButton.gameObject.SetActive(b);
        }
        
        public void SetVisibleSortButton(bool b)
        {
            sortButton.gameObject.SetActive(b);
        }

        protected override void OnAwake()
        {
            sortButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickSortButton);
            filterButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickFilterButton);
        }

        private void OnClickFilterButton()
        {
            var param = FilterDialogItem.CreateParameter(scene);
            FilterDialogItem.OpenDialog(param, SorterFilterCallback);
        }

        private void OnClickSortButton()
        {
            var param = SorterDialogItem.CreateParameter(scene);
            SorterDialogItem.OpenDialog(param, SorterFilterCallback);
        }

        /// <summary>
        /// Sort and filter dialogs both use the FilterDialogItem keys, so one handler serves both;
        /// a false flag leaves the view and the listener untouched.
        /// </summary>
        private void SorterFilterCallback(IMemory parameter)
        {
            var b = parameter.Get<bool>(FilterDialogItem.ShouldFilterParamKey);
            if (!b) return;
            
            var q = parameter.Get<FilterSorterQuery>(FilterDialogItem.QueryParamKey);
            UpdateView(q);
            onCloseDialog?.Invoke(q);
        }

        private void UpdateView(FilterSorterQuery query)
        {
            // Ascending keeps the arrow as drawn; any other order flips it vertically with a y
            // scale of -1.
            sortOrderIcon.localScale = new Vector3(1, query.Order == SortOrder.Asc ? 1 : -1, 1);
            // Only a SorterInfo carries a name, so other sorter types leave the previous label in
            // place.
            if (query.Sorter is SorterInfo sorterInfo)
            {
                sortText.text = sorterInfo.Name;
            }
        }
    }
}
