/*
 * Keeps a timer that survives scene loads and sends a keep-alive message every SyncFrequency
 * seconds, but only while the app is not paused and both tutorial steps are done; the reply's
 * total online time is stored in State. After each send, and when the observer fires
 * KeepAliveCheckAntiAddiction, that total is matched to a master tier to decide whether to show an
 * anti-addiction dialog, which quits the app for force-offline tiers. Two LocalStorage keys
 * remember the minutes at the last shown dialog and how many hints were shown in that tier.
 * CheckIfOfflineThanFiveHours sets the real send interval and clears those keys after a long
 * enough absence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SelmeVel;
using Penguin;
using Penguin.View;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;

/// <summary>
/// SendKeepAlive.
/// </summary>
public class SendKeepAlive : SingletonMonoBehaviour<SendKeepAlive>, IObservable
{
    /// <summary>
    /// Seconds between sends; CheckIfOfflineThanFiveHours replaces this value with the master
    /// frequency times 60.
    /// </summary>
    private float SyncFrequency = 60.0F;
    /// <summary>
    /// The time pasted.
    /// </summary>
    protected float timePasted = 0f;

    private readonly int FiveHoursSpace = 5;
    private readonly string KeepAliveKeyName = "SendKeepAlive";
    private readonly string KeepAliveSubKeyName = "KeepAliveSubKeyName";


    /// <summary>
    /// Gets the notification handlers.
    /// </summary>
    /// <value>The notification handlers.</value>
    public Dictionary<ObserveType, Action<bool?>> OnNotified { get; private set; }

    /// <summary>
    /// Gets a value indicating whether DontDestroyOnLoad.
    /// このGameObjectを全てのシーンを跨いで存在させて良いかどうか
    /// </summary>
    /// <value><c>true</c> if dont destroy on load; otherwise, <c>false</c>.</value>
    protected override bool DontDestroyOnLoad
    {
        get { return true; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="SendKeepAlive"/> is puase sync.
    /// </summary>
    /// <value><c>true</c> if is puase sync; otherwise, <c>false</c>.</value>
    public bool isPuaseSync { get; set; }

    void Awake()
    {
        base.Awake();
        OnNotified = new Dictionary<ObserveType, Action<bool?>>();
        // Registering with ViewObserver lets a KeepAliveCheckAntiAddiction notification run the
        // dialog check outside the timed send cycle.
        OnNotified.Add(ObserveType.KeepAliveCheckAntiAddiction, CheckIfNeedShowNotified);
        ViewObserver.Instance.Register(this);
    }

    void Update()
    {
        // No time accumulates while paused or before both tutorial flags are set, so a send needs
        // a full interval of unpaused time.
        if (isPuaseSync || !State.Inst.UserModel.UserStatus.TutorialMainPlayGacha || !State.Inst.UserModel.UserStatus.TutorialMainPlayCardLevelUp)
            return;
        this.timePasted += Time.deltaTime;
        if (this.timePasted >= SyncFrequency)
        {
            // The counter is reset to zero rather than reduced by the interval, so any overshoot
            // from a long frame is dropped.
            this.timePasted = 0f;
            SendSnycMsg();
        }
    }

    /// <summary>
    /// pause sync while the application is paused.
    /// </summary>
    /// <param name="pauseStatus">Pause status.</param>
    void OnApplicationPause(bool pauseStatus)
    {
        this.isPuaseSync = pauseStatus;
    }

    /// <summary>
    /// send to server.
    /// </summary>
    void SendSnycMsg()
    {
        Penguin.DM.KeepAliveDM.SendKeepAliveMsg((SelmeVel.Structure.KeepAliveResponse res) =>
        {
            State.Inst.TotalTimeOnline = res.TotalTimeOnline;
        });
        Penguin.View.Common.Loading.Hide();

        if (ifCurrentSubSceneCanPopup())
            CheckIfNeedShowNotified(false);
    }

    /// <summary>
    /// if current sub scene in battle Or chat .
    /// </summary>
    /// <returns><c>true</c>, if current sub scene can popup was ifed, <c>false</c> otherwise.</returns>
    bool ifCurrentSubSceneCanPopup()
    {
        var result = false;
        var ep = Penguin.View.Common.ViewUtility.GetCurrentEntryPoint();
        if (ep != null && ep.SubSceneController != null && ep.SubSceneController.GetActiveSubScene() != null)
        {
            var subSceneIndex = SubSceneInfo.GetSubSceneInfo(ep.SubSceneController.GetActiveSubScene().name);
            var firstSeneIndex = ep.SubSceneController.GetSubScenes()[0].Info != null ? 
                ep.SubSceneController.GetSubScenes()[0].Info.SubSceneName : ep.SubSceneController.GetSubScenes()[0].gameObject.name;
            // Popups are allowed only when the active sub scene is the first one in the
            // controller's list, compared by name.
            if (subSceneIndex.SubSceneName == firstSeneIndex)
                result = true;
        }
        return result;
    }

    /// <summary>
    /// if over the  time show the  notifed .
    /// </summary>
    /// <param name="sts">sts.</param>
    void CheckIfNeedShowNotified(bool? sts = false)
    {
        // TotalTimeOnline is divided by 60 twice with whole-number results; for example 10800
        // gives 180 minutes and 3 hours.
        var totalMinutes = State.Inst.TotalTimeOnline / 60;
        var totalHours = totalMinutes / 60;
        var masterDat = Penguin.DM.KeepAliveDM.GetMasterDat(totalMinutes);
        if (masterDat != null && masterDat.Time > 0)
        {
            var lastShow = LocalStorage.GetInt(KeepAliveKeyName, 0);
            var oldmasterDat = Penguin.DM.KeepAliveDM.GetMasterDat(lastShow);
            // Reaching a later tier than the one last shown clears the stored hint count, so
            // counting starts again in the new tier.
            if (masterDat.Time > oldmasterDat.Time)
            {
                LocalStorage.DeleteKey(KeepAliveSubKeyName);
            }
            var lashSubShow = LocalStorage.GetInt(KeepAliveSubKeyName, 0);
            // Example: 180 minutes in a tier starting at 120 with a hint frequency of 30 gives 60
            // / 30 = 2, plus one is 3; the dialog shows if fewer than 3 hints were stored.
            var showTime = (totalMinutes - masterDat.Time);
            var shousSubCount = showTime / masterDat.HintFrequency.Value;
            ++shousSubCount;
            // Force-offline tiers show the dialog on every check that reaches this point, whatever
            // the stored counts are.
            if (((masterDat.Time >= oldmasterDat.Time) && shousSubCount > lashSubShow) || masterDat.ForceOffline)
            {
                var desPos = LocaleDM.GetText("anti_addiction", masterDat.HintDescription);
                if (masterDat.ForceOffline == false)
                    desPos = string.Format(desPos, totalHours);
                ShowDailog(LocaleDM.GetText("anti_addiction", "anti_addiction_title"),
                    desPos,
                    (CommonDialog.ButtonType buttonType, Jackpot.IMemory parameter) =>
                {
                    if (masterDat.ForceOffline)
                    {
                        Application.Quit();
                    }
                });
                // The stored minutes feed GetMasterDat on the next check, which uses them to find
                // the tier that was last shown.
                LocalStorage.SetInt(KeepAliveKeyName, totalMinutes);
                LocalStorage.SetInt(KeepAliveSubKeyName, shousSubCount);
            }
        }
    }



    /// <summary>
    /// Shows the dailog.
    /// </summary>
    /// <param name="title">Title.</param>
    /// <param name="desc">Desc.</param>
    /// <param name="callback">Callback.</param>
    void ShowDailog(string title, string desc, Action<CommonDialog.ButtonType, Jackpot.IMemory> callback)
    {

        var attr = CommonDialog.DialogAttribute.YesButton;

        MessageDialog.Open(title, desc, new CommonDialogItemBase.CustomDialogParameter()
        {
            YesButtonText = LocaleDM.GetText("common", "ui_View_Common_Tutorial_TutorialManager_3")
        }, attr, callback);
    }

    /// <summary>
    /// Checks if offline.
    /// </summary>
    public void CheckIfOfflineThanFiveHours(Action callback)
    {
        // Timed sends use this interval once it is set; for example, a master frequency of 2 makes
        // sends happen every 120 seconds.
        SyncFrequency = KeepAliveDM.GetMasterFrequency() * 60;
        TimeSpan ts = TimeSpan.FromSeconds(State.Inst.TimeOffline);
        var maxTime = Penguin.DM.KeepAliveDM.GetMasterMaxTime();
        var totalMinutes = State.Inst.TotalTimeOnline / 60;
        if (totalMinutes >= maxTime)
        {
            // Example: 18000 offline seconds is 5 hours, so the stored hint state is cleared and
            // the callback runs; under 5 hours the dialog check runs instead and the callback is
            // not invoked here.
            if (ts.TotalHours >= FiveHoursSpace)
            {
                LocalStorage.DeleteKey(KeepAliveKeyName);
                LocalStorage.DeleteKey(KeepAliveSubKeyName);
                callback.NullSafeInvoke();
            }
            else
            {
                CheckIfNeedShowNotified(false);
            }
        }
        else
        {
            callback.NullSafeInvoke();
        }
    }
}
