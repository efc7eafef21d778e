using System;
using Jackpot;
using Jigbox.Components;
using Penguin.DM;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using UnityEngine;

namespace Penguin.View.Title
{
    /// <summary>
    /// 初回起動時: 新しく始めるか、データを復旧するかを選ぶダイアログ
    /// </summary>
    public class UserDataRecoverySelectDialog : CommonDialogItemBase
    {
        private static readonly string NewUserCallbackKey = "NewUserCallbackKey";
        private static readonly string CancelCallbackKey = "CancelCallbackKey";

        [SerializeField]
        private SimpleButton newUserButton;

        [SerializeField]
        private SimpleButton dataRecoveryButton;

        private Action newUserCallback;
        private Action cancelCallback;

        public override CommonDialog.DialogAttribute Attribute
        {
            get { return CommonDialog.DialogAttribute.CloseButton | CommonDialog.DialogAttribute.HorizonLarge; }
        }

        public override string Title
        {
            get { return TitleDM.GetDataRecoveryTitle(); }
        }

        /// <summary>
        /// ダイアログを開く
        /// </summary>
        /// <param name="newUser">新しく始める(ユーザー作成)</param>
        /// <param name="cancel">閉じたとき</param>
        public static void Open(Action newUser, Action cancel)
        {
            var parameter = new Memory();
            parameter.Set(NewUserCallbackKey, newUser);
            parameter.Set(CancelCallbackKey, cancel);
            CommonDialog.Open(AssetPath.UserDataRecoverySelectDialogPath, parameter);
        }

        public override void Setup(IMemory parameter)
        {
            this.newUserCallback = parameter.Get<Action>(NewUserCallbackKey);
            this.cancelCallback = parameter.Get<Action>(CancelCallbackKey);
            this.newUserButton.AddEvent(InputEventType.OnClick, this.OnNewUserButtonClicked);
            this.dataRecoveryButton.AddEvent(InputEventType.OnClick, this.OnDataRecoveryButtonClicked);
        }

        public override void OnCloseButton()
        {
            base.OnCloseButton();
            this.cancelCallback.NullSafeInvoke();
        }

        private void OnNewUserButtonClicked()
        {
            Sound.Instance.Play(TitleDM.GetDecisionSeCue());
            this.DialogBase.Close();
            this.newUserCallback.NullSafeInvoke();
        }

        private void OnDataRecoveryButtonClicked()
        {
            Sound.Instance.Play(TitleDM.GetDecisionSeCue());
            CommonDialog.Open(AssetPath.SupportDataLinkRecoveryDialogItemPath);
        }
    }
}
