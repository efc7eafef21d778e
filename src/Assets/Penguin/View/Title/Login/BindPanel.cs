/*
 * Provides the account-binding dialog panel: user name and password login, registration, password
 * recovery, and a Weixin button. Setup wires the buttons and reads the OnBindSuceed and OnComplete
 * callbacks from the dialog parameter. Each binding path calls LoginUtils.AvalongBindLogin for a
 * platform and then DoBind, which asks KcAccountDM.BindThirdPlatform to bind AvalonSupport.TOKEN.
 * After the server succeeds, the third-party info is stored in UserKey. Pressing Yes on the
 * confirmation closes all dialogs and runs onComplete and then onSuceed; closing the panel instead
 * runs only onComplete.
 */
namespace Penguin.View.Title.Login
{
    using Avalon;
    using System;
    using SelmeVel.Structure;
    using Jackpot;
    using Jigbox.Components;
    using Jigbox.Delegatable;
    using Penguin.DM;
    using Penguin.DM.Dbapi;
    using Penguin.Extends;
    using Penguin.View.Common.Dialog;
    using Penguin.View.Title.Utils;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// アカウント連携 登録パネル
    /// </summary>
    public class BindPanel : CommonDialogItemBase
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
        private SimpleButton CloseBtn;

        /// <summary>
        /// Run last by ContinueToLogin after a confirmed bind; the close button never runs it.
        /// </summary>
        private Action onSuceed;

        /// <summary>
        /// Run both on close and after a confirmed bind; both callbacks are null-checked before
        /// each call.
        /// </summary>
        private Action onComplete;

        /// <summary>
        /// 初期化　※上層用通貨アイテムで初期化時に呼ばれる。prefab生成直後に実行される。
        /// </summary>
        public override void Setup(IMemory parameter)
        {
            this.LoginBtn.AddEvent(InputEventType.OnClick, this.OnClickLogin);
            this.RegisterBtn.AddEvent(InputEventType.OnClick, this.OnClickRegister);
            this.FindPassBtn.AddEvent(InputEventType.OnClick, this.OnClickFindPass);
            this.WeixinLogin.AddEvent(InputEventType.OnClick, this.OnWeixinLogin);
            this.WeiboLogin.AddEvent(InputEventType.OnClick, this.OnWeiboLogin);
            this.CloseBtn.AddEvent(InputEventType.OnClick, this.OnClickClose);
            // These keys must match the ones the opener stored in the Memory.
            this.onSuceed = parameter.Get<Action>("OnBindSuceed");
            this.onComplete = parameter.Get<Action>("OnComplete");

            // The Weibo button is always hidden, and the Weixin button is hidden whenever
            // GetWeixinStatue returns false.
            this.WeiboLogin.gameObject.SetActive(false);

            if (!ThirdPlatformSupport.Instance.GetWeixinStatue())
            {
                this.WeixinLogin.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 通貨アイテムで終了時に呼ばれる。DialogBase.Close()が実行された直後に実行される
        /// </summary>
        public override void OnClose()
        {
            CommonTips.Clear();
        }

        /// <summary>
        /// 通貨アイテムで開かれた時に呼ばれる
        /// </summary>
        public override void OnOpen()
        {
            base.OnOpen();
        }

        private void OnWeixinLogin()
        {
            LoginUtils.AvalongBindLogin(
                ThirdPlatformType.Weixin, 
                () =>
                {
                    // AvalonSupport.TOKEN is read when the success callback runs, after the
                    // platform login has finished.
                    DoBind(Penguin.DM.Dbapi.ThirdPlatformType.Weixin, AvalonSupport.TOKEN);
                });
        }

        private void OnClickClose()
        {
            // The dialog is closed before onComplete runs; this path never invokes onSuceed.
            DialogBase.Close();

            if (this.onComplete != null)
            {
                this.onComplete();
            }
        }

        private void OnWeiboLogin()
        {
            // Unlike the Weixin handler, this passes null and true as extra arguments to
            // AvalongBindLogin.
            LoginUtils.AvalongBindLogin(
                ThirdPlatformType.Weibo,
                () =>
                {
                    DoBind(Penguin.DM.Dbapi.ThirdPlatformType.Weibo, AvalonSupport.TOKEN);
                },
                null,
                true);
        }

        private void OnAuthResult(string result)
        {
            // Only the exact strings "Failed" and "Cancel" are treated as failure; any other value
            // is forwarded as the third argument of AvalongBindLogin.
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

                LoginUtils.AvalongBindLogin(
                    ThirdPlatformType.Weixin,
                    () =>
                    {
                        DoBind(Penguin.DM.Dbapi.ThirdPlatformType.Weibo, AvalonSupport.TOKEN);
                    },
                    result);
            }
        }

        private void ContinueToLogin()
        {
            // Closes every dialog, not just this one, then runs onComplete before onSuceed.
            Base.CloseAll();
            if (this.onComplete != null)
            {
                this.onComplete();
            }
            if (this.onSuceed != null)
            {
                this.onSuceed();
            }
        }

        private void OnClickLogin()
        {
            // The user name is checked before the password; each failure shows a localized tip and
            // returns before any server request is made.
            if (!LoginUtils.IsUserNameVaild(this.userNameInputField.text))
            {
                CommonTips.Show(LocaleDM.GetText(LoginUtils.LT_TAG, LoginUtils.ERROR_USERNAME), this.transform);
                return;
            }

            if (!LoginUtils.IsPasswordVaild(this.passwordInputField.text))
            {
                CommonTips.Show(LocaleDM.GetText(LoginUtils.LT_TAG, LoginUtils.ERROR_PASSWORD), this.transform);
                return;
            }

            // On success the returned UserToken goes to AvalongBindLogin for the Ralnenex
            // platform, while the bind itself uses AvalonSupport.TOKEN. On error the server
            // message is shown in a dialog whose handler does nothing.
            KcAccountDM.Login(
                    this.userNameInputField.text,
                    this.passwordInputField.text,
                    (LoginKcAccountResponse res) =>
                    {
                        LoginUtils.AvalongBindLogin(
                            Penguin.DM.Dbapi.ThirdPlatformType.Ralnenex,
                            () =>
                            {
                                DoBind(Penguin.DM.Dbapi.ThirdPlatformType.Ralnenex, AvalonSupport.TOKEN);
                            },
                            res.UserToken);
                    },
                    (string s) =>
                    {
                        MessageDialog.Open(
                            s,
                            (type, _) =>
                            {
                            });
                    });
        }

        private void DoBind(Penguin.DM.Dbapi.ThirdPlatformType tp, string token, string openid = null)
        {
            // openid defaults to null and is passed both to the server and to SetThirdInfo.
            KcAccountDM.BindThirdPlatform(
                            token,
                            tp,
                            () =>
                            {
                                // Local third-party info is saved only after the server reports
                                // success.
                                SelmeVel.UserKey.SetThirdInfo(tp, token, openid);

                                MessageDialog.Open(
                                    "绑定成功",
                                    (type, _) =>
                                    {
                                        // Only the Yes button continues to login; any other button
                                        // leaves the dialogs open and runs no callback.
                                        if (type == CommonDialog.ButtonType.Yes)
                                        {
                                            this.ContinueToLogin();
                                        }
                                    });
                            },
                (s) =>
                {
                    // A failure shows the message as a tip and stores nothing locally.
                    CommonTips.Show(s, transform);
                },
                openid);
        }

        private void OnClickRegister()
        {
            var memory = new Memory();

            // After registration the new credentials fill the fields and go through OnClickLogin,
            // so validation and binding match a manual login.
            memory.Set<Action<string, string>>(LoginUtils.BIND_CALLBACK, (u, p) =>
            {
                userNameInputField.text = u;
                passwordInputField.text = p;
                OnClickLogin();
            });

            // Tells the register dialog that it was opened from the bind flow.
            memory.Set<LoginUtils.RegisterFormType>(LoginUtils.REGISTER_FORM_TO, LoginUtils.RegisterFormType.Bind);

            CommonDialog.Open(AssetPath.NewAccountRegisterItemPath, memory);
        }

        private void OnClickFindPass()
        {
            userNameInputField.text = string.Empty;
            passwordInputField.text = string.Empty;

            CommonDialog.Open(AssetPath.NewAccountPassFind);
        }
    }
}
