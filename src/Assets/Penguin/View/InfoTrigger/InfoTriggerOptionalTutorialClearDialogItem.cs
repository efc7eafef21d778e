/*
 * Dialog item for an optional tutorial clear, shown with mission reward info. Setup reads the
 * info, LoadAssets fetches the reward thumbnail, and OnOpen puts that sprite on the item Image in
 * the UI effect. It keeps the base class's effect positions and opening sound.
 */
using UnityEngine;
using UnityEngine.UI;
using Jackpot;
using Penguin.AsyncRunner;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Penguin.View.Live2D;

namespace Penguin.View.InfoTrigger
{
public class OptionalTutorialClearDialogItem : InfoTriggerCommonDialogItemBase
{
    public static readonly string RewardImageHierarchyPath = "root/motion/item";

    private InfoTriggerDM.MissionRewardInfo info;
    private Sprite rewardSprite;
    private Image reward;

    public override bool EnableTapScreenButton { get { return true; } }
    protected override string Message { get { return info == null ? string.Empty : info.Message; } }

    public override void Setup(Jackpot.IMemory parameter)
    {
        info = parameter.Get<InfoTriggerDM.MissionRewardInfo>(InfoTriggerDialogItemBase.InfoParamKey);
    }

    public override IAsyncOperation LoadAssets()
    {
        return AssetLoader.LoadAsync<Sprite>(info.RewardThumbnailAssetPath, sprite =>
        {
            rewardSprite = sprite;
        });
    }

    /// <summary>
    /// A missing item node leaves the sprite unused, and a load still in progress leaves the Image
    /// with a null sprite.
    /// </summary>
    public override void OnOpen()
    {
        UnityEngine.Transform it = UIEffect.transform.Find(RewardImageHierarchyPath);
        if (it != null)
        {
            reward = it.GetComponent<Image>();
            reward.sprite = rewardSprite;
        }
    }
}
}
