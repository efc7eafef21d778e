/*
 * Drives a plain vertical list of ten cells and an accordion list whose ten parent cells each own
 * a child count. Start gives every accordion cell's AccordionItem its index and the OnCllick
 * callback, so tapping that cell calls SwitchVisible for the same index. Prefabs, callbacks and
 * counts are all set before RefreshAllCells.
 */
using Jigbox;
using Jigbox.Components;
using Jigbox.Delegatable;
using UnityEngine;
using UnityEngine.UI;
using Penguin.View;
using Penguin.Extends;

namespace Penguin.Sundbox.Loader
{
    public class Accordion : MonoBehaviour
    {
        [SerializeField]
        private GameObject cell;

        [SerializeField]
        private GameObject childCell;

        [SerializeField]
        private ListViewVertical listView;

        [SerializeField]
        private AccordionListViewVertical accordionListView;

        void Start()
        {         
            accordionListView.AddUpdateEvent((go, index) =>
            {
                var script = go.GetComponent<AccordionItem>();
                script.UpdateItem(index, OnCllick );                       
            });
            (listView.CellProvider as Jigbox.InstanceProvider<GameObject>).Prefab = cell;
            listView.VirtualCellCount = 10;
            listView.RefreshAllCells(false);
            
            accordionListView.OnUpdateCellDelegates.Add(this, "UpdateCell", null, 0);
            accordionListView.OnUpdateChildCellDelegates.Add(this, "UpdateChildCell", null, 0, 0);
            var arr = new int[10];
            for (int i = 0; i < arr.Length; i++)
            {
                // Child counts cycle through 10 to 13: index 0 gets 10, index 3 gets 13, and index
                // 4 wraps back to 10.
                arr[i] = (i % 4) + 10;
            }
            (accordionListView.CellProvider as Jigbox.InstanceProvider<GameObject>).Prefab = cell;
            accordionListView.ChildCellProvider.Prefab = childCell;
            accordionListView.VirtualCellCount = arr.Length;
            // The array holds one child count per parent, so its length matches VirtualCellCount.
            accordionListView.VirtualChildCellCount = arr;         
            accordionListView.RefreshAllCells(false);
        }   

        private void UpdateCell(GameObject obj, int index)
        {
        }

        private void UpdateChildCell(GameObject obj, int index, int childIndex)
        {
        }

        /*CellにつけるスクリプトはMonoBehaviourを継承しなければならない*/
        private void OnCllick(int index)
        {
            // The index arrives from the tapped AccordionItem, which passes the value it was given
            // in the update event.
            accordionListView.SwitchVisible(index, true);
       }
    }
}
