/*
 * Builds one toggle per filter or sort condition from a prefab and reports which conditions are
 * chosen. In single-select groups the toggles share a ToggleGroup, and the condition marked
 * IsSelected starts active. In multiple-select groups an extra "all" toggle stands for the state
 * where nothing is narrowed; OnChangeAllToggle and OnChangeSingleToggle keep it consistent with
 * the individual toggles. Setup must run before GetToggleConditions, and Close destroys the
 * created toggles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using UnityEngine;

namespace Penguin.View.Common.Dialog
{
    public class FilterSorterGroup : ViewBase
    {
        #region field

        [SerializeField]
        private GameObject togglePrefab; //トグル元

        [SerializeField]
        private ToggleGroup toggleGroup; //1つのみ選択可能なトグル

        private FilterSorterToggle allToggle; //複数選択可能なタイプで表示される「すべて」ボタン

        /// <summary>
        /// Null until Setup runs; holds the condition toggles in the order of group.CondList.
        /// </summary>
        private List<FilterSorterToggle> elementList;

        #endregion

        #region method

        /// <summary>
        /// When the "all" toggle is on, every condition is returned; otherwise only those toggled
        /// on. For example, with A, B and C and only B on, the result is [B].
        /// </summary>
        public IList<IFilterSorterCondition> GetToggleConditions()
        {
            if (allToggle != null && allToggle.IsToggleOn)
            {
                return elementList.Select(x => (IFilterSorterCondition)x.Data).ToList();
            }

            return elementList.Where(x => x.IsToggleOn).Select(x => (IFilterSorterCondition)x.Data).ToList();
        }

        public List<FilterSorterToggle> Setup(IFilterSorterGroup group, bool layoutIgnoreFirstToggle)
        {
            //トグルのセットアップ
            elementList = new List<FilterSorterToggle>();
            // Reset so that a single-select setup leaves no "all" toggle, which keeps
            // GetToggleConditions and OnChangeSingleToggle on their single-select paths.
            allToggle = null;
            for (int i = 0; i < group.CondList.Count; i++)
            {
                var toggleObj = Instantiate(togglePrefab);
                toggleObj.SetActive(true);
                var element = toggleObj.GetComponent<FilterSorterToggle>();

                if (group.SelectType == FilterSorterSelectType.Multiple)
                {
                    //複数選択可能タイプの場合はToggleGroupは使わない
                    element.Setup(group.CondList[i], null, () =>
                    {
                        OnChangeSingleToggle(element);
                    });
                    element.transform.SetParent(transform, false);
                    elementList.Add(element);
                }
                else
                {
                    //グループのトグルを追加
                    element.Setup(group.CondList[i], toggleGroup, null);
                    elementList.Add(element);
                    //選択されている項目をアクティブにする
                    if (group.CondList[i].IsSelected)
                    {
                        // The index i matches the element's position in elementList because
                        // elements are added in the same loop order.
                        toggleGroup.SetActive(i);
                    }
                }
            }

            if (group.SelectType == FilterSorterSelectType.Multiple)
            {
                //複数選択可能なものは、何も選択されていない状態が「すべて表示する」状態になるので
                //見た目でわかるように「すべて」のボタンを出す

                //すべてボタンを追加
                var allObj = Instantiate(togglePrefab);
                allObj.SetActive(true);
                allObj.transform.SetParent(transform, false);
                allToggle = allObj.GetComponent<FilterSorterToggle>();
                allToggle.Setup(LocaleDM.GetText("common", "ui_View_Common_DialogItem_FilterAndSorter_FilterSorterGroup_1"), OnChangeAllToggle);

                //すべての項目がonの場合はoffにして「すべて」の状態として扱う
                if (elementList.Count(x => x.IsToggleOn) == elementList.Count)
                {
                    elementList.ForEach(x => x.IsToggleOn = false);
                }

                allToggle.IsToggleOn = elementList.Count(x => x.IsToggleOn) == 0;
            }

            return elementList;
        }

        /// <summary>
        /// Destroys every created toggle and empties elementList; allToggle keeps its reference
        /// after its object is destroyed.
        /// </summary>
        public void Close()
        {
            if (elementList != null && elementList.Count > 0)
            {
                foreach (var element in elementList)
                {
                    Destroy(element.gameObject);
                }
                elementList.Clear();
            }
            if (allToggle != null)
            {
                Destroy(allToggle.gameObject);
            }
        }

        /// <summary>
        /// Turning "all" on clears every single toggle; turning it off while nothing else is on
        /// switches it back on, so some selection always stays visible.
        /// </summary>
        private void OnChangeAllToggle()
        {
            if (allToggle.IsToggleOn)
            {
                elementList.ForEach(x => x.IsToggleOn = false);
            }
            else if (elementList.Count(x => x.IsToggleOn) == 0)
            {
                //何も選択されていない状況ではoffにせずonに戻す
                allToggle.IsToggleOn = true;
            }
        }

        /// <summary>
        /// Only multiple-select groups have an "all" toggle. Switching one toggle on turns "all"
        /// off, and switching the last one off turns "all" back on.
        /// </summary>
        private void OnChangeSingleToggle(FilterSorterToggle toggle)
        {
            if (allToggle != null)
            {
                //一つ選択されたとき
                //すべての表示がonの時は切る
                if (toggle.IsToggleOn && allToggle.IsToggleOn)
                {
                    allToggle.IsToggleOn = false;
                }

                //何も選択されていない状態になったとき
                //すべての表示をonにする
                if (elementList.Count(x => x.IsToggleOn) == 0)
                {
                    allToggle.IsToggleOn = true;
                }
            }
        }

        #endregion
    }
}
