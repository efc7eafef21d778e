/*
 * A list cell for one language in the language selection list. The cell gets its
 * SettingsDM.Language through a cell adaptor. Each update shows the selected frame and blocks
 * clicks for the language that is current now. Clicking any other language opens a yes/no
 * confirmation; Yes saves the language code, closes all dialogs and returns to the title.
 */
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Scroll;
using Penguin.View.Title;
using UnityEngine;

namespace Penguin.View.Settings
{

    // 言語選択リストのセルクラス
    public class LanguageItem : ViewBase, ICell
    {
        // タイトルテキスト.
        [SerializeField]
        private LocalizedText titleLabel = null;

        // デフォルト枠.
        [SerializeField]
        private GameObject defaultFrame = null;

        // 言語の枠.
        [SerializeField]
        private GameObject selectedFrame = null;

        [SerializeField]
        private SimpleButton button = null;


        /// <summary>
        /// This is the adaptor bound now, and it is replaced on every rebind.
        /// </summary>
        private CellAdaptor<SettingsDM.Language> adaptor;

        public void RebindAdaptor(IAdaptor adaptor)
        {
            if (this.adaptor != null)
            {
                // Cell events of the adaptor that was bound before are switched off, so a reused
                // cell only reacts to its new adaptor.
                this.adaptor.SetCellEventEnabled(false);
            }
            this.adaptor = adaptor as CellAdaptor<SettingsDM.Language>;
            this.adaptor.SetCellEventEnabled(true);
        }

        // アイテム更新処理.
        public void OnUpdateCell()
        {
            this.UpdateView();
        }

        protected override void OnAwake()
        {
            // The disabled color is white, so the current-language cell, which is made
            // unclickable, is not tinted.
            this.button.DisableColor = Color.white;
            this.button.AddEvent(InputEventType.OnClick, OnClickButton);
        }

        // 言語表記と言語を上記の典の枠の表示処理
        private void UpdateView()
        {
            this.titleLabel.text = this.adaptor.ValueObject.Name;

            var lang = SettingsDM.GetCurrentLanguage();
            // The two frames are exclusive: only the cell whose Code equals the current language
            // shows the selected frame.
            this.defaultFrame.SetActive(lang != this.adaptor.ValueObject.Code);
            this.selectedFrame.SetActive(lang == this.adaptor.ValueObject.Code);
            this.button.Clickable = (lang != this.adaptor.ValueObject.Code);
        }

        // 言語ボタンを押されたと確認処理
        private void OnClickButton()
        {
            if (this.adaptor.ValueObject == null)
            {
                return;
            }

            var lang = SettingsDM.GetCurrentLanguage();
            // Choosing the language already in use opens no dialog.
            if (lang != this.adaptor.ValueObject.Code)
            {
                MessageDialog.Open(SettingsDM.GetChangeLanguageMessage(), CommonDialog.YesNoDialogAttribute, ConfirmationDialogCallback);
            }
        }

        private void ConfirmationDialogCallback(CommonDialog.ButtonType type, Jackpot.IMemory paramter)
        {
            if (type == CommonDialog.ButtonType.Yes)
            {
                // The language is saved first, and then every dialog is closed before going back
                // to the title.
                Penguin.DM.SettingsDM.SetCurrentLanguage(this.adaptor.ValueObject.Code);
                Base.CloseAll();
                Transition.BackToTitle(false);
            }
        }

    }

}
