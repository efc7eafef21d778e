/*
 * Runs a three-step password reset: the InputMobile step takes a phone number, SendVerifyCode
 * takes the code sent to it, and SetPassword takes the new password twice. A step moves on only
 * after its server call succeeds. It then deactivates its own GameObject and activates the next
 * one. A failure writes the returned message into that step's error Text. userMobile is captured
 * when step one succeeds and is reused by every later call, so the later handlers depend on the
 * steps running in order after Setup has wired the buttons.
 */
using UnityEngine;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using Penguin.DM;
using UnityEngine.UI;
using Penguin.View.Title.Utils;
using Penguin.DM.Dbapi;


namespace Penguin.View.Title.Login
{
    public class FindPassPanel : CommonDialogItemBase
    {
        [SerializeField]
        private InputField mobileInputField;
        [SerializeField]
        private InputField verifyCodeField;
        [SerializeField]
        private InputField passwordField;
        [SerializeField]
        private InputField passwordFieldSure;
        [SerializeField]
        private Text SureMobileText;

        [SerializeField]
        private GameObject InputMobile;
        [SerializeField]
        private GameObject SendVerifyCode;
        [SerializeField]
        private GameObject SetPassword;
        [SerializeField]
        private SimpleButton BackButton;
        [SerializeField]
        private SimpleButton NextButton;
        [SerializeField]
        private SimpleButton CancelButton1;
        [SerializeField]
        private SimpleButton SureVerCode;
        [SerializeField]
        private SimpleButton CancelButton2;
        [SerializeField]
        private SimpleButton SureButton;
        [SerializeField]
        private MobileSendBtn SendCodeBtn;

        [SerializeField]
        private Text ErrorInputMobile;
        [SerializeField]
        private Text ErrorSendVerify;
        [SerializeField]
        private Text ErrorSetPassword;

        /// <summary>
        /// Set only in the GetVerifyCode success callback of CheckMobileAndNext and null before
        /// that, so later requests use the number that passed step one, not whatever the field
        /// holds now.
        /// </summary>
        private string userMobile;

        public override void Setup(Jackpot.IMemory parameter)
        {
            BackButton.AddEvent(Jigbox.Components.InputEventType.OnClick, () => DialogBase.Close());
            NextButton.AddEvent(Jigbox.Components.InputEventType.OnClick, CheckMobileAndNext);
            CancelButton1.AddEvent(Jigbox.Components.InputEventType.OnClick, () => DialogBase.Close());
            SureVerCode.AddEvent(Jigbox.Components.InputEventType.OnClick, CheckVerifyCode);
            CancelButton2.AddEvent(Jigbox.Components.InputEventType.OnClick, () => DialogBase.Close());
            SureButton.AddEvent(Jigbox.Components.InputEventType.OnClick, SetPasswordAction);
            // The SimpleButton is fetched from the MobileSendBtn's own GameObject; MobileSendBtn
            // handles the countdown and this handler only sends the request.
            SendCodeBtn.GetComponent<SimpleButton>().AddEvent(Jigbox.Components.InputEventType.OnClick, OnSendVerifyCode);
        }

        //发送验证码
        private void OnSendVerifyCode()
        {
            // Only a successful send restarts the 60-second lockout, so after a failed resend the
            // button stays clickable and the error shows in ErrorSendVerify.
            KcAccountDM.GetVerifyCode(userMobile, VerifyCodeType.Resetpass, () =>
            {
                SendCodeBtn.StartBan();
            }, (string s) =>
            {
                ErrorSendVerify.text = s;
            });
        }

        private void CheckMobileAndNext()
        {
            // Empty input does nothing and shows no message.
            if (!string.IsNullOrEmpty(mobileInputField.text))
            {
                // The server existence check runs first; the local format check runs only in its
                // success callback, so an unknown account reports the server's message whatever
                // its format.
                KcAccountDM.CheckUserIsExist(mobileInputField.text, () =>
                {
                    // An existing account whose name fails IsMobileVaild gets the
                    // ERROR_FINDPASS_NORMALACCOUNT text, and no code is sent.
                    if (!LoginUtils.IsMobileVaild(mobileInputField.text))
                    {
                        ErrorInputMobile.text = LocaleDM.GetText(LoginUtils.LT_TAG, "ERROR_FINDPASS_NORMALACCOUNT");
                    }
                    else
                    {
                        // Step one ends only when the code is sent; the panel switch, the
                        // userMobile capture and the masked label all wait for this success.
                        KcAccountDM.GetVerifyCode(mobileInputField.text, VerifyCodeType.Resetpass, () =>
                        {
                            InputMobile.SetActive(false);
                            SendVerifyCode.SetActive(true);
                            userMobile = mobileInputField.text;
                            SureMobileText.text = string.Format(LocaleDM.GetText(LoginUtils.LT_TAG, LoginUtils.MOBILE_CODE_SEND_WORD), LoginUtils.HideString( userMobile, 4, 5, "*"));
                        }, (s )=> 
                        {
                            ErrorInputMobile.text = s;
                        });
                    }
                }, (string s) =>
                {
                    ErrorInputMobile.text = s;
                });
            }

        }

        private void CheckVerifyCode()
        {
            if (LoginUtils.IsVerifyCodeVaild(verifyCodeField.text))
            {
                // The same verifyCodeField text is sent again by ResetPassword, so the field must
                // keep its value through step three.
                KcAccountDM.VerifyMobile(userMobile, verifyCodeField.text, () =>
                {
                    SendVerifyCode.SetActive(false);
                    SetPassword.SetActive(true);
                }, (s) =>
                {
                    ErrorSendVerify.text = s;
                });

            }
            else
            {
                ErrorSendVerify.text = LocaleDM.GetText(LoginUtils.LT_TAG, LoginUtils.ERROR_VERIFY_CODE);
            }
        }

        private void SetPasswordAction()
        {
            if (LoginUtils.IsPasswordVaild(passwordField.text) || LoginUtils.IsPasswordVaild(passwordFieldSure.text))
            {
                // Both fields must be exactly equal; otherwise PASSWORD_NOT_EQULE is shown and no
                // request is made.
                if (passwordField.text == passwordFieldSure.text)
                {
                    // The dialog closes only when the user presses Yes on the success message; any
                    // other button leaves this panel open.
                    KcAccountDM.ResetPassword(userMobile, passwordField.text, verifyCodeField.text, () =>
                    {
                        MessageDialog.Open("密码设置成功", (CommonDialog.ButtonType t, Jackpot.IMemory m) =>
                        {
                            if (t == CommonDialog.ButtonType.Yes)
                            {
                                DialogBase.Close();
                            }
                        });
                    }, (s) =>
                    {
                        ErrorSetPassword.text = s;
                    });
                }
                else
                {
                    ErrorSetPassword.text = LocaleDM.GetText(LoginUtils.LT_TAG, LoginUtils.PASSWORD_NOT_EQULE);
                }
            }
            else
            {
                ErrorSetPassword.text = LocaleDM.GetText(LoginUtils.LT_TAG, LoginUtils.ERROR_PASSWORD);
            }
        }


        public override void OnClose()
        {
            
        }

        public override void OnOpen()
        {
            base.OnOpen();
        }
    }
}
