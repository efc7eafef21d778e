/*
 * Dialog item for an event login bonus reward. Setup reads the reward info, LoadAssets fetches the
 * thumbnail at its path, and OnOpen assigns the loaded sprite to the item Image in the UI effect
 * if that node exists. The aura and UI effects sit at local zero, and the opening sound is the
 * info's OpenSE.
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
public class NoStampEventLoginBonusRewardDialogItem : InfoTriggerCommonDialogItemBase
{
    public static readonly string RewardImageHierarchyPath = "root/motion/item";

    private InfoTriggerDM.NoStampEventLoginBonusReward info;
    private Sprite rewardSprite;
    private Image reward;

    public override Vector2 AuraEffectLocalPosition { get { return Vector2.zero; } }
    public override Vector2 UIEffectLocalPosition { get { return Vector2.zero; } }
    public override bool EnableTapScreenButton { get { return true; } }
    /// <summary>
    /// Reads info without a null check, so this is valid only after Setup, unlike Message below.
    /// </summary>
    public override SoundCueInfo OpenSE { get { return info.OpenSE; } }
    protected override string Message { get { return info == null ? string.Empty : info.Message; } }

    public override void Setup(Jackpot.IMemory parameter)
    {
        info = parameter.Get<InfoTriggerDM.NoStampEventLoginBonusReward>(InfoTriggerDialogItemBase.InfoParamKey);
    }

    public override IAsyncOperation LoadAssets()
    {
        return AssetLoader.LoadAsync<Sprite>(info.RewardThumbnailAssetPath, sprite =>
        {
            rewardSprite = sprite;
        });
    }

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
