/*
 * Builds and shows a yes/no dialog for the live screen. A caller packs the title, message, button
 * texts, optional coin recovery info, button callback and pause flag into a Jackpot memory with
 * CreateParameter. Setup reads that memory back, fills the message and the optional coin panel,
 * caches the callback and pause flag, and stores the memory as Parameter. The Title, button text
 * and Attribute properties then read from Parameter. Button presses go to the callback along with
 * the dialog's Close action, so the callback decides when the dialog closes.
 */
#region Imports

using System;
using UnityEngine;

#endregion

namespace Penguin.View.LivePerformance
{
  /// <summary>
  /// ライブ画面で使用するコモンダイアログの汎用クラス
  /// </summary>
  public class LiveCommonDialogItem : Penguin.View.Common.Dialog.CommonDialogItemBase
  {
    #region Constants

    /// <summary>
    /// CreateParameter writes these keys and Setup and the properties read them, so both sides stay
    /// in step only while they share these constants.
    /// </summary>
    private static readonly string TitleKey             = "TitleKey";
    private static readonly string MessageKey           = "MessageKey";
    private static readonly string YesButtonTextKey     = "YesButtonTextKey";
    private static readonly string NoButtonTextKey      = "NoButtonTextKey";
    private static readonly string RecoverySnscoinInfoKey = "IsRecoverySnscoinInfo";
    private static readonly string ButtonCallbackKey    = "ButtonCallbackKey";
    private static readonly string IsPauseKey           = "IsPauseKey";

    #endregion

    #region Fields

    [SerializeField]
    private Jigbox.Components.TextView  messageText = null;
    [SerializeField]
    private GameObject                  snscoin = null;

    [SerializeField]
    private Penguin.Extends.LocalizedText beforeAmount = null;
    [SerializeField]
    private Penguin.Extends.LocalizedText beforeDetailAmount = null;
    [SerializeField]
    private Penguin.Extends.LocalizedText afterAmount = null;
    [SerializeField]
    private Penguin.Extends.LocalizedText afterDetailAmount = null;

    /// <summary>
    /// Filled by Setup through TryGet; when it stays null the coin panel is hidden.
    /// </summary>
    Penguin.DM.LiveLogicDM.RecoverySnscoinInfo recoverySnscoinInfo = null;
    /// <summary>
    /// Receives true for Yes or false for No, plus an action that closes the dialog.
    /// </summary>
    private Action<bool, Action>  callback;
    /// <summary>
    /// True only for pause dialogs, where the back key acts as Yes.
    /// </summary>
    private bool isPause;
    #endregion
    #region Properties
    /// <summary>
    /// ダイアログのアトリビュート
    /// </summary>
    public override Penguin.View.Common.Dialog.CommonDialog.DialogAttribute Attribute
    {
      get
      {
        // The Yes button is always present, and No is added only for a non-empty No text. For
        // example, noButtonText "" yields YesButton alone, while "Cancel" yields YesButton |
        // NoButton.
        var result = Penguin.View.Common.Dialog.CommonDialog.DialogAttribute.YesButton;
        if (!string.IsNullOrEmpty(this.Parameter.Get<string>(LiveCommonDialogItem.NoButtonTextKey)))
        {
          result |= Penguin.View.Common.Dialog.CommonDialog.DialogAttribute.NoButton;
        }

        return result;
      }
    }

    /// <summary>
    /// タイトル
    /// </summary>
    public override string Title
    {
      get
      {
        return this.Parameter.Get<string>(LiveCommonDialogItem.TitleKey);
      }
    }

    /// <summary>
    /// Yesボタンに表示されるテキスト
    /// </summary>
    public override string YesButtonText
    {
      get
      {
        return this.Parameter.Get<string>(LiveCommonDialogItem.YesButtonTextKey);
      }
    }

    /// <summary>
    /// Noボタンに表示されるテキスト
    /// </summary>
    public override string NoButtonText
    {
      get
      {
        var noText = this.Parameter.Get<string>(LiveCommonDialogItem.NoButtonTextKey);
        // A missing or null No text is normalised to "", so the label never receives null.
        if (string.IsNullOrEmpty(noText))
        {
          noText = "";
        }
        return noText;
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// 呼び出し側 汎用ダイアログ作成用
    /// </summary>
    /// <param name="title">タイトル</param>
    /// <param name="message">メッセージ</param>
    /// <param name="yesButtonText">Yesボタン用表示テキスト</param>
    /// <param name="noButtonText">Noボタン用表示テキスト(未設定可：""で設定することでNoボタンを非表示に出来る)</param>
    /// <param name="buttonCallback">ボタンコールバック</param>
    /// <returns>汎用ダイアログパラメーター</returns>
    public static Jackpot.IMemory CreateParameter(
      string title, string message, string yesButtonText, string noButtonText, Penguin.DM.LiveLogicDM.RecoverySnscoinInfo recoverySnscoinInfo,
      Action<bool, Action> buttonCallback, bool isPause = false)
    {
      // Every value is stored, even null ones, so Setup's TryGet for the coin info can succeed and
      // still yield null. That is why Setup also checks for null.
      var parameter = new Jackpot.Memory();
      parameter.Set<string>(LiveCommonDialogItem.TitleKey, title);
      parameter.Set<string>(LiveCommonDialogItem.MessageKey, message);
      parameter.Set<string>(LiveCommonDialogItem.YesButtonTextKey, yesButtonText);
      parameter.Set<string>(LiveCommonDialogItem.NoButtonTextKey, noButtonText);
      parameter.Set<Penguin.DM.LiveLogicDM.RecoverySnscoinInfo>(LiveCommonDialogItem.RecoverySnscoinInfoKey, recoverySnscoinInfo);
      parameter.Set<Action<bool, Action>>(LiveCommonDialogItem.ButtonCallbackKey, buttonCallback);
      parameter.Set<bool>(LiveCommonDialogItem.IsPauseKey, isPause);

      return parameter;
    }

    /// <summary>
    /// Start時に呼ばれる
    /// </summary>
    /// <param name="parameter">パラメーター</param>
    public override void Setup(Jackpot.IMemory parameter)
    {
      // The message is read from the argument rather than from Parameter, because Parameter is
      // assigned only further down.
      this.messageText.Text = parameter.Get<string>(LiveCommonDialogItem.MessageKey);

      // TryGet writes straight into the field. The panel is shown only when the key exists and its
      // value is non-null.
      if (parameter.TryGet(LiveCommonDialogItem.RecoverySnscoinInfoKey, out recoverySnscoinInfo) && recoverySnscoinInfo != null)
      {
        snscoin.SetActive(true);
        beforeAmount.text = recoverySnscoinInfo.BeforeTotalSnscoin.ToString();
        // Each detail line formats two arguments, the free amount and the billing amount, through
        // a localized template. The totals are shown as plain numbers.
        beforeDetailAmount.text = Penguin.DM.LocaleDM.GetText("live", "ui_View_LivePerformance_Player_LiveCommonDialogItem_2", recoverySnscoinInfo.BeforeFreeSnscoin, recoverySnscoinInfo.BeforeBillingSnscoin);
        afterAmount.text = recoverySnscoinInfo.AfterTotalSnscoin.ToString();
        afterDetailAmount.text = Penguin.DM.LocaleDM.GetText("live", "ui_View_LivePerformance_Player_LiveCommonDialogItem_4", recoverySnscoinInfo.AfterFreeSnscoin, recoverySnscoinInfo.AfterBillingSnscoin);
      }
      else
      {
        snscoin.SetActive(false);
      }

      this.callback = parameter.Get<Action<bool, Action>>(LiveCommonDialogItem.ButtonCallbackKey);
      // A missing callback is logged as fatal, but Setup carries on.
      if (this.callback == null)
      {
        PeLogger.Fatal("callbackが指定されてません");
      }

      this.isPause = parameter.Get<bool>(LiveCommonDialogItem.IsPauseKey);
      // Assigning Parameter here makes Title, the button texts and Attribute read the same memory
      // that Setup consumed.
      this.Parameter = parameter;
      
      // 優先的に扱うバックキーイベント設定
      this.PriorityBackKeyCallback = this.OnBackKey;
    }

    /// <summary>
    /// YESボタンイベント
    /// </summary>
    public override void OnYes()
    {
      // DialogBase.Close is handed over instead of being called here, so the callback controls
      // when the dialog closes.
      this.callback(true, this.DialogBase.Close);
    }

    /// <summary>
    /// NOボタンイベント
    /// </summary>
    public override void OnNo()
    {
      this.callback(false, this.DialogBase.Close);
    }

    /// <summary>
    /// バックキーイベント
    /// </summary>
    private void OnBackKey()
    {
      // 一時停止ダイアログのみ
      if (isPause)
      {
        // For non-pause dialogs the back key does nothing here.
        OnYes();
      }
    }
  
    #endregion
  }
}
