/*
 * Builds and runs a filter dialog that collects the user's chosen filter and sort conditions into
 * a FilterSorterQuery. Setup resolves a FilterSorter. It uses the one passed in, or it fetches one
 * from FilterSorterDM by scene and an optional query, and widens the dialog when the groups are
 * wide. OnOpen then creates one group view per filter group and records each in filterGroupMap by
 * condition type. On Yes, each view's toggled conditions and the model's selected sort condition
 * are packed into a query and stored in Parameter. The query can only be built while
 * filterGroupMap is filled, that is after OnOpen and before OnClose, because OnClose closes every
 * view and drops the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jackpot;
using Penguin.DM;
using UnityEngine;
using Penguin.DM.Dbapi;
using Penguin.Extends;

namespace Penguin.View.Common.Dialog
{
    public class FilterDialogItem : CommonDialogItemBase
    {
        #region define

        /// <summary>
        /// These key strings match SorterDialogItem's own keys, so a caller reads the result memory
        /// the same way from either dialog.
        /// </summary>
        public static readonly string SceneParamKey = "FilterSorterSceneKey";
        public static readonly string QueryParamKey = "FilterSorterQueryKey";
        public static readonly string ShouldFilterParamKey = "FilterSorterShouldFilterParamKey";
        public static readonly string FilterSorterKey = "FilterSorterKey";

        #endregion

        #region field

        [SerializeField]
        private GameObject gridGroupPrefab; //フィルター（グリッド）

        [SerializeField]
        private GameObject listGroupPrefab; //フィルター（リスト）

        [SerializeField]
        private Transform groupGrid;

        private FilterSorter filterAndSorter;

        /// <summary>
        /// Filled in SetupContent with one view per filter group, keyed by that group's CondType;
        /// it stays null when FilterGroups is null and after OnClose.
        /// </summary>
        private Dictionary<FilterCondType, FilterSorterGroup> filterGroupMap;
        /// <summary>
        /// Kept in a field rather than returned as a constant because Setup may OR HorizonLarge
        /// into it; Attribute returns this field.
        /// </summary>
        private CommonDialog.DialogAttribute dialogAttribute = CommonDialog.DialogAttribute.YesButton
                                                               | CommonDialog.DialogAttribute.NoButton
                                                               | CommonDialog.DialogAttribute.YellowFrame;

        #endregion

        #region properties

        public override CommonDialog.DialogAttribute Attribute { get { return dialogAttribute; } }

        public override string Title
        {
            get { return LocaleDM.GetText("common", "ui_View_Common_DialogItem_FilterAndSorter_FilterDialogItem_1"); }
        }

        #endregion

        #region method

        public static IMemory CreateParameter(FilterSorterScene scene)
        {
            var param = new Memory();
            param.Set(SceneParamKey, scene);
            return param;
        }

        /// <summary>
        /// With this parameter, Setup takes the given FilterSorter as is and does no FilterSorterDM
        /// lookup.
        /// </summary>
        public static IMemory CreateParameter(FilterSorter filter)
        {
            var param = new Memory();
            param.Set(FilterSorterKey, filter);
            return param;
        }

        public static IMemory CreateParameter(FilterSorterScene scene, FilterSorterQuery query)
        {
            var param = new Memory();
            param.Set(SceneParamKey, scene);
            param.Set(QueryParamKey, query);
            return param;
        }

        /// <summary>
        /// The first argument of the close handler is dropped, so the caller's callback only
        /// receives the result memory.
        /// </summary>
        public static void OpenDialog(IMemory parameter, Action<IMemory> callback)
        {
            CommonDialog.Open(AssetPath.FilterDialogItemPath, parameter, (t, p) =>
            {
                callback.NullSafeInvoke(p);
            });
        }

        /// <summary>
        /// ダイアログの中身を作る
        /// </summary>
        public override void Setup(IMemory parameter)
        {
            // On this path Setup returns at once, so the width check and BuildCommonParts below
            // are not reached.
            if (parameter.ContainsKey(FilterSorterKey))
            {
                filterAndSorter = parameter.Get<FilterSorter>(FilterSorterKey);
                return;
            }

            var scene = parameter.Get<FilterSorterScene>(SceneParamKey);
            // The second argument is the fallback when no query was stored, so the two-argument
            // CreateParameter(scene) leads to a null query here.
            var query = parameter.Get<FilterSorterQuery>(QueryParamKey, null);
            filterAndSorter = FilterSorterDM.GetFilterSorter(scene, query);

            //横幅の合計が大きい場合はダイアログを横長にする
            if (filterAndSorter.FilterGroups.Sum(x => x.HorizontalCellCount) > 2)
            {
                // Example: groups with HorizontalCellCount 2 and 1 sum to 3, which is above 2, so
                // the dialog is widened; a single 2-cell group keeps the normal width.
                dialogAttribute |= CommonDialog.DialogAttribute.HorizonLarge;
            }
            DialogBase.BuildCommonParts();
        }

        public override void OnOpen()
        {
            base.OnOpen();
            // Group views are built here, at open, after Setup has set filterAndSorter.
            SetupContent();
        }

        public override void OnClose()
        {
            base.OnClose();
            // The null check covers a second close and the case where SetupContent returned early
            // without building the map.
            if (filterGroupMap != null)
            {
                foreach (var sortGroup in filterGroupMap.Values)
                {
                    sortGroup.Close();
                }
                filterGroupMap = null;
            }
        }

        public override void OnYes()
        {
            var param = new Memory();
            param.Set(QueryParamKey, CreateFilterSorterQuery());
            param.Set(ShouldFilterParamKey, true);
            // The result memory replaces Parameter before the base call, so the query is in place
            // when the base Yes handling runs.
            Parameter = param;
            base.OnYes();
        }

        public override void OnNo()
        {
            var param = new Memory();
            param.Set(ShouldFilterParamKey, false);
            Parameter = param;
            base.OnYes();
        }

        #endregion

        #region private

        private void SetupContent()
        {
            // With no filter groups, no views are built and filterGroupMap stays null.
            if (filterAndSorter.FilterGroups == null)
            {
                return;
            }
            filterGroupMap = new Dictionary<FilterCondType, FilterSorterGroup>();
            for (int i = 0; i < filterAndSorter.FilterGroups.Count; i++)
            {
                var group = filterAndSorter.FilterGroups[i];
                var filterGroupType = group.CondType;
                // A group more than one cell wide uses the grid prefab; for example, a count of 2
                // picks grid, and 1 or 0 picks list.
                var groupPrefab = group.HorizontalCellCount > 1 ? gridGroupPrefab : listGroupPrefab;
                var groupObj = Instantiate(groupPrefab);
                // Passing false keeps the prefab's local position and scale relative to groupGrid
                // instead of preserving its world placement.
                groupObj.transform.SetParent(groupGrid, false);
                groupObj.SetActive(true);

                //タイトルテキストを検出して値を設定
                var tv = GetTitleTextView(groupObj.transform);
                if (tv != null)
                {
                    tv.Text = FilterSorterDM.GetFrameTitle(filterGroupType);
                }

                //フィルタ
                var filterSorterGroup = groupObj.GetComponent<FilterSorterGroup>();
                filterSorterGroup.Setup(group, true);
                // Dictionary.Add throws if two filter groups share a CondType.
                filterGroupMap.Add(filterGroupType, filterSorterGroup);
            }
        }

        private FilterSorterQuery CreateFilterSorterQuery()
        {
            var filterCondMap = GetFilterQuery();

            IFilterSorterCondition sortCond = null;
            var order = SortOrder.Asc;
            if (filterAndSorter.SorterGroup != null)
            {
                // The sort condition is the first IsSelected entry in the model's sorter group, or
                // null if none is selected; with no sorter group it stays null and the order stays
                // Asc.
                sortCond = filterAndSorter.SorterGroup.CondList.FirstOrDefault(x => x.IsSelected);
                order = filterAndSorter.SorterGroup.Order;
            }

            return new FilterSorterQuery(filterCondMap, sortCond, order);
        }

        private Dictionary<FilterCondType, IList<IFilterSorterCondition>> GetFilterQuery()
        {
            var filterCondMap = new Dictionary<FilterCondType, IList<IFilterSorterCondition>>();
            foreach (var filter in filterAndSorter.FilterGroups)
            {
                // The indexer throws KeyNotFoundException if the map lacks this CondType, so every
                // filter group must have had a view created in SetupContent.
                var filterGroup = filterGroupMap[filter.CondType];
                var conditions = filterGroup.GetToggleConditions();
                filterCondMap.Add(filter.CondType, conditions);
            }
            return filterCondMap;
        }

        private Jigbox.Components.TextView GetTitleTextView(Transform trans)
        {
            // Each direct child is searched in order, including that child and its descendants and
            // inactive objects (the true argument). The first TextView found is returned, and the
            // root's own components are not checked.
            for (int i = 0; i < trans.childCount; i++)
            {
                Transform t = trans.GetChild(i);
                var tv = t.GetComponentInChildren<Jigbox.Components.TextView>(true);
                if (tv != null)
                {
                    return tv;
                }
            }
            return null;
        }
        
        #endregion
    }
}
