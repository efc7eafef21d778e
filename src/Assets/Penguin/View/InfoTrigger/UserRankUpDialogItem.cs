/*
 * Shows a tap-to-dismiss rank-up dialog with a reward thumbnail from a UserRankUpInfo. Setup also
 * submits user data through AvalonSupport each time it runs. Setup must run before LoadAssets,
 * which reads the thumbnail path. OnOpen then sets the loaded sprite on the Image under the UI
 * effect.
 */
namespace Penguin.View.InfoTrigger
{
    using Avalon;
    using SelmeVel;
    using SelmeVel.Structure;
    using Jackpot;
    using Penguin;
    using Penguin.DM;
    using static Penguin.DM.InfoTriggerDM;
    using Penguin.Loader;
    using Penguin.View.Common.Dialog;
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;

    public class UserRankUpDialogItem : InfoTriggerCommonDialogItemBase
    {
        private UserRankUpInfo info;
        private Sprite rewardSprite;
        public static readonly string RewardImageHierarchyPath = "root/motion/item";
        private Image reward;

        public override bool EnableTapScreenButton => true;

        protected override string Message =>
            (this.info == null) ? string.Empty : this.info.Message;

        /// <summary>
        /// Depends on info from Setup; with info null this throws.
        /// </summary>
        public override IAsyncOperation LoadAssets() =>
            AssetLoader.LoadAsync<Sprite>(this.info.RewardThumbnailAssetPath, sprite => this.rewardSprite = sprite, null);

        public override void OnOpen()
        {
            Transform transform = UIEffect.transform.Find(RewardImageHierarchyPath);
            // An effect without this child simply shows no reward image.
            if (transform != null)
            {
                this.reward = transform.GetComponent<Image>();
                this.reward.sprite = this.rewardSprite;
            }
        }

        public override void Setup(IMemory parameter)
        {
            this.info = parameter.Get<UserRankUpInfo>(InfoParamKey);
            // Runs on every Setup call, so each rank-up dialog submits once. It sends the user id
            // and level as strings, the user name, the current timestamp twice, and the fixed
            // values 1 and "22".
            AvalonSupport.Instance.SubmitUserData(UserKey.GetID().ToString(), State.Inst.UserModel.UserStatus.Name, Clock.Timestamp.Value, State.Inst.UserModel.UserStatus.Level.ToString(), 1, "22", Clock.Timestamp.Value);
        }
    }
}
