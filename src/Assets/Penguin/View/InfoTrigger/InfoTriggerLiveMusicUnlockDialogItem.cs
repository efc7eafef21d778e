/*
 * Dialog item for a live music unlock notice. Setup reads the unlock info from the parameter
 * memory, LoadAssets fetches the jacket sprite from that info's asset path, and OnOpen places the
 * sprite on the jacket Image inside the UI effect. Setup must run before LoadAssets, which
 * dereferences info without a null check.
 */
using System;
using UnityEngine.UI;
using Penguin.Loader;
using Penguin.DM;
using Penguin.DM.Dbapi;

namespace Penguin.View.InfoTrigger
{
public class LiveMusicUnlockDialogItem : Penguin.View.Common.Dialog.InfoTriggerCommonDialogItemBase
{
    public static readonly string JacketImageHierarchyPath = "root/motion_icon/jacket";

    private InfoTriggerDM.LiveMusicUnLockInfo info;
    private UnityEngine.Sprite jacketSprite;
    private Image jacket;

    public override bool EnableTransitionButton { get { return true; } }
    public override string TransitionText { get { return LocaleDM.GetText("common", "ui_View_Common_InfoTrigger_LiveMusicUnlockDialogItem_1"); } }
    public override string DialogName { get { return "LiveMusicUnLockDialog"; } }
    /// <summary>
    /// Clears the close callback, closes every open dialog, then loads the live-prepare scene
    /// through LoadSceneRemoveStack.
    /// </summary>
    public override Action OnTransitionClick { get { return () => {
        dialogBase.CloseCallback = null;
        Common.Dialog.Base.CloseAll();
        Transition.LoadSceneRemoveStack(SceneInfo.LivePrepare);
    }; } }
    protected override string Message { get { return info == null ? string.Empty : info.Message; } }

    public override void Setup(Jackpot.IMemory parameter)
    {
        info = parameter.Get<InfoTriggerDM.LiveMusicUnLockInfo>(InfoParamKey);
    }

    public override IAsyncOperation LoadAssets()
    {
        return AssetLoader.LoadAsync<UnityEngine.Sprite>(info.JacketAssetPath, sprite =>{
            jacketSprite = sprite;
        });
    }

    public override void OnOpen()
    {
        UnityEngine.Transform jt = UIEffect.transform.Find(JacketImageHierarchyPath);
        if (jt != null)
        {
            jacket = jt.GetComponent<Image>();
            // If the load has not completed yet, jacketSprite is still null and the Image gets no
            // sprite.
            jacket.sprite = jacketSprite;
        }
    }
}
}
