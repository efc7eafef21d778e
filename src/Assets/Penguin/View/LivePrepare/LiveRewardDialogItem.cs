/*
 * Shows the rewards of one live at one difficulty in a dialog with only a yes button. Callers
 * build the parameter with CreateParameter, and Setup reads the same two keys back and looks up
 * the rewards from that live's difficulty entry. LoadAssets hands the thumbnail prefab to the
 * list's cell provider. OnOpen then sizes the virtual list to the reward count and refreshes it,
 * which fills each cell through UpdateCell.
 */
using Jackpot;
using Jigbox.Components;
using static Penguin.DM.LiveSelectDM;
using Penguin.DM;
using Penguin.View.Common.Dialog;
using System.Collections.Generic;
using UnityEngine;
using Penguin.Loader;
using Penguin.DM.Dbapi;

namespace Penguin.View.LivePrepare
{
    using LiveReward = DM.LiveSelectDM.LiveReward;
    using UserLive = DM.LiveSelectDM.UserLive;

    /// <summary>
    /// ライブリワードダイアログ
    /// </summary>
    public class LiveRewardDialogItem : CommonDialogItemBase
    {
        /// <summary>
        /// Keys shared by CreateParameter and Setup. Both sides must use the same strings, or the
        /// live and difficulty will not be found.
        /// </summary>
        public static readonly string LiveParamKey = "LiveKey";
        public static readonly string LiveDifficultyParamKey = "LiveDifficultyKey";
        [SerializeField] TileViewVertical listView;

        UserLive liveInfo;
        IList<LiveReward> rewards;
        LiveDifficulty difficulty;

        public override CommonDialog.DialogAttribute Attribute
        {
            get
            {
                return CommonDialog.DialogAttribute.YesButton;
            }
        }

        public override string YesButtonText
        {
            get
            {
                return LiveSelectDM.GetLiveRewardDialogButton();
            }
        }

        public override string Title
        {
            get
            {
                return LiveSelectDM.GetLiveRewardDialogTitle();
            }
        }

        public static IMemory CreateParameter(UserLive live, LiveDifficulty difficulty)
        {
            Memory parameter = new Memory();
            parameter.Set(LiveParamKey, live);
            parameter.Set(LiveDifficultyParamKey, difficulty);

            return parameter;
        }

        public override void Setup(IMemory parameter)
        {
            base.Setup(parameter);

            liveInfo = parameter.Get<UserLive>(LiveParamKey);
            difficulty = parameter.Get<LiveDifficulty>(LiveDifficultyParamKey);

            // Rewards are read only here, so OnOpen and UpdateCell rely on Setup having run first.
            rewards =  LiveSelectDM.GetLiveRewards(liveInfo.Difficulties[difficulty]);
        }

        public override void OnOpen()
        {
            SetupContent();
        }

        public override void OnClose()
        {
            listView.RefreshAllCells(); 
        }

        public override IAsyncOperation LoadAssets()
        {
            return AssetLoader.LoadAsync<GameObject>(AssetPath.LiveRewardThumbnailPath, (prefab) =>
            {
                (listView.CellProvider as Jigbox.InstanceProvider<GameObject>).Prefab = prefab;
            });
        }

        protected override void OnAwake()
        {
            // UpdateCell is registered by its name as a string, so renaming that method stops
            // cells from being filled without any compile error.
            listView.OnUpdateCellDelegates.Add(this, "UpdateCell", null, 0);
        }

        void SetupContent()
        {
            listView.VirtualCellCount = rewards.Count;
            listView.RefreshAllCells(); 
        }

        /// <summary>
        /// index runs from 0 to rewards.Count - 1, because SetupContent sets VirtualCellCount to
        /// rewards.Count.
        /// </summary>
        void UpdateCell(GameObject item, int index)
        {
            var content = item.GetComponent<LiveRewardThumbnail>();
            content.Setup(rewards[index]);
        }
    }
}
