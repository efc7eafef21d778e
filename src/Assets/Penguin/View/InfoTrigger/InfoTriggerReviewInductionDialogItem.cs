/*
 * Yes/no dialog asking for an app review. SuspendOrOpen packs the review info and an open callback
 * into a Memory under this class's keys and hands them to CommonDialog with the item's asset path.
 * Setup reads both back and fills the text view, and OnOpen runs the open callback. Either button
 * first logs the answer, and the base button handling runs only in the log call's callback.
 */
using Jackpot;
using Jigbox.Components;
using Penguin.DM;
using Penguin.View.Common.Dialog;
using System;
using UnityEngine;

namespace Penguin.View.InfoTrigger
{
public class ReviewInductionDialogItem : CommonDialogItemBase
{
    public static readonly string InfoParamKey = "InfoParamKey";
    public static readonly string OnOpenKey = "OnOpenKey";

    private InfoTriggerDM.ReviewInduction info;
    [SerializeField] 
    private TextView textView;
    
    private Action onOpen;

    public override CommonDialog.DialogAttribute Attribute{ get { return CommonDialog.YesNoDialogAttribute; } }
    public override string Title { get { return info.Title; } }
    public override string YesButtonText { get { return info.YesButtonText; } }
    public override string NoButtonText { get { return info.NoButtonText; } }
    
    public static void SuspendOrOpen(InfoTriggerDM.ReviewInduction reviewInduction, Action onOpen, Action onClose)
    {
        var memory = new Memory();
        memory.Set<InfoTriggerDM.ReviewInduction>(InfoParamKey, reviewInduction);
        memory.Set<Action>(ReviewInductionDialogItem.OnOpenKey, onOpen);
        // The close callback ignores which button closed the dialog and its memory, so onClose
        // runs for either answer.
        CommonDialog.SuspendOrOpen(AssetPath.ReviewInductionDialogItemPath, memory, (type, mem) => {
        onClose.NullSafeInvoke();
        });
    }

    public override void OnOpen()
    {
        onOpen.NullSafeInvoke();
    }

    public override void Setup(Jackpot.IMemory parameter)
    {
        info = parameter.Get<InfoTriggerDM.ReviewInduction>(ReviewInductionDialogItem.InfoParamKey);
        onOpen = parameter.Get<Action>(ReviewInductionDialogItem.OnOpenKey);
        // textView must be assigned in the prefab, as Setup writes the message into it directly.
        textView.Text = info.Message;
    }

    public override void OnYes()
    {
        InfoTriggerDM.LogAppReview(true, () => {
            base.OnYes();
            Application.OpenURL(info.ReviewUrl);
        });
    }

    public override void OnNo()
    {
        InfoTriggerDM.LogAppReview(false, () => {
            base.OnNo();
        });
    }
}
}
