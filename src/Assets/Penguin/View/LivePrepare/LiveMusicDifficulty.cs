/*
 * Shows one difficulty choice: its label in both the on and off text states and, when info exists,
 * the live point cost. OnAwake fetches the button and layout element from the same game object,
 * and this must happen before Setup, because Setup uses the button.
 */
using Penguin.DM;
using Penguin.Extends;
using Jigbox.Delegatable;
using Penguin.View;
using UnityEngine;
using UnityEngine.UI;
using Penguin.DM.Dbapi;

namespace Penguin.View.LivePrepare
{
    public class LiveMusicDifficulty : ViewBase
    {
        [SerializeField] private Text onText;
        [SerializeField] private Text offText;
        [SerializeField] private Text livePoint;

        private BaseButton button;
        public LayoutElement Element { get; private set; }

        public void Setup(LiveDifficulty difficulty, LiveSelectDM.LiveDifficultyInfo info)
        {
            // Null info makes the button unclickable and shows only the bare difficulty name; in
            // that case the live point text keeps its previous value.
            this.button.Clickable = (info == null) ? false : true;
            string diffName;
            if (info != null)
            {
                diffName = LiveSelectDM.GetLiveMusicDifficultyString(difficulty, info.DifficultyLevel);
                this.onText.text = offText.text = diffName;
                this.livePoint.text = info.ConsumeLivePoint.ToString();
            }
            else
            {
                diffName = LiveSelectDM.GetDifficultyName(difficulty);
                this.onText.text = offText.text = diffName;
            }
        }

        protected override void OnAwake()
        {
            this.button = this.GetComponent<BaseButton>();
            this.Element = this.GetComponent<LayoutElement>();
        }
    }
}
