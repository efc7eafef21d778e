/*
 * Shows the live point bonus label only when the rate passed to Setup is above 1. Otherwise the
 * whole object is hidden. When shown, the rate is written into a localized format string.
 */
using Penguin.DM;
using Penguin.Extends;

namespace Penguin.View.LiveResult
{
    public class ConsumeLivePointBonus : ViewBase
    {
        [UnityEngine.SerializeField]
        private Penguin.Extends.LocalizedText lpBonusText;

        public void Setup(int livePointBonusRate)
        {
            // A rate of 1 counts as no bonus: 2 shows the label, while 1, 0 or a negative rate
            // hides it.
            bool needSetup = livePointBonusRate > 1;
            this.gameObject.SetActive(needSetup);
            if (!needSetup)
            {
                return;
            }
            this.lpBonusText.text = string.Format(LocaleDM.GetText("live", "ui_View_LiveResult_ConsumeLivePointBonus_1"), livePointBonusRate);
        }
    }
}
