/*
 * Displays one row of a user ranking: rank, love icon, level, name, score, leader card thumbnail
 * and a highlight for the current user. OnAwake wires the click handler and instantiates the card
 * thumbnail prefab into its container, so the thumbnail exists before Set fills the fields from a
 * DM.UserRanking and stores that record. Clicking the row opens a full-screen user detail dialog
 * for the stored user, and the shown name is refreshed when it closes.
 */
using System;
using Penguin.DM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Card;
using CardThumbnail = Penguin.View.Common.Card.CardThumbnail;
using Penguin.View.Common.Dialog;
using Jackpot;
using Jigbox.Components;
using UnityEngine;
using ICardThumbnail = Penguin.DM.ICardThumbnail;

namespace Penguin.View.Common.UserRanking
{
    public class UserRanking : ViewBase
    {
        [SerializeField] private Transform thumbnailContainer;
        [SerializeField] private LocalizedText userRankingText;
        [SerializeField] private LoveIcon loveIcon;
        [SerializeField] private LocalizedText userLevel;
        [SerializeField] private LocalizedText userName;
        [SerializeField] private LocalizedText userScore;
        [SerializeField] private SimpleButton cellButton;
        [SerializeField] private GameObject myObject;
        [SerializeField] private LocalizedText myText;
        [SerializeField] private GameObject myFrame;

        private DM.UserRanking ranking;
        private CardThumbnail thumbnail;

        /// <summary>
        /// Set must run before any click, since OnClickCellButton reads the stored record's UserId
        /// and Name.
        /// </summary>
        public void Set(DM.UserRanking ranking)
        {
            this.ranking = ranking;
            SetUserRankingText(ranking.Ranking.Number);
            loveIcon.Setup(ranking.LoveLevel.ToString(), ranking.LoveColor);
            SetUserLevel(ranking.Level.ToString());
            SetUserName(ranking.Name);
            SetUserScore(ranking.Score);
            SetLeaderCardThumbnail(ranking.LeaderCardThumbnail);
            SetMyObject(ranking.IsMe);
            SetMyText();
        }

        public void SetUserRankingText(int? number)
        {
            // A rank number selects the text that formats it, while a null rank selects a separate
            // text with no number.
            string rankingText = (number.HasValue) ? LocaleDM.GetText("common", "ui_View_Common_UserRanking_UserRanking_1", number) : LocaleDM.GetText("common", "ui_View_Common_UserRanking_UserRanking_2");
            userRankingText.text = rankingText;
        }

        public void SetUserLevel(string level)
        {
            // On null or empty text the label's object is deactivated and its text is left as it
            // was. SetUserName behaves the same way.
            if (string.IsNullOrEmpty(level))
            {
                userLevel.gameObject.SetActive(false);
                return;
            }

            userLevel.text = level;
        }

        public void SetUserName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                userName.gameObject.SetActive(false);
                return;
            }

            userName.text = name;
        }

        public void SetUserScore(int? score)
        {
            if (!score.HasValue)
            {
                // A missing score shows a localized text instead of a number.
                userScore.text = LocaleDM.GetText("common", "ui_View_Common_UserRanking_UserRanking_5");
                return;
            }
            userScore.text = score.ToString();
        }

        public void SetLeaderCardThumbnail(ICardThumbnail thumbnail)
        {
            // Reuses the thumbnail created in OnAwake, rebuilding its content from the given data
            // in the Basic pattern.
            this.thumbnail.ApplyValueObject(CardThumbnailObject.Generate(thumbnail, CardThumbnailPattern.Basic), false, false);
        }

        public void SetMyObject(bool isMe)
        {
            // The marker object and the frame are shown or hidden together.
            myObject.SetActive(isMe);
            myFrame.SetActive(isMe);
        }

        public void SetMyText()
        {
            myText.text = LocaleDM.GetText("common", "ui_View_Common_UserRanking_UserRanking_7");
        }

        protected override void OnAwake()
        {
            cellButton.AddEvent(InputEventType.OnClick, OnClickCellButton);

            var uniqueButtonObject = AssetLoader.Load<GameObject>(AssetPath.CardThumbnailPath);
            var go = UnityEngine.Object.Instantiate(uniqueButtonObject);
            thumbnail = go.GetComponent<CardThumbnail>();
            // Passing false keeps the thumbnail's local layout rather than its world position when
            // it is placed under the container.
            thumbnail.transform.SetParent(thumbnailContainer, false);
        }

        private void OnClickCellButton()
        {
            var userDetailMemory = UserDetailDialogItem.CreateParameter(ranking.UserId);
            FullScreenDialog.Open(AssetPath.UserDetailDialogItemPath, userDetailMemory, memory =>
            {
                // After the dialog closes, the name is looked up again by user id, with the stored
                // name passed as the second argument.
                SetUserName(LiveRankingDM.GetName(ranking.UserId, ranking.Name));
            });
        }
    }
}
