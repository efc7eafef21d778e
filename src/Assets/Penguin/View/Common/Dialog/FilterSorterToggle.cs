/*
 * Drives one on/off toggle that shows a condition's name in both its on and off labels and reports
 * every change through a callback. The data overload sets the starting state from IsSelected and,
 * when a ToggleGroup is given, lets the group decide whether a change is allowed and registers the
 * toggle with it. The name-only overload sets just the labels and callback, leaving Data null.
 */
using System;
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using Penguin.Extends;
using UnityEngine;

namespace Penguin.View.Common.Dialog
{
    public class FilterSorterToggle : ViewBase
    {
        #region field

        [SerializeField]
        private LocalizedText onText; //オン時テキスト

        [SerializeField]
        private LocalizedText offText; //オフ時テキスト

        [SerializeField]
        private GameObjectToggle toggle;

        private IFilterSorter data;

        #endregion

        #region properties

        /// <summary>
        /// Reads and writes the toggle state directly; it does not update the IsSelected flag of
        /// Data.
        /// </summary>
        public bool IsToggleOn
        {
            set { toggle.IsOn = value; }
            get { return toggle.IsOn; }
        }

        public IFilterSorter Data { get { return data; } }

        #endregion

        #region method

        public void Setup(IFilterSorter data, ToggleGroup toggleGroup, Action changeValue)
        {
            this.data = data;
            onText.text = offText.text = data.Name;
            toggle.IsOn = data.IsSelected;
            if (toggleGroup != null)
            {
                // The group's check runs before each change, so a group can refuse, for example,
                // to turn off its last selected toggle.
                toggle.ValueChangeValidator = toggleGroup.CanChangeValue; //trueなら変化可、falseなら不可
                toggleGroup.Add(toggle, null);
            }
            toggle.OnValueChangedDelegates.Add(() => changeValue.NullSafeInvoke()); //値が変化したら呼ばれる
        }

        public void Setup(string name, Action changeValue)
        {
            onText.text = offText.text = name;
            toggle.OnValueChangedDelegates.Add(() => changeValue.NullSafeInvoke()); //値が変化したら呼ばれる
        }
        #endregion
    }
}
