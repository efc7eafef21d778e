using System;
using Jackpot;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using SelmeVelDM = Penguin.DM.SelmeVelDM;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Shop
{
    /// <summary>
    /// 購入前の生年月日入力ダイアログ
    /// </summary>
    public class AgeInputDialogItem : CommonDialogItemBase
    {
        private static readonly string OnSavedKey = "OnSavedKey";
        private static readonly string ProductCategoryKey = "ProductCategoryKey";

        /// <summary>
        /// 生まれた年
        /// </summary>
        [SerializeField]
        private InputField yearField;

        /// <summary>
        /// 生まれた月
        /// </summary>
        [SerializeField]
        private InputField monthField;

        /// <summary>
        /// 入力から計算した年齢
        /// </summary>
        [SerializeField]
        private LocalizedText ageText;

        public override CommonDialog.DialogAttribute Attribute
        {
            get { return CommonDialog.YesNoDialogAttribute; }
        }

        /// <summary>
        /// パラメータを作成する
        /// </summary>
        /// <param name="onSaved">生年月日を送った後に呼ぶ</param>
        /// <param name="category">購入しようとしている商品のカテゴリ</param>
        public static IMemory CreateParameter(Action onSaved, ProductCategory category)
        {
            var parameter = new Memory();
            parameter.Set(OnSavedKey, onSaved);
            parameter.Set(ProductCategoryKey, category);
            return parameter;
        }

        public override void Setup(IMemory parameter)
        {
            Parameter = parameter;
        }

        public override void OnOpen()
        {
            var now = SelmeVelDM.TimeDM.ToDateTimeOffset((long)SelmeVel.Clock.Timestamp);
            yearField.text = (now.Year - ShopDM.GetDefaultAgeInPurchase()).ToString();
            monthField.text = now.Month.ToString();
            yearField.onValueChanged.AddListener(v => UpdateAge());
            monthField.onValueChanged.AddListener(v => UpdateAge());
            UpdateAge();
        }

        public override void OnYes()
        {
            int year, month;
            if (!TryGetBirth(out year, out month))
            {
                return;
            }
            ShopDM.SaveAge(year, month, () =>
            {
                base.OnYes();
                Parameter.Get<Action>(OnSavedKey).NullSafeInvoke();
            });
        }

        private void UpdateAge()
        {
            int year, month;
            ageText.text = TryGetBirth(out year, out month) ? ShopDM.GetAge(year, month) : string.Empty;
        }

        private bool TryGetBirth(out int year, out int month)
        {
            month = 0;
            return int.TryParse(yearField.text, out year) && int.TryParse(monthField.text, out month) && month >= 1 && month <= 12;
        }
    }
}
