/*
 * Fills the song name, difficulty label, attribute icon and ability indicator from the live info
 * each time UpdateView is called. The ability selects one object in abirities by index and hides
 * the rest.
 */
using Penguin.DM;
using Penguin.DM.Dbapi;
using UnityEngine;

namespace Penguin.View.LiveResult
{
    public class MusicInfo : ViewBase
    {
        private EntryPoint entryPoint;
        
        [SerializeField]
        private Penguin.Extends.LocalizedText name;

        [SerializeField]
        private Penguin.Extends.LocalizedText difficulty;

        [SerializeField]
        private Penguin.View.LivePrepare.AttributeIcon attributeIcon;

        [SerializeField]
        private GameObject[] abirities;

        public void BindEntryPoint(EntryPoint e)
        {
            this.entryPoint = e;
        }

        public void UpdateView()
        {
            LiveResultDM.LiveInfo info = LiveResultDM.GetLiveInfo();
            name.text = info.Name;
            difficulty.text = LiveResultDM.GetLiveDifficultyName(info.Difficulty);
            this.attributeIcon.Setup(info.Attribute);

            SetAbility(info.Ability);
        }

        private void SetAbility(CardAbilityType? ability)
        {
            // -1 matches no index, so every ability object is hidden.
            if (ability == null)
            {
                SetActiveAbility(-1);
                return;
            }

            // Ability1 to Ability3 map to indices 0 to 2. Any other value leaves the objects in
            // their current state.
            switch (ability.Value)
            {
                case CardAbilityType.Ability1:
                    SetActiveAbility(0);
                    break;
                case CardAbilityType.Ability2:
                    SetActiveAbility(1);
                    break;
                case CardAbilityType.Ability3:
                    SetActiveAbility(2);
                    break;
            }
        }

        private void SetActiveAbility(int index)
        {
            // Every entry is set on each call, so at most one ability object stays active.
            for (int i = 0; i < this.abirities.Length; ++i)
            {
                this.abirities[i].SetActive(index == i);
            }
        }
    }
}
