/*
 * Shows the current combo count from LiveLogicDM.Combo on a sprite number board and plays a
 * matching animation. OnStart sets up the board and shows the first value, or logs an error and
 * stops if the board is unassigned. ComboChangedEventHandler refreshes the number and then picks a
 * trigger from the new count.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance {
    public class ComboBoard : ViewBase {
        
        static readonly string TriggerNameOn      = "on";
        static readonly string TriggerNameOff     = "off";
        static readonly string TriggerNamePop     = "round";
        
        [SerializeField] SpriteNumberBoard comboCount;
        [SerializeField] AnimatorController animator;

        Player player;

        public void BindPlayer(Player player) {
            this.player = player;
        }

        public void Pause()
        {
            EffectUtil.PauseAnimatorAndChildParticles(animator);
        }

        public void Resume()
        {
            EffectUtil.ResumeAnimatorAndChildParticles(animator);
        }
        
        public void ComboChangedEventHandler() {
            UpdateCombo();
            PlayEffect();
        }

        protected override void OnStart() {
            if (comboCount == null) {
                PeLogger.Error("[[[ComboBoard]]] SerializeField comboCount is null");
                return;
            }
            comboCount.Setup();
            UpdateCombo();
        }

        void UpdateCombo() {
            int combo = Penguin.DM.LiveLogicDM.Combo;
            comboCount.SetDisplayedValue(combo);
        }
        
        void PlayEffect()
        {
            if (null == this.animator)
            {
                return;
            }

            int combo = Penguin.DM.LiveLogicDM.Combo;
            
            // A combo of 0 means the streak has ended, so the board animates out instead of
            // popping.
            if (combo == 0)
            {
                this.animator.SetTrigger(TriggerNameOff);
                return;
            }
            
            // コンボを進めると演出
            if (combo % Penguin.DM.LiveLogicDM.EffectPlayComboCount == 0)
            {
                this.animator.SetTrigger(TriggerNamePop);
            }
            else
            {
                this.animator.SetTrigger(TriggerNameOn);
            }
        }
    }
}
