/*
 * Shows a form that takes a user name, an ID card number and an optional phone number, checks them
 * locally, then submits them for identity verification. Setup must run first, because it wires
 * both buttons and stores the completion callback. The submit success path and the cancel path
 * both run that callback, and only a passed verification sets the shared verify flag on State.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jigbox.Components;
using SelmeVel;
using Penguin.DM;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using Penguin.View.Title.Utils;

namespace Penguin.View.Title.Login
{
/// <summary>
/// user validation panel.
/// </summary>
public class UserValidationPanel : CommonDialogItemBase
{
    [SerializeField]
    private InputField UserNameInputField;
    [SerializeField]
    private InputField IdCardInputField;
    [SerializeField]
    private InputField TelField;
    [SerializeField]
    private SimpleButton SureBtn;
    [SerializeField]
    private SimpleButton CancelBtn;
    private Action CompleteAct;

	public override void Setup(Jackpot.IMemory parameter)
	{
        SureBtn.AddEvent(InputEventType.OnClick, OnClickSure);
        CancelBtn.AddEvent(InputEventType.OnClick, OnClickCancel);
        // When CanClose is false the cancel button is hidden, which leaves a successful submit as
        // the only way out of the panel.
        bool canClose = parameter.Get<bool>("CanClose");
        CancelBtn.gameObject.SetActive(canClose);
        CompleteAct = parameter.Get<Action>("OnComplete");
	}

	public override void OnClose()
	{
	}

    public override void OnOpen()
    {
        base.OnOpen();
    }

    private void OnClickSure()
    {
        // The checks run in the order name, ID card, phone; the first one that fails shows its tip
        // and returns, so each click shows at most one message.
        if (!LoginUtils.IsVaildUserSign(UserNameInputField.text))
        {
            CommonTips.Show(LocaleDM.GetText(LoginUtils.LT_TAG, "ERROR_USER_SIGNNAME"), transform);
            return;
        }

        if (!LoginUtils.CheckIDCard(IdCardInputField.text))
        {
            CommonTips.Show(LocaleDM.GetText(LoginUtils.LT_TAG, "error_verify_chinese_id_invalidated_id"), transform);
            return;
        }

        // An empty phone field skips the phone check and is still passed on to the verification
        // call as it is.
        if (!String.IsNullOrEmpty(TelField.text))
        {
            if (!LoginUtils.IsMobileVaild(TelField.text))
            {
                CommonTips.Show(LocaleDM.GetText(LoginUtils.LT_TAG, LoginUtils.ERROR_MOBILE), transform);
                return;
            }
        }

        Penguin.DM.KcAccountDM.VerifyUserIdentity(UserNameInputField.text, IdCardInputField.text, TelField.text,() =>
        {
            DialogBase.Close();
            if(State.Inst != null)
                State.Inst.VerifyFlag.IsVerifyed = true;
            if (CompleteAct != null)
                CompleteAct();
        }, (string s) =>
        {
            // On failure the panel stays open and the message string handed back is shown as a
            // tip.
            CommonTips.Show(s, transform);
        });
    }

    private void OnClickCancel()
    {
        CommonDialog.CloseAll();

        if (CompleteAct != null)
            CompleteAct();
    }
}
}
