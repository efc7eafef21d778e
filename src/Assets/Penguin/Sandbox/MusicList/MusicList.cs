/*
 * Fills two vertical list views, a plain one and a music list view with its own selected-cell
 * prefab, from the same three-entry string array. Start wires the prefabs and the UpdateCell
 * callback into each view before it sets the cell count and refreshes. As a result, each cell is
 * built from the right prefab and filled with the text at its index.
 */
using Jigbox.Components;
using Jigbox.Delegatable;
using UnityEngine;
using UnityEngine.UI;
using Penguin.Extends;

namespace Penguin.Sandbox.MusicList
{
    public class MusicList : MonoBehaviour
    {
        [SerializeField]
        private ListViewVertical listView;

        [SerializeField]
        private MusicListViewVertical musicListView;

        [SerializeField]
        private GameObject prefab;

        [SerializeField]
        private GameObject selectedPrefab;

        private string[] items = new [] { "楽曲名カタカナ", "楽曲名カタカナ", "楽曲名カタカナ" };

        void Start()
        {
            (listView.CellProvider as Jigbox.InstanceProvider<GameObject>).Prefab = prefab;
            (musicListView.CellProvider as Jigbox.InstanceProvider<GameObject>).Prefab = prefab;
            musicListView.SelectedCellProvider.Prefab = selectedPrefab;
            listView.OnUpdateCellDelegates   .Add(this, "UpdateCell", null, 0);
            musicListView.OnUpdateCellDelegates   .Add(this, "UpdateCell", null, 0);
            musicListView.OnUpdateSelectedCellDelegates   .Add(this, "UpdateCell", null, 0);
            // Both counts equal items.Length, so every index that UpdateCell receives stays inside
            // the array.
            listView.VirtualCellCount = items.Length;
            listView.RefreshAllCells(false);
            musicListView.VirtualCellCount = items.Length;
            musicListView.RefreshAllCells(false);
        }

        private void UpdateCell(GameObject obj, int index)
        {
            obj.GetComponent<Cell>().UpdateCell(items[index]);
        }
    }
}
