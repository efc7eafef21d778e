/*
 * Registers a Normal (username) account with no verification code. It checks the name with
 * IsNormalAccountNameVaild and then the password, and only then calls KcAccountDM.Register.
 * Success stores the returned token as Ralnenex and hands the entered credentials to the parent
 * RegisterPanel's CloseAll. Local and server errors both appear in ErrorTips. It needs a
 * RegisterPanel parent when it wakes, and in Bind form it relabels its button.
 */
using UnityEngine;
using Penguin.Extends;
using System;
using Penguin.DM;
using UnityEngine.UI;
using Penguin.View.Title.Utils;
using Penguin.DM.Dbapi;
using SelmeVel.Structure;

namespace Penguin.View.Title.Login
{
    public class RegisterNomarl : MonoBehaviour
    {
        [SerializeField]
        private InputField userNameInputField;
        [SerializeField]
        private InputField passwordInputField;
        [SerializeField]
        private SimpleButton BackBtn;
        [SerializeField]
        private SimpleButton RegisterBtn;

        [SerializeField]
        private Text ErrorTips;

        public System.Action BackAction;

        void Awake()
        {
            BackBtn.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickBack);
            RegisterBtn.AddEvent(Jigbox.Components.InputEventType.OnClick, OnRegister);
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
            // The name is checked before the password; each failure shows its own localized
            // message and sends nothing.
            if (LoginUtils.IsNormalAccountNameVaild(userNameInputField.text))
            {
                if (LoginUtils.IsPasswordVaild(passwordInputField.text))
                {
                    KcAccountDM.Register(userNameInputField.text, passwordInputField.text, KcAccountType.Normal, (RegisterKcAccountResponse res) =>
                    {
                        // The token is saved before the parent is asked to close, so it is already
                        // stored when the credentials are passed on.
                        SelmeVel.UserKey.SetThirdInfo(ThirdPlatformType.Ralnenex, res.UserToken, null);
                        // The fields are read when the response arrives, so edits made while the
                        // request was pending change what is passed.
                        GetComponentInParent<RegisterPanel>().CloseAll(userNameInputField.text, passwordInputField.text);
                    }, (string s) =>
                    {
                        ErrorTips.text = s;
                    });
                }
                else
                {
                    ErrorTips.text = LocaleDM.GetText(LoginUtils.LT_TAG, LoginUtils.ERROR_PASSWORD);
                }
            }
            else
            {
                ErrorTips.text = LocaleDM.GetText(LoginUtils.LT_TAG,LoginUtils.ERROR_USERNAME);
            }


        }
    }
}
