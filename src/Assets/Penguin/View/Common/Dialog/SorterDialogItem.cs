/*
 * Shows a sort-only dialog in which the user picks one sort condition and flips ascending or
 * descending. Setup loads the scene's FilterSorter with no query and may widen the dialog. OnOpen
 * activates the sorter grid, fills it from the model's sorter group and sets the switch from the
 * stored order. On Yes, the model's existing filter selections are passed through unchanged,
 * together with the toggled sort condition and the switch's order, as a FilterSorterQuery in
 * Parameter.
 */
using System.Linq;
using Jackpot;
using Penguin.AsyncRunner;
using UnityEngine;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;

namespace Penguin.View.Common.Dialog
{
    public class SorterDialogItem : CommonDialogItemBase
    {
        #region define

        /// <summary>
        /// These key strings match FilterDialogItem's keys, so callers of both dialogs read the
        /// result the same way.
        /// </summary>
        public static readonly string SceneParamKey = "FilterSorterSceneKey";
        public static readonly string QueryParamKey = "FilterSorterQueryKey";
        public static readonly string ShouldFilterParamKey = "FilterSorterShouldFilterParamKey";

        #endregion

        #region field

        [SerializeField]
        private GameObject gridGroup; //ソート

        [SerializeField]
        private Jigbox.Components.ToggleSwitch switchToggle;

        private FilterSorter filterAndSorter;

        /// <summary>
        /// Assigned in SetupContent only when the model has a sorter group, and read in
        /// CreateFilterSorterQuery.
        /// </summary>
        private FilterSorterGroup sorterGroup;
        private CommonDialog.DialogAttribute dialogAttribute = CommonDialog.DialogAttribute.YesButton
                                                               | CommonDialog.DialogAttribute.NoButton
                                                               | CommonDialog.DialogAttribute.YellowFrame;

        #endregion

        #region properties

        public override CommonDialog.DialogAttribute Attribute { get { return dialogAttribute; } }

        public override string Title
        {
            get { return LocaleDM.GetText("common", "ui_View_Common_DialogItem_FilterAndSorter_SorterDialogItem_1"); }
        }

        #endregion

        #region method

        public static IMemory CreateParameter(FilterSorterScene scene)
        {
            var param = new Memory();
            param.Set(SceneParamKey, scene);
            return param;
        }

        public static void OpenDialog(IMemory parameter, System.Action<IMemory> callback)
        {
            CommonDialog.Open(AssetPath.SorterDialogItemPath, parameter, (t, p) =>
            {
                callback.NullSafeInvoke(p);
            });
        }

        /// <summary>
        /// ダイアログの中身を作る
        /// </summary>
        public override void Setup(IMemory parameter)
        {
            base.Setup(parameter);
            var scene = parameter.Get<FilterSorterScene>(SceneParamKey);
            filterAndSorter = FilterSorterDM.GetFilterSorter(scene, null);
            // Only the sorter group's width counts here: a group 3 cells wide gets HorizonLarge,
            // while one 2 cells wide keeps the normal width.
            if (filterAndSorter.SorterGroup.HorizontalCellCount > 2)
            {
                dialogAttribute |= CommonDialog.DialogAttribute.HorizonLarge;
            }
            DialogBase.BuildCommonParts();
        }

        public override void OnOpen()
        {
            base.OnOpen();
            SetupContent();
        }

        public override void OnClose()
        {
            base.OnClose();
            // Closes the group view and clears the reference, so a second close does nothing.
            if (sorterGroup != null)
            {
                sorterGroup.Close();
                sorterGroup = null;
            }
        }

        public override void OnYes()
        {
            var param = new Memory();
            param.Set(QueryParamKey, CreateFilterSorterQuery());
            param.Set(ShouldFilterParamKey, true);
            Parameter = param;
            base.OnYes();
        }

        public override void OnNo()
        {
            var param = new Memory();
            param.Set(ShouldFilterParamKey, false);
            Parameter = param;
            // The No result holds only the false flag and carries no query.
            base.OnNo();
        }
        #endregion

        #region private

        private void SetupContent()
        {
            //ソート
            if (filterAndSorter.SorterGroup != null)
            {
                gridGroup.SetActive(true);
                sorterGroup = gridGroup.GetComponent<FilterSorterGroup>();
                var sorter = filterAndSorter.SorterGroup;
                sorterGroup.Setup(sorter, true);
                // Switch on means ascending; the same mapping is read back when the query is
                // built.
                switchToggle.IsOn = filterAndSorter.SorterGroup.Order == SortOrder.Asc;
                // The handler only plays a sound; the order itself is read from the switch when
                // Yes is pressed.
                switchToggle.AddEvent(OnValueChangedSwitchToggle);
            }
        }

        void OnValueChangedSwitchToggle(bool isOnToggle)
        {
            //昇順/降順の切り替え時にSEを鳴らす
            SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.SortDialogOnoff));
        }

        private FilterSorterQuery CreateFilterSorterQuery()
        {
            var filterCondMap = new System.Collections.Generic.Dictionary<FilterCondType, System.Collections.Generic.IList<IFilterSorterCondition>>();
            foreach (var filter in filterAndSorter.FilterGroups)
            {
                // Filters cannot be changed in this dialog, so each group's currently IsSelected
                // conditions are copied into the query as they are, cast to the interface type.
                filterCondMap.Add(filter.CondType, filter.CondList.Where(x => x.IsSelected).Select(x => (IFilterSorterCondition)x).ToList());
            }

            // Takes the first condition toggled in the group view, or null when none is toggled.
            var sortCond = sorterGroup.GetToggleConditions().FirstOrDefault();
            // Example: with the switch on the query sorts Asc, and with it off the query sorts
            // Desc, whatever order the model held.
            var order = switchToggle.IsOn ? SortOrder.Asc : SortOrder.Desc;

            return new FilterSorterQuery(filterCondMap, sortCond, order);
        }
        #endregion
    }
}
