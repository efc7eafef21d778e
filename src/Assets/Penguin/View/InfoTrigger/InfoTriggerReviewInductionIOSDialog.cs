/*
 * Dialog that requests the platform's store review. SuspendOrOpen loads the prefab synchronously
 * and opens or queues it with a Memory holding the review info and both callbacks. OnOpen runs the
 * open callback and logs the review as accepted. In that log call's callback it shows the store
 * review and runs the close callback.
 */
using Jackpot;
using Penguin.View.Common.Dialog;
using System;

namespace Penguin.View.InfoTrigger
{
public class ReviewInductionIOSDialog : Base
{
    public static readonly string InfoParamKey = "InfoParamKey";
    public static readonly string OnOpenKey = "OnOpenKey";
    public static readonly string OnCloseKey = "OnCloseKey";
    
    public static void SuspendOrOpen(DM.InfoTriggerDM.ReviewInduction reviewInduction, Action onOpen, Action onClose)
    {
        var memory = new Memory();
        memory.Set<DM.InfoTriggerDM.ReviewInduction>(ReviewInductionIOSDialog.InfoParamKey, reviewInduction);
        memory.Set<Action>(ReviewInductionIOSDialog.OnOpenKey, onOpen);
        memory.Set<Action>(ReviewInductionIOSDialog.OnCloseKey, onClose);

        var prefab = Penguin.Loader.AssetLoader.Load<UnityEngine.GameObject>(AssetPath.ReviewInductionIOSDialogPath);
        Base.SuspendOrOpen(prefab, memory);
    }

    protected override void OnOpen()
    {
        Request.Parameters.Get<Action>(ReviewInductionIOSDialog.OnOpenKey).NullSafeInvoke();
        DM.InfoTriggerDM.LogAppReview(true, () => {
            Platform.StoreReview();
            Request.Parameters.Get<Action>(ReviewInductionIOSDialog.OnCloseKey).NullSafeInvoke();
        });
        // The dialog closes right after LogAppReview is called, not from its callback.
        CloseImmediately();
    }
}
}
