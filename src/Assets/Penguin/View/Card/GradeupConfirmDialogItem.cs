/*
 * Asks the user to confirm a grade-up, listing the cards that will be consumed along with the
 * preview and warning lines for the result. CreateParameter stores the target user card ID and the
 * consumed card thumbnails, and Setup keeps that parameter. OnOpen reads it back, builds one
 * thumbnail per consumed card, and asks CardGradeupDM for preview and warning lines using the
 * consumed user card IDs. Finally it sets the dialog's height from the number of warnings.
 */
namespace Penguin.View.Card
{
    using System.Collections.Generic;
    using System.Linq;
    using Jackpot;
    using Jigbox.Components;
    using Penguin.DM;
    using Penguin.DM.Dbapi;
    using Penguin.Loader;
    using Penguin.View.Common;
    using Penguin.View.Common.Card;
    using Penguin.View.Common.Dialog;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// グレードアップ確認ダイアログ。
    /// </summary>
    public class GradeupConfirmDialogItem : CommonDialogItemBase
    {
        /// <summary>
        /// プレビューテキスト。
        /// </summary>
        [SerializeField]
        private TextView previewText;

        /// <summary>
        /// 警告テキスト。
        /// </summary>
        [SerializeField]
        private TextView warningText;

        /// <summary>
        /// カードサムネイルの表示先。
        /// </summary>
        [SerializeField]
        private GridLayoutGroup thumbnailGrid;

        /// <summary>
        /// ダイアログパラメータ対象ユーザカードID。
        /// </summary>
        private static readonly string UserCardIdKey = "UserCardId";

        /// <summary>
        /// ダイアログパラメータ消費カードサムネイルリスト。
        /// </summary>
        private static readonly string ConsumedCardThumbnailsKey = "ConsumedCardThumbnails";

        /// <summary>
        /// ダイアログパラメータ。
        /// </summary>
        private IMemory initialParameter;

        /// <summary>
        /// 実行確認文を返す。
        /// </summary>
        /// <value>実行確認文。</value>
        public override string Title
        {
            get
            {
                return LocaleDM.GetText("card", "ui_View_Card_DialogItem_GradeupConfirmDialogItem_1");
            }
        }

        /// <summary>
        /// ダイアログ属性。
        /// </summary>
        public override CommonDialog.DialogAttribute Attribute
        {
            get
            {
                return CommonDialog.YesNoDialogAttribute | CommonDialog.DialogAttribute.HorizonMedium;
            }
        }

        /// <summary>
        /// 決定音。
        /// </summary>
        public override SoundCueInfo YesButtonSE
        {
            get
            {
                return SoundDM.GetCueInfo(SoundEvent.CommonDecisionStart);
            }
        }

        /// <summary>
        /// 決定ボタンのテキスト。
        /// </summary>
        public override string YesButtonText
        {
            get
            {
                return LocaleDM.GetText("card", "ui_View_Card_DialogItem_GradeupConfirmDialogItem_2");
            }
        }

        /// <summary>
        /// パラメータを作成する。
        /// </summary>
        /// <param name="userCardId">対象カード。</param>
        /// <param name="consumedThumbnails">消費カードのサムネイル一覧。</param>
        /// <returns>パラメータ。</returns>
        public static IMemory CreateParameter(int userCardId, IList<ICardThumbnail> consumedThumbnails)
        {
            IMemory parameter = new Memory();
            parameter.Set(UserCardIdKey, userCardId);
            // The thumbnail list is stored as given. OnOpen later casts each entry to
            // DM.CardThumbnail to read its user card ID.
            parameter.Set(ConsumedCardThumbnailsKey, consumedThumbnails);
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
        }

        /// <summary>
        /// ダイアログが開いたとき。
        /// </summary>
        public override void OnOpen()
        {
            int userCardId = this.initialParameter.Get<int>(UserCardIdKey);
            IList<ICardThumbnail> consumedThumbnails = this.initialParameter.Get<IList<ICardThumbnail>>(ConsumedCardThumbnailsKey);
            // The thumbnail prefab is loaded once and instantiated for each consumed card, so an
            // empty list leaves the grid empty.
            GameObject thumbnailGo = AssetLoader.Load<GameObject>(AssetPath.CardThumbnailPath);
            for (int i = 0; i < consumedThumbnails.Count; i++)
            {
                GameObject go = GameObject.Instantiate(thumbnailGo);
                Common.Card.CardThumbnail cardThumbnail = go.GetComponent<Common.Card.CardThumbnail>();
                cardThumbnail.transform.SetParent(this.thumbnailGrid.transform, false);
                // Each thumbnail is parented without keeping its world position, so the grid lays
                // it out, and it is filled using the default thumbnail pattern.
                cardThumbnail.ApplyValueObject(CardThumbnailObject.Generate(consumedThumbnails[i], CardThumbnailPattern.Default), false, false);
            }

            // The as-cast yields null for any entry that is not a DM.CardThumbnail, and reading
            // UserCardId would then throw. Callers therefore have to pass thumbnails of that type.
            List<int> consumedUserCardIdList = consumedThumbnails.Select(x => (x as DM.CardThumbnail).UserCardId).ToList();

            IList<string> gradeupPreviews = CardGradeupDM.GetCardGradeupPreviews(userCardId, consumedUserCardIdList);
            // Both the preview lines and, below, the warning lines are shown one per line in their
            // own text views.
            this.previewText.Text = string.Join("\n", gradeupPreviews.ToArray());

            IList<string> gradeupWarnings = CardGradeupDM.GetCardGradeupWarnings(userCardId, consumedUserCardIdList);
            this.warningText.Text = string.Join("\n", gradeupWarnings.ToArray());

            // The height follows the warning count: 0 or 1 warning gives 482, 2 give 508 and 3
            // give 534, which is 26 more for each warning after the first. Any other count leaves
            // addHeight at 0.
            int count = gradeupWarnings.Count();
            int addHeight = 0;
            switch (count)
            {
                case 0:
                    addHeight = 482;
                    break;

                case 1:
                    addHeight = 482;
                    break;
                case 2:
                    addHeight = 508;
                    break;
                case 3:
                    addHeight = 534;
                    break;
                default:
                    break;
            }

            // Only the height in this dialog's sizeDelta is replaced; the width is kept as it was.
            RectTransform rect = this.transform as RectTransform;
            Vector2 delta = rect.sizeDelta;
            delta.y = addHeight;
            rect.sizeDelta = delta;
        }
    }
}
