/*
 * Shows a card's image before and after a step-up side by side, in a dialog with a single Yes
 * button. OnAwake synchronously loads the card prefab and places one instance under each
 * container, so both card views exist before Setup runs. Setup then reads a CardImageContent from
 * the parameter memory under ContentParamKey and gives each view its image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jackpot;
using Penguin.DM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Card;

namespace Penguin.View.Card
{
    /// <summary>
    /// カードステップアップ開放結果表示ダイアログ
    /// </summary>
    public class CardStepResultDialogItem : CommonDialogItemBase
    {
        /// <summary>
        /// ステップ前カード表示格納用Transform
        /// </summary>
        [SerializeField]
        private Transform beforeCardContainer;

        /// <summary>
        /// ステップ後カード表示格納用Transform
        /// </summary>
        [SerializeField]
        private Transform afterCardContainer;

        /// <summary>
        /// カードのPrefab
        /// </summary>
        private GameObject cardPrefab;

        /// <summary>
        /// ステップ前カード表示
        /// </summary>
        private Common.Card.Card beforeCard;

        /// <summary>
        /// ステップ後カード表示
        /// </summary>
        private Common.Card.Card afterCard;

        /// <summary>
        /// パラメータ渡し用キー
        /// </summary>
        public static readonly string ContentParamKey = "ContentKey";

        /// <summary>
        /// ダイアログ内容：タイトル
        /// </summary>
        public override string Title
        {
            get
            {
                // The title text comes from the locale table under the card category, not from a
                // literal string.
                return LocaleDM.GetText("card", "ui_View_Card_DialogItem_CardStepResultDialogItem_1");
            }
        }

        /// <summary>
        /// ダイアログ内容：表示属性
        /// </summary>
        public override CommonDialog.DialogAttribute Attribute
        {
            get
            {
                // The flags combine one Yes button with the wide horizontal layout; no No button
                // is requested, so the dialog can only be confirmed.
                return CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.HorizonLarge;
            }
        }

        /// <summary>
        /// Setup パラメータセットアップの実行メソッド
        /// </summary>
        /// <param name="parameter">表示用パラメータ</param>
        public override void Setup(IMemory parameter)
        {
            // The caller must store a CardImageContent under ContentParamKey. Its two images feed
            // the views created in OnAwake, so OnAwake must have run before this.
            ContentBoardDM.CardImageContent content = parameter.Get<ContentBoardDM.CardImageContent>(ContentParamKey);
            beforeCard.SetCardImage(content.ImageBefore);
            // SetParentSize is called after each SetCardImage, and both cards follow the same
            // order.
            beforeCard.SetParentSize();
            afterCard.SetCardImage(content.ImageAfter);
            afterCard.SetParentSize();
        }

        /// <summary>
        /// Awake時の処理を記述
        /// </summary>
        protected override void OnAwake()
        {
            // 非同期ロードではうまくいかなかったので同期Loadに変更する
            cardPrefab = AssetLoader.Load<GameObject>(AssetPath.CardPath);
            // Cardの生成
            GameObject card = Instantiate<GameObject>(cardPrefab);
            // Passing false for worldPositionStays keeps the prefab's local layout relative to the
            // container instead of preserving its world position.
            card.transform.SetParent(beforeCardContainer, false);
            beforeCard = card.GetComponent<Common.Card.Card>();
            // The same prefab is instantiated a second time, so the before and after views are
            // separate objects that can hold different images.
            card = Instantiate<GameObject>(cardPrefab);
            card.transform.SetParent(afterCardContainer, false);
            afterCard = card.GetComponent<Common.Card.Card>();
        }
    }
}
