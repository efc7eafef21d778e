/*
 * Fills the detail panel for a live at a given difficulty: bonus text, card ability icon, jacket,
 * three rows of rank icons and a combo badge. Apply reads the bonus, ability and jacket path from
 * the live. It then gets the achievement record for that live and difficulty from LiveSelectDM and
 * counts the achieved entries in each of its three lists to choose the rank icons. OnFocusCell and
 * Selected just pass the call on to the jacket.
 */
using System.Linq;
using Penguin.DM;
using Penguin.Loader;
using Penguin.DM.Dbapi;
using Penguin.View.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.LivePrepare
{
    public class LiveMusicInfo : ViewBase
    {
        [SerializeField] private GameObject bonusIcon;
        [SerializeField] private Penguin.Extends.LocalizedText bonusLabel;
        [SerializeField] private GameObject[] cardAbilityTypes;
        [SerializeField] private Jacket jacket;
        [SerializeField] private Image fullComboBadge;
        [SerializeField] private Image perfectComboBadge;
        [SerializeField] private GameObject[] highScoreRank;
        [SerializeField] private GameObject[] maxComboRank;
        [SerializeField] private GameObject[] clearRank;

        public void Apply(LiveSelectDM.UserLive userLive, LiveDifficulty difficulty)
        {
            this.UpdateBonus(userLive.LiveBonus);
            this.UpdateCardAbilityType(userLive.Ability);
            this.jacket.ApplyImagePath(userLive.JacketImageAssetPath);

            var achievement = LiveSelectDM.GetUserLiveAchievement(userLive.LiveId, difficulty);
            var highScoreAchiCount = achievement.HighScoreAchievements.Count(x => x.IsAchieved);
            var maxComboAchiCount = achievement.MaxComboAchievements.Count(x => x.IsAchieved);
            var clearAchiCount = achievement.ClearCountAchievements.Count(x => x.IsAchieved);

            this.UpdateRank(this.highScoreRank, highScoreAchiCount);
            this.UpdateRank(this.maxComboRank, maxComboAchiCount);
            this.UpdateRank(this.clearRank, clearAchiCount);

            this.UpdateBadge(achievement.IsFullCombo, achievement.IsPerfectCombo);
        }

        public void OnFocusCell()
        {
            jacket.OnFocusCell();
        }

        public void Selected()
        {
            jacket.PlayEffect();
        }

        private void UpdateRank(GameObject[] rankIcons, int count)
        {
            // A count of n lights only icon n-1, so 3 achievements shows rankIcons[2] alone. A
            // count of 0 becomes -1 and hides every icon, and a count above the array length hides
            // them all too.
            count--;
            for (int i = 0; i < rankIcons.Length; i++)
                rankIcons[i].SetActive(i == count);
        }

        private void UpdateBonus(string bonus)
        {
            // The icon shows only for a non-empty bonus; the label text is set either way.
            this.bonusIcon.SetActive(!string.IsNullOrEmpty(bonus));
            this.bonusLabel.text = bonus;
        }

        private void UpdateCardAbilityType(CardAbilityType? cardAbility)
        {
            for (int i = 0; i < cardAbilityTypes.Length; i++)
            {
                cardAbilityTypes[i].SetActive(false);
            }

            // Every icon was turned off above, so a null ability, or a value outside the three
            // cases, leaves none shown.
            if (!cardAbility.HasValue)
                return;

            switch (cardAbility.Value)
            {
                case CardAbilityType.Ability1: cardAbilityTypes[0].SetActive(true); break;
                case CardAbilityType.Ability2: cardAbilityTypes[1].SetActive(true); break;
                case CardAbilityType.Ability3: cardAbilityTypes[2].SetActive(true); break;
            }
        }

        private void UpdateBadge(bool fullCombo, bool perfectCombo)
        {
            // Perfect combo outranks full combo, so at most one of the two badges is visible.
            this.perfectComboBadge.gameObject.SetActive(perfectCombo);
            this.fullComboBadge.gameObject.SetActive(!perfectCombo && fullCombo);
        }
    }
}
