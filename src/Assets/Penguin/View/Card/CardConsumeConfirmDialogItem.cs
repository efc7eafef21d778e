namespace Penguin.View.Card
{
    using System.Collections.Generic;
    using Jackpot;
    using Penguin.DM;
    using Penguin.Loader;
    using Penguin.View.Common.Dialog;
    using Penguin.View.Common.Item;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// カードをメダルに交換する前の確認ダイアログ。受け取るメダルを並べる。
    /// </summary>
    public class CardConsumeConfirmDialogItem : CommonDialogItemBase
    {
        /// <summary>
        /// メダルサムネイルの表示先。
        /// </summary>
        [SerializeField]
        private GridLayoutGroup thumbnailGrid;

        /// <summary>
        /// ダイアログパラメータ交換するカード一覧。
        /// </summary>
        private static readonly string ConsumedCardsKey = "ConsumedCards";

        /// <summary>
        /// ダイアログパラメータ。
        /// </summary>
        private IMemory initialParameter;

        /// <summary>
        /// ダイアログ属性。
        /// </summary>
        public override CommonDialog.DialogAttribute Attribute
        {
            get
            {
                return CommonDialog.YesNoDialogAttribute;
            }
        }

        /// <summary>
        /// パラメータを作成する。
        /// </summary>
        /// <param name="cards">交換するカード一覧。</param>
        /// <returns>パラメータ。</returns>
        public static IMemory CreateParameter(IEnumerable<CardThumbnail> cards)
        {
            IMemory parameter = new Memory();
            parameter.Set(ConsumedCardsKey, cards);
            return parameter;
        }

        /// <summary>
        /// ダイアログが作成された時に呼び出される。
        /// </summary>
        /// <param name="parameter">パラメータ。</param>
        public override void Setup(IMemory parameter)
        {
            this.initialParameter = parameter;
        }

        /// <summary>
        /// ダイアログが開いたとき。
        /// </summary>
        public override void OnOpen()
        {
            IEnumerable<CardThumbnail> cards = this.initialParameter.Get<IEnumerable<CardThumbnail>>(ConsumedCardsKey);

            GameObject thumbnailGo = AssetLoader.Load<GameObject>(AssetPath.ItemThumbnailPath);
            foreach (MedalItem medal in MedalDM.GetPreviewMedalList(cards))
            {
                GameObject go = GameObject.Instantiate(thumbnailGo);
                ItemElement itemElement = go.GetComponent<ItemElement>();
                itemElement.transform.SetParent(this.thumbnailGrid.transform, false);
                itemElement.ApplyItem(medal);
            }
        }
    }
}
