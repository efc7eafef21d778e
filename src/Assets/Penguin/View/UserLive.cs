/*
 * Fills the live section of a user's detail view: the clear-count ranking rows, per-difficulty
 * clear info and the total clear count. Both row arrays are serialized slots, and rows beyond the
 * available data are hidden instead of filled.
 */
using UnityEngine;
using Penguin.DM;
using Penguin.Extends;
using Penguin.DM.Dbapi;

namespace Penguin.View
{
    public class UserLive : ViewBase
    {
        [SerializeField]
        LiveClearRanking[] clearRanks;
        [SerializeField]
        LiveDifficultyInfo[] difficultyInfos;
        [SerializeField]
        LocalizedText totalClear;

        /// <summary>
        /// ユーザが持つライブ情報の表示を設定する
        /// </summary>
        /// <param name="detail">表示するユーザ情報</param>
        public void Setup(UserDetailDM.UserDetail detail)
        {
            // Rows whose index is below this constant are shown and filled, so
            // LiveClearCountRanking needs that many entries, capped at the row count. For example,
            // with 5 rows and a constant of 3, rows 0 to 2 are shown and rows 3 and 4 are hidden.
            var displayCount = Penguin.DM.Dbapi.Constant.DisplayCountOfLiveClearCountRanking;
            for (int i = 0; i < clearRanks.Length; i++)
            {
                if (i < displayCount)
                {
                    clearRanks[i].gameObject.SetActive(true);
                    clearRanks[i].Setup(detail.LiveClearCountRanking[i]);
                }
                else
                {
                    clearRanks[i].gameObject.SetActive(false);
                }
            }

            // The number of LiveDifficulty names caps the shown difficulty rows, and extra rows
            // are hidden with a warning. LiveDifficultyClearCount is indexed in the same order as
            // the rows.
            var liveDifficultyLength = System.Enum.GetNames(typeof(LiveDifficulty)).Length;
            for (int i = 0; i < difficultyInfos.Length; i++)
            {
                if (i < liveDifficultyLength)
                {
                    difficultyInfos[i].gameObject.SetActive(true);
                    difficultyInfos[i].Setup(detail.LiveDifficultyClearCount[i]);
                }
                else
                {
                    difficultyInfos[i].gameObject.SetActive(false);

                    Debug.LogWarning("index > displayCountOfLiveDifficultyClear, i = " + i);
                }
            }

            totalClear.text = detail.TotalLiveClearCount.ToString();
        }
    }
}
