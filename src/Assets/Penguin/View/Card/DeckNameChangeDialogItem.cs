/*
 * Lets the user rename a deck in a yes/no/cancel dialog. Setup keeps the parameter built by
 * GetDeckIndexParameter and attaches DeckCardDM.ValidateDeckName as the input field's
 * per-character validator. OnOpen reads the deck from that parameter and shows its current name.
 * Yes hands the edited text to DeckCardDM.SaveDeckName: on success it runs the base Yes handling,
 * and on failure it shows the errors and puts the stored name back.
 */
namespace Penguin.View.Card
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Jackpot;
    using Jigbox.Components;
    using Penguin.DM;
    using Penguin.View.Common;
    using Penguin.View.Common.Card;
    using Penguin.View.Common.Dialog;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// デッキ名変更ダイアログ。
    /// </summary>
    public class DeckNameChangeDialogItem : CommonDialogItemBase
    {
        /// <summary>
        /// デッキ名フィールド。
        /// </summary>
        [SerializeField]
        private InputField deckNameField;

        /// <summary>
        /// ダイアログパラメータ。
        /// </summary>
        private IMemory initialParameter;

        /// <summary>
        /// 対象となるデッキ。
        /// </summary>
        private Deck deck;

        /// <summary>
        /// デッキキー。
        /// </summary>
        private static readonly string DeckKey = "DeckKey";

        /// <summary>
        /// ダイアログ属性。
        /// </summary>
        public override CommonDialog.DialogAttribute Attribute
        {
            get
            {
                return CommonDialog.YesNoCancelDialogAttribute | CommonDialog.DialogAttribute.HorizonMedium | CommonDialog.DialogAttribute.WhiteFrame;
            }
        }

        /// <summary>
        /// デッキ情報指定のダイアログを開く。
        /// </summary>
        /// <param name="deck">デッキ。</param>
        /// <returns>パラメータ。</returns>
        public static IMemory GetDeckIndexParameter(Deck deck)
        {
            IMemory parameter = new Memory();
            // The Deck object itself is stored, and OnOpen reads it back under the same key.
            parameter.Set(DeckKey, deck);
            return parameter;
        }

        /// <summary>
        /// ダイアログが作成された時に呼び出される。
        /// 一度しか呼び出されない。
        /// </summary>
        /// <param name="parameter">パラメータ。</param>
        public override void Setup(IMemory parameter)
        {
            this.initialParameter = parameter;
            // The validator is attached in Setup rather than in OnOpen, so reopening the dialog
            // does not attach it a second time.
            this.deckNameField.onValidateInput += DeckCardDM.ValidateDeckName;
        }

        /// <summary>
        /// ダイアログが開いたとき。
        /// </summary>
        public override void OnOpen()
        {
            this.deck = this.initialParameter.Get<Deck>(DeckKey);
            // Because the deck is read on every open, the field always starts from the deck's
            // stored name.
            this.deckNameField.text = this.deck.Name;
        }

        /// <summary>
        /// Yesボタン押下時の処理。
        /// </summary>
        public override void OnYes()
        {
            // base.OnYes is passed as the success callback, so the base Yes handling runs only
            // after the save succeeds. Failures go to ErrorCallback instead.
            DeckCardDM.SaveDeckName(this.deck, this.deckNameField.text, base.OnYes, this.ErrorCallback);
        }

        /// <summary>
        /// 保存に失敗したときに実行されるコールバック。
        /// </summary>
        /// <param name="error">エラー情報。</param>
        private void ErrorCallback(IList<string> error)
        {
            // All error messages are shown together, one per line, and then the field is reset to
            // deck.Name.
            MessageDialog.Open(DeckCardDM.ErrorTitle, string.Join("\n", error.ToArray()));
            this.deckNameField.text = this.deck.Name;
        }
    }
}
