using System;
using System.Collections.Generic;
using Jackpot;
using Penguin.DM;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View
{
    /// <summary>
    /// プロフィールの誕生日入力ダイアログ
    /// </summary>
    public class BirthDayInputDialogItem : CommonDialogItemBase
    {
        private static readonly string OnSavedKey = "OnSavedKey";

        [SerializeField]
        private InputField monthField;

        [SerializeField]
        private InputField dayField;

        public override CommonDialog.DialogAttribute Attribute
        {
            get { return CommonDialog.YesNoDialogAttribute; }
        }

        /// <summary>
        /// パラメータを作成する
        /// </summary>
        /// <param name="onSaved">誕生日を送った後に呼ぶ</param>
        public static IMemory CreateParameter(Action onSaved)
        {
            var parameter = new Memory();
            parameter.Set(OnSavedKey, onSaved);
            return parameter;
        }

        public override void Setup(IMemory parameter)
        {
            Parameter = parameter;
        }

        public override void OnYes()
        {
            int month, day;
            int.TryParse(monthField.text, out month);
            int.TryParse(dayField.text, out day);
            IList<string> errors = SettingsDM.ValidateBirthday(month, day);
            if (errors.Count > 0)
            {
                MessageDialog.Open(SettingsDM.UserBirthdayInputErrorTitle, string.Join("\n", errors));
                return;
            }
            SettingsDM.SetBirthday(month, day, () =>
            {
                base.OnYes();
                MessageDialog.Open(SettingsDM.UserBirthdaySettingTitle, SettingsDM.UserBirthdaySettingMessage);
                Parameter.Get<Action>(OnSavedKey).NullSafeInvoke();
            });
        }
    }
}
