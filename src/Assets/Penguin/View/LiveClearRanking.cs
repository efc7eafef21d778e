/*
 * Shows one row of a user's live clear-count ranking: the rank inside a localized template, the
 * live name, and the clear count as text.
 */
using UnityEngine;
using Penguin.DM;
using Penguin.Extends;

namespace Penguin.View
{
    public class LiveClearRanking : ViewBase
    {
        [SerializeField]
        LocalizedText rank;
        [SerializeField]
        LocalizedText liveName;
        [SerializeField]
        LocalizedText clearCount;

        public void Setup(UserDetailDM.LiveClearCountRank liveClearCountRank)
        {
            // The rank is passed as the format argument of the localized string rather than being
            // shown as a bare number.
            rank.text = LocaleDM.GetText("common", "ui_View_Common_Dialog_UserInfo_LiveClearRanking_1", liveClearCountRank.Rank);
            liveName.text = liveClearCountRank.Name;
            clearCount.text = liveClearCountRank.ClearCount.ToString();
        }
    }
}
