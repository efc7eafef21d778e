/*
 * Live2D dialog item for a love level stage change. Setup reads the info, and LoadAssets starts
 * three loads together: the idol model for the info's suit, the voice motion and the wait motion.
 * It wraps them in one MixedAsyncOperation, whose callbacks hand each result to the base class.
 * OnOpen fires the info's trigger on the MainEffect Animator before the base opening runs.
 */
using Jackpot;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Penguin.DM;
using Penguin.AsyncRunner;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Live2D;
using Penguin.View.Common.Dialog;

namespace Penguin.View.InfoTrigger
{
public class LoveLevelStageChangeDialogItem : InfoTriggerCommonLive2DDialogItemBase
{
    private InfoTriggerDM.LoveLevelStageChangeInfo info;

    public override bool EnableTapScreenButton { get { return true; } }
    /// <summary>
    /// There is no null check on info here, so Message is only valid after Setup.
    /// </summary>
    protected override string Message { get { return info.Message; } }

    public override void Setup(Jackpot.IMemory parameter)
    {
        info = parameter.Get<InfoTriggerDM.LoveLevelStageChangeInfo>(InfoTriggerDialogItemBase.InfoParamKey);
    }

    public override IAsyncOperation LoadAssets()
    {
        var operations = new List<IAsyncOperation>();

        operations.Add(Live2DFactory.CreateIdolModel(info.Suit, idolModel =>
        {
            SetupIdolModel(idolModel);
        }));

        operations.Add(EventGroupFactory.CreateFromVoiceMotionAsync(info.VoiceMotion, eventGroup=>{
            TargetEventGroup = eventGroup;
        }));

        operations.Add(EventGroupFactory.CreateFromVoiceMotionAsync(info.WaitMotion, eventGroup =>
        {
            WaitEventGroup = eventGroup;
        }));

        return new MixedAsyncOperation(operations.ToArray());
    }

    public override void OnOpen()
    {
        Animator anim = MainEffect.GetComponent<Animator>();
        anim.SetTrigger(info.MainEffectTrigger);

        base.OnOpen();
    }
}
}
