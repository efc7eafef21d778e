/*
 * Hosts the main login dialog: account login, third-party logins, guest entry, and links to
 * registration and password recovery. Each success path ends in ContinueToLogin, which closes
 * every dialog and then runs the Action passed to Setup under YesCallbackKey. Account login first
 * authenticates through KcAccountDM, then passes the returned token to LoginUtils.AvalonLogin as a
 * Ralnenex login. The platform type that comes back goes to DMHttpApi.ThirdLogin with the device
 * UDID. Registration opens another dialog whose callback fills this panel's fields and logs in
 * here.
 */
using UnityEngine;
using Penguin.Extends;
using System;
using Penguin.View.Common.Dialog;
using Penguin.DM.Dbapi;
using Penguin.DM;
using UnityEngine.UI;
using Penguin.View.Title.Utils;
using SelmeVel.Structure;
using SelmeVel;

namespace Penguin.View.Title.Login
{
    public class LoginPanel : CommonDialogItemBase
    {
        [SerializeField]
        private InputField userNameInputField;
        [SerializeField]
        private InputField passwordInputField;
        [SerializeField]
        private SimpleButton LoginBtn;
        [SerializeField]
        private SimpleButton RegisterBtn;
        [SerializeField]
        private SimpleButton FindPassBtn;
        [SerializeField]
        private SimpleButton WeixinLogin;
        [SerializeField]
        private SimpleButton WeiboLogin;
        [SerializeField]
        private SimpleButton YoukeLogin;
        [SerializeField]
        private SimpleButton CloseBtn;
        

        /// <summary>
        /// Read once in Setup and may be null, in which case ContinueToLogin only closes the
        /// dialogs.
        /// </summary>
        private Action lastAction;

        public override void Setup( Jackpot.IMemory parameter)
        {
            // Looks up YesCallbackKey as a plain Action; OnClickRegister stores an Action<string,
            // string> under the same key for the registration dialog.
            this.lastAction = parameter.Get<Action>(SupportDataLinkUserDataDialogItem.YesCallbackKey);
            LoginBtn.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickLogin);
            RegisterBtn.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickRegister);
            FindPassBtn.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickFindPass);
            WeixinLogin.AddEvent(Jigbox.Components.InputEventType.OnClick, OnWeixinLogin);
            WeiboLogin.AddEvent(Jigbox.Components.InputEventType.OnClick, OnWeiboLogin);
            YoukeLogin.AddEvent(Jigbox.Components.InputEventType.OnClick, OnYouLogin);
            CloseBtn.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickClose);


            // The Weibo button is always hidden here, while the Weixin button is hidden only when
            // ThirdPlatformSupport reports it unavailable.
            WeiboLogin.gameObject.SetActive(false);

            if (ThirdPlatformSupport.Instance.GetWeixinStatue() == false)
            {
                WeixinLogin.gameObject.SetActive(false);
            }

            // With no SHOW_CLOSE_BTN entry the default false hides the close button.
            CloseBtn.gameObject.SetActive(parameter.Get(LoginUtils.SHOW_CLOSE_BTN,false));
        }

        public override void OnClose()
        {
            
        }

        private void OnClickClose()
        {
            DialogBase.Close();
        }

        public override void OnOpen()
        {
            base.OnOpen();
        }

        private void OnWeixinLogin()
        {
            LoginUtils.AvalonLogin(ThirdPlatformType.Weixin, (tp) =>
            {
                ThirdPlatformLogin(tp);
            });
        }

        private void OnWeiboLogin()
        {
            LoginUtils.AvalonLogin(ThirdPlatformType.Weibo, (tp) =>
            {
                ThirdPlatformLogin(tp);
            });
        }

        //游客登陆
        private void OnYouLogin()
        {
            // Guest entry clears every cached LocalStorage key and continues at once, with no
            // server request in this panel.
            LocalStorage.DeleteAllKeyByCached();
            ContinueToLogin();
        }

        private void OnAuthResult(string result)
        {
            if (result == "Failed")
            {
                CommonTips.Show("授权失败", this.transform);
            }
            else if (result == "Cancel")
            {
                CommonTips.Show("用户取消登录", this.transform);
            }
            else
            {
                Debug.Log("授权成功");
                LoginUtils.AvalonLogin(ThirdPlatformType.Weibo, (tp) =>
                {
                    ThirdPlatformLogin(tp);
                },result,true);
            }
        }
        

        private void ContinueToLogin()
        {
            // CloseAll runs before the callback, so the callback runs with no dialog open, this
            // one included.
            Penguin.View.Common.Dialog.Base.CloseAll();
            if (lastAction != null)
            {
                lastAction();
            }

        }
        

        private void OnClickLogin()
        {
            // Username, then password, are checked locally; the first failure shows a tip anchored
            // to this panel and returns without a request.
            if (!LoginUtils.IsUserNameVaild(userNameInputField.text))
            {
                CommonTips.Show(LocaleDM.GetText(LoginUtils.LT_TAG, LoginUtils.ERROR_USERNAME), this.transform);
                return;
            }

            if (!LoginUtils.IsPasswordVaild(passwordInputField.text))
            {
                CommonTips.Show(LocaleDM.GetText(LoginUtils.LT_TAG, LoginUtils.ERROR_PASSWORD), this.transform);
                return;
            }

            // On success the response's UserToken goes to AvalonLogin with false as the last flag.
            // A server failure shows in a MessageDialog, not a tip.
            KcAccountDM.Login(userNameInputField.text, passwordInputField.text, (res) =>
            {
                LoginUtils.AvalonLogin(ThirdPlatformType.Ralnenex, (tp) =>
                {
                    ThirdPlatformLogin(tp);
                }, res.UserToken,false);
            }, (s) =>
            {
                MessageDialog.Open(s);
            });
        }
        

        //平台登录
        private void ThirdPlatformLogin(ThirdPlatformType pt)
        {
            // ContinueToLogin is the completion callback, so the dialogs close only after
            // ThirdLogin reports back.
            DMHttpApi.ThirdLogin(pt, StartupRequestBuilder.GetDeviceUDID(), ContinueToLogin);
        }

        private void OnClickRegister()
        {
            Jackpot.IMemory param = new Jackpot.Memory();
            // After a successful registration this fills the fields with the new credentials and
            // calls OnClickLogin, so the new account logs in through the same checks and request.
            param.Set<System.Action<string, string>>(SupportDataLinkUserDataDialogItem.YesCallbackKey, (u,p)=> {
                this.userNameInputField.text = u;
                this.passwordInputField.text = p;
                OnClickLogin();
            });
            // Marks the registration as opened from login, unlike the Bind form type for which the
            // registration sub-panels relabel their buttons.
            param.Set(LoginUtils.REGISTER_FORM_TO, LoginUtils.RegisterFormType.Login);
            Penguin.View.Common.Dialog.CommonDialog.Open(AssetPath.NewAccountRegisterItemPath, param);
        }

        private void OnClickFindPass()
        {
            // Both fields are cleared before recovery opens, so any password typed here is gone
            // when the user returns.
            this.userNameInputField.text = string.Empty;
            this.passwordInputField.text = string.Empty;
            Penguin.View.Common.Dialog.CommonDialog.Open(AssetPath.NewAccountPassFind);
        }
    }
}
