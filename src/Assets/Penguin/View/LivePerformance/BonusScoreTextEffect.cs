/*
 * Plays a bonus score text animation after a note when a score-increment rule is defined. It plays
 * if that rule's trigger flags include Live or SkillNote, or if the note's skill type is ScoreUp.
 * Stop, Pause and Resume act on the same AnimatorController.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    public class BonusScoreTextEffect: MonoBehaviour
    {
        private Player player;

        [SerializeField]
        private AnimatorController animator;
        
        private static readonly string TriggerNameOn = "on";
        private static readonly string TriggerNameOff = "off";
        
        public void BindPlayer(Player player)
        {
            this.player = player;
        }

        public void PlayEffect(NoteCommand command, NoteResult result)
        {
            // No rule defined means no animation, even for ScoreUp notes.
            if (null == Penguin.DM.LiveLogicDM.ScoreIncrement)
            {
                // 加点条件が定義されていなければ演出を再生しない
                return;
            }

            // ビットのフラグなので & で判定
            Penguin.DM.LiveLogicDM.LiveScoreIncrementTrigger trigger = Penguin.DM.LiveLogicDM.ScoreIncrement.Trigger;
            // Masking and comparing tests one flag out of a combined value; a trigger of Live |
            // SkillNote makes both booleans true.
            bool isLive = (trigger & Penguin.DM.LiveLogicDM.LiveScoreIncrementTrigger.Live) == Penguin.DM.LiveLogicDM.LiveScoreIncrementTrigger.Live;
            bool isSkillNote = (trigger & Penguin.DM.LiveLogicDM.LiveScoreIncrementTrigger.SkillNote) == Penguin.DM.LiveLogicDM.LiveScoreIncrementTrigger.SkillNote;
            
            // スキルでスコアを増やしたとき
            if (isLive || isSkillNote || Penguin.DM.Dbapi.LiveSkillNoteType.ScoreUp == command.SkillNoteType)
            {
                animator.SetTrigger(TriggerNameOn);
            }
        }

        public void StopEffect()
        {
            animator.SetTrigger(TriggerNameOff);
        }

        public void Pause()
        {   
            EffectUtil.PauseAnimatorAndChildParticles(animator);
        }
        
        public void Resume()
        {
            EffectUtil.ResumeAnimatorAndChildParticles(animator);
        }
    }
}
