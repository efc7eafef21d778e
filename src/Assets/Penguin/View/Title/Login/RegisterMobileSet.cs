/*
 * Second step of mobile registration. It shows the masked number the code went to, allows a
 * resend, and registers a Mobile account with the code and a password. UserTelNum must be assigned
 * before use: its setter writes the label, and every request sends that number. On success the
 * returned token is stored as Ralnenex through UserKey, and the parent RegisterPanel is asked to
 * close with the number and password.
 */
using UnityEngine;
using Penguin.Extends;
using System;
using Penguin.DM;
using UnityEngine.UI;
using SelmeVel.Structure;
using Penguin.View.Title.Utils;
using Penguin.View.Common.Dialog;
using SelmeVel;
using Penguin.DM.Dbapi;

namespace Penguin.View.Title.Login
{
    public class RegisterMobileSet : MonoBehaviour
    {
        [SerializeField]
        private InputField verifyCodeText;
        [SerializeField]
        private InputField passwordText;

        [SerializeField]
        private SimpleButton BackBtn;
        [SerializeField]
        private SimpleButton RegisterBtn;

        [SerializeField]
        private MobileSendBtn SendCodeBtn;

        public System.Action BackAction;

        private string userTelNum;

        [SerializeField]
        private Text ErrorTips;

        [SerializeField]
        private Text MetionWord;
        public string UserTelNum {
            get
            {
                return userTelNum;
            }
            set
            {
                userTelNum = value;
                // The label is rebuilt on every assignment, inserting the number masked by
                // HideString into the localized MOBILE_CODE_SEND_WORD format.
                MetionWord.text = string.Format(LocaleDM.GetText(LoginUtils.LT_TAG, LoginUtils.MOBILE_CODE_SEND_WORD), LoginUtils.HideString(userTelNum.ToString(), 4, 5, "*"));
            }
        }

        void Awake()
        {
            BackBtn.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickBack);
            RegisterBtn.AddEvent(Jigbox.Components.InputEventType.OnClick, OnRegister);
            SendCodeBtn.GetComponent<SimpleButton>().AddEvent(Jigbox.Components.InputEventType.OnClick, OnSendVerifyCode);
            // A RegisterPanel must exist among the parents at Awake; in Bind form the register
            // button's text is replaced.
            if (GetComponentInParent<RegisterPanel>().FormType == LoginUtils.RegisterFormType.Bind)
            {
                RegisterBtn.GetComponentInChildren<Text>().text = "注册并绑定";
            }
        }

        private void OnClickBack()
        {
            if (BackAction != null)
            {
                BackAction();
            }
        }
        private void OnRegister()
        {
            // The code is checked before the password, so only the first failing check's message
            // appears in ErrorTips.
            if (LoginUtils.IsVerifyCodeVaild(verifyCodeText.text))
            {
                if (LoginUtils.IsPasswordVaild(passwordText.text))
                {
                    // The verification code goes in as the last argument; a server failure opens a
                    // MessageDialog rather than writing ErrorTips.
                    KcAccountDM.Register(UserTelNum, passwordText.text, KcAccountType.Mobile, (RegisterKcAccountResponse res) =>
                    {
                        UserKey.SetThirdInfo(ThirdPlatformType.Ralnenex, res.UserToken, null);
                        // The phone number serves as the username handed back to the parent along
                        // with the password.
                        GetComponentInParent<RegisterPanel>().CloseAll(UserTelNum, passwordText.text);
                    }, (string s) =>
                    {
                        MessageDialog.Open(s);
                    }, verifyCodeText.text);
                }
                else
                {
                    ErrorTips.text = LocaleDM.GetText(LoginUtils.LT_TAG, LoginUtils.ERROR_PASSWORD);
                }
            }
            else
            {
                ErrorTips.text = LocaleDM.GetText(LoginUtils.LT_TAG, LoginUtils.ERROR_VERIFY_CODE);
            }
        }

        void OnSendVerifyCode()
        {
            // As in the reset flow, only a successful send restarts the button's lockout.
            KcAccountDM.GetVerifyCode(UserTelNum, VerifyCodeType.Register, () =>
            {
                SendCodeBtn.StartBan();
            }, (string s) =>
            {
                ErrorTips.text = s;
            });
            
        }
    }
}
