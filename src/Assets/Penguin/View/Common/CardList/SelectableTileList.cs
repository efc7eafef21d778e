/*
 * A tile list that keeps an ordered multi-selection and can lock unselected cells once a
 * caller-defined limit is reached. ToggleSelected checks the limit before and after the change: on
 * entering the limit only selected cells stay selectable, and on leaving it every cell is
 * selectable again. BindAdaptors must run before ToggleSelected or ClearSelected, because both
 * walk the adaptor list that only BindAdaptors fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Penguin.View.Common.Scroll;
using UnityEngine;

namespace Penguin.View.Common.CardList
{
    public class SelectableTileList : ViewBase
    {
        [SerializeField] private PenguinTileList tileView;
        
        public GameObject CellPrefab
        {
            get => tileView.CellPrefab;
            set => tileView.CellPrefab = value;
        }

        private IList<ISelectableAdaptor> adaptors;
        private List<ISelectableAdaptor> selectedAdaptors = new List<ISelectableAdaptor>();

        public int GetSelectedCount()
        {
            return selectedAdaptors.Count;
        }

        public IList<ISelectableAdaptor> GetSelectedAdaptors()
        {
            // Returns a copy, so callers can keep or change the result without touching the
            // selection.
            return selectedAdaptors.ToList();
        }

        /// <summary>
        /// The evaluator is called once before and once after the change, so it should read the
        /// current selection, such as its count.
        /// </summary>
        public void ToggleSelected(ISelectableAdaptor adaptor, Func<bool> maxSelectionEvaluator = null)
        {
            bool isMaxSelectionBefore = false;
            bool isMaxSelectionAfter = false;

            if (maxSelectionEvaluator != null)
            {
                isMaxSelectionBefore = maxSelectionEvaluator();
            }
            
            if (selectedAdaptors.Contains(adaptor))
            {
                adaptor.SetSelectedMark(false);
                selectedAdaptors.Remove(adaptor);
            }
            else
            {
                adaptor.SetSelectedMark(true);
                selectedAdaptors.Add(adaptor);
            }

            if (maxSelectionEvaluator != null)
            {
                isMaxSelectionAfter = maxSelectionEvaluator();
            }
        
            for (var i = 0; i < selectedAdaptors.Count; i++)
            {
                selectedAdaptors[i].SetSelectedOrder(i + 1);
            }

            // Locks only on the step that reaches the limit: with a limit of 3, picking the third
            // cell leaves only the three selected cells selectable.
            if (!isMaxSelectionBefore && isMaxSelectionAfter)
            {
                for (var i = 0; i < adaptors.Count; i++)
                {
                    adaptors[i].SetSelectable(selectedAdaptors.Contains(adaptors[i]));
                }
            }

            // Deselecting one of those three drops below the limit and makes every cell selectable
            // again.
            if (isMaxSelectionBefore && !isMaxSelectionAfter)
            {
                for (var i = 0; i < adaptors.Count; i++)
                {
                    adaptors[i].SetSelectable(true);
                }
            }
        }

        public void ClearSelected()
        {
            for (var i = 0; i < selectedAdaptors.Count; i++)
            {
                selectedAdaptors[i].SetSelectedMark(false);
            }

            selectedAdaptors.Clear();

            // Clearing the selection also lifts any lock left by a limit.
            for (var i = 0; i < adaptors.Count; i++)
            {
                adaptors[i].SetSelectable(true);
            }
        }

        public void BindAdaptors<T>(IList<SelectableAdaptor<T>> selectableAdaptors)
        {
            // The adaptor list is a new list built here, so clearing it later leaves the caller's
            // list alone.
            adaptors = selectableAdaptors.Cast<ISelectableAdaptor>().ToList();
            selectedAdaptors = new List<ISelectableAdaptor>();
            // The same adaptors go to the tile view as cell adaptors.
            tileView.BindAdaptors(selectableAdaptors.Cast<CellAdaptor<T>>().ToList());
        }
        
        public void Unbind()
        {
            // ClearSelected runs first, while the adaptors can still be reached, so marks and
            // locks are reset before the lists are emptied.
            ClearSelected();
            adaptors.Clear();
            selectedAdaptors.Clear();
            tileView.ClearAllCells();
        }
    }
}
