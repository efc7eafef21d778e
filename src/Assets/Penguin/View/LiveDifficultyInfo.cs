/*
 * Shows one difficulty's full-perfect, full-combo and clear counts as number text. UserLive fills
 * one of these per difficulty, by index.
 */
using UnityEngine;
using Penguin.DM;
using Penguin.Extends;

namespace Penguin.View
{
    public class LiveDifficultyInfo : ViewBase
    {
        [SerializeField]
        LocalizedText fullPerfectCount;
        [SerializeField]
        LocalizedText fullComboCount;
        [SerializeField]
        LocalizedText clearCount;

        public void Setup(UserDetailDM.LiveClearCount liveClearCount)
        {
            fullPerfectCount.text = liveClearCount.FullPerfectCount.ToString();
            fullComboCount.text = liveClearCount.FullComboCount.ToString();
            clearCount.text = liveClearCount.ClearCount.ToString();
        }
    }
}
