/*
 * First step of mobile registration. It checks the typed number locally, requests a Register
 * verification code from the server, and on success passes the number to NextAction. The owner
 * assigns BackAction and NextAction; if either is null its button has no further effect.
 */
using UnityEngine;
using Penguin.Extends;
using System;
using Penguin.DM;
using UnityEngine.UI;
using Penguin.View.Title.Utils;
using Penguin.DM.Dbapi;


namespace Penguin.View.Title.Login
{
    public class RegisterMobile : MonoBehaviour
    {
        [SerializeField]
        private InputField telInputField;

        [SerializeField]
        private SimpleButton BackBtn;
        [SerializeField]
        private SimpleButton NextBtn;

        public System.Action BackAction;
        public System.Action<string> NextAction;

        [SerializeField]
        private Text ErrorTips;

        void Awake()
        {
            BackBtn.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickBack);
            NextBtn.AddEvent(Jigbox.Components.InputEventType.OnClick, OnRegister);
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
            // An invalid number shows ERROR_MOBILE and sends nothing.
            if (LoginUtils.IsMobileVaild(telInputField.text))
            {
                KcAccountDM.GetVerifyCode(telInputField.text, VerifyCodeType.Register, () =>
                {
                    if (this.NextAction != null)
                    {
                        // The field is read again when the callback runs, so an edit made while
                        // the request was pending changes the number passed on.
                        NextAction(telInputField.text);
                    }
                },(s)=>
                {
                    ErrorTips.text = s;
                });
            }
            else
            {
                ErrorTips.text = LocaleDM.GetText(LoginUtils.LT_TAG, LoginUtils.ERROR_MOBILE);
            }
           
        }
    }
}
