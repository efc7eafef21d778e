/*
 * Drives a sort button that shows the current sort direction and the name of the selected sort
 * condition for one FilterSorterScene. Setup stores the scene and a change callback, then draws
 * the stored query at once. A click opens the sorter dialog, and its result is drawn the same way.
 * Setup must run before the first click, because the dialog parameter is built from currentScene.
 */
using Penguin.DM;
using Penguin.DM.Dbapi;
using Jackpot;
using Jigbox.Components;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using System;
using System.Linq;
using UnityEngine;

namespace Penguin.View.Common
{
	public class SorterButton : ViewBase
	{
        [SerializeField]
        private SimpleButton button;

        [SerializeField]
        private Transform icon;

        [SerializeField]
        private LocalizedText label;

        private FilterSorterScene currentScene;

        private Action<FilterSorterQuery> onChange;

        public void Setup(FilterSorterScene currentScene, Action<FilterSorterQuery> onChange)
        {
            this.currentScene = currentScene;
            this.onChange = onChange;
            var query = FilterSorterDM.GetFilterSorterQuery(currentScene);
            // UpdateView also calls onChange, so the caller's callback fires once during Setup
            // with the stored query.
            UpdateView(query);
        }

        #region Override Methods
        protected override void OnAwake()
        {
            button.AddEvent(InputEventType.OnClick, OnClickButton);
        }
        #endregion Override Methods

        #region Private Methods
        private void OnClickButton()
        {
            var param = SorterDialogItem.CreateParameter(this.currentScene);

            SorterDialogItem.OpenDialog(param, Callback);
        }

        private void Callback(IMemory parameter)
        {
            // A dialog result without a query under QueryParamKey leaves the view and onChange
            // untouched.
            var query = parameter.Get<FilterSorterQuery>(SorterDialogItem.QueryParamKey);

            if (query != null)
            {
                UpdateView(query);
            }
        }

        private void UpdateView(FilterSorterQuery query)
        {
            // A descending order turns the icon 180 degrees around Z, and any other order resets
            // it to no rotation.
            icon.localEulerAngles = query.Order == SortOrder.Desc ? Vector3.forward * 180f : Vector3.zero;
            
            var filterSorter = FilterSorterDM.GetFilterSorter(currentScene, query);

            // The label shows the first condition flagged IsSelected in the sorter group that
            // FilterSorterDM builds for this scene and query.
            var selected = filterSorter.SorterGroup.CondList.FirstOrDefault(x => x.IsSelected);

            label.text = selected.Name;

            onChange.NullSafeInvoke(query);
        }
        #endregion Private Methods
    }
}
