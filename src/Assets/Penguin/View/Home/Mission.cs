/*
 * Mission list sub-scene. OnAwake registers the cell update callback. OnLoad sets the title,
 * fetches the missions and sizes a virtual vertical list to their count, and each cell the list
 * updates is filled from the mission at its index. OnUnload clears the cells, and the back button
 * calls the entry point's Back once BindEntryPoint has run.
 */
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using Penguin.Extends;
using Penguin.View.Common;
using System.Collections.Generic;
using UnityEngine;

namespace Penguin.View.Home
{
    public class Mission : SubSceneBase
    {
        private EntryPoint entryPoint;

        [SerializeField]
        private SimpleButton backButton;
        [SerializeField]
        private SceneTitle sceneTitle;
        [SerializeField]
        private GameObject cellTemplate;
        [SerializeField]
        private ListViewVertical listView;

        private IList<DM.Mission> missionList;

        public void BindEntryPoint(EntryPoint e)
        {
            entryPoint = e;
            backButton.AddEvent(InputEventType.OnClick, e.Back);
        }

        public override void OnLoad()
        {
            sceneTitle.SetTitle(LocaleDM.GetText("home", "ui_View_Home_Mission_1"), LocaleDM.GetText("home", "ui_View_Home_Mission_2"));

            // The list is kept in a field so OnUpdateCell can index it, and its Count tells the
            // list view how many virtual cells exist.
            missionList = HomeDM.GetMission();
            listView.VirtualCellCount = missionList.Count;
            listView.FillCells(cellTemplate);
        }

        public override void OnUnload()
        {
            listView.ClearAllCells();
        }

        protected override void OnAwake()
        {
            listView.AddUpdateEvent(OnUpdateCell);
        }

        private void OnUpdateCell(GameObject gameObject, int index)
        {
            // Each cell template must carry a MissionListCell component.
            gameObject.GetComponent<MissionListCell>().Setup(missionList[index]);
        }
    }
}
