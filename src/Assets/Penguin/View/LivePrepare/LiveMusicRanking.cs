/*
 * Shows the ranking list for one live and difficulty. Setup stores the identifier, LoadAssets
 * installs the cell prefab, and OnLoad sets the title and live info, then requests the ranking.
 * When it arrives, the list is sized and scrolled to the player's row, and UpdateCell fills each
 * cell from the stored list by index. BindEntryPoint must run before OnLoad, which reads the entry
 * point.
 */
using System.Collections.Generic;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.UserRanking;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.LivePrepare
{
    public class LiveMusicRanking : SubSceneBase
    {
        [SerializeField] private SceneTitle sceneTitle;
        [SerializeField] private LiveInfo liveInfo;
        [SerializeField] private Jigbox.Components.ListViewVertical listView;

        public override string TransitionAssetPath { get { return AssetPath.ClearFadeTransitionPath; } }

        private LiveSelectDM.LiveIdentifer liveIdentifer;

        private EntryPoint entryPoint;
        private IList<Penguin.DM.UserRanking> liveRankingList;

        public override IAsyncOperation LoadAssets()
        {
            return AssetLoader.LoadAsync<GameObject>(AssetPath.LiveMusicRankingCellPath, cell =>
            {
                (this.listView.CellProvider as Jigbox.InstanceProvider<GameObject>).Prefab = cell;
            });
        }

        public void BindEntryPoint(EntryPoint e)
        {
            this.entryPoint = e;
        }

        public override void Setup(object param)
        {
            this.liveIdentifer = (LiveSelectDM.LiveIdentifer)param;
        }

        public override void OnLoad()
        {
            // Music stops only on the first sub-scene this entry point loads; the flag is set
            // afterwards so later sub-scenes leave the music playing.
            if (!this.entryPoint.HasLoadedAnySubScene)
            {
                SingletonMonoBehaviour<Sound>.Instance.Stop(SoundCategory.Music);
            }
            this.entryPoint.HasLoadedAnySubScene = true;

            sceneTitle.SetTitle(LiveSelectDM.GetLiveMusicRankingTitle(), LiveSelectDM.GetLiveMusicRankingMessage());

            liveInfo.Setup(this.liveIdentifer.Live.LiveId, this.liveIdentifer.Difficulty);

            LiveRankingDM.GetLiveRanking(this.liveIdentifer, (r, myLiveRanking) =>
            {
                this.liveRankingList = r;

                // An empty result returns before the cell count is set or any jump is made.
                if (this.liveRankingList.Count == 0)
                {
                    return;
                }

                this.listView.VirtualCellCount = this.liveRankingList.Count;
                this.listView.RefreshAllCells();

                // With 50 rows, a null rank gives 50 and jumps to index 49. A rank of 0 clamps to
                // 1, giving index 0. A rank of 120 clamps to 50.
                var maxIndex = myLiveRanking.Ranking.Number ?? this.listView.VirtualCellCount;
                maxIndex = Mathf.Clamp(maxIndex, 1, this.listView.VirtualCellCount);
                this.listView.JumpByIndex(maxIndex - 1);
            });
        }

        protected override void OnAwake()
        {
            // Registers UpdateCell by name so the list view calls it with each cell's GameObject
            // and index.
            this.listView.OnUpdateCellDelegates.Add(this, "UpdateCell", new object[] { null, 0 });
        }

        private void UpdateCell(GameObject item, int index)
        {
            // The index maps straight into liveRankingList, which is assigned before
            // VirtualCellCount is set.
            item.GetComponentInChildren<Penguin.View.Common.UserRanking.UserRanking>().Set(this.liveRankingList[index]);
        }
    }
}
