/*
 * Wraps the Animator on the same GameObject and shuts it down once its state machine has stayed
 * idle for a while. SetTrigger re-enables the Animator and this component before firing a trigger.
 * Update counts frames spent in the state named offStateName and disables both once the count
 * passes waitingFrameToStop. Pause and Resume freeze or restore animation speed.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance {
    public class AnimatorController : MonoBehaviour {

        Animator animator;

        [SerializeField]
        bool isPlaying = false;

        /// <summary>
        /// Counts frames seen in the off state since the last trigger. Leaving the off state does
        /// not reset it; only SetTrigger does.
        /// </summary>
        int offStateCount = 0;

        [SerializeField]
        string offStateName = "off";

        // stateMachine で停止状態とみなすフレーム数
        [SerializeField]
        int waitingFrameToStop = 10;
    
        void Awake() {
            animator = GetComponent<Animator>();
            // Forced to true at startup whatever value was serialized, so Update begins watching
            // for the off state right away.
            isPlaying = true;
        }
        
        public bool IsPlaying {
            get {
                 return this.isPlaying;
            }
        }

        // オブジェクトを再生する
        public void SetTrigger(string triggerName) {
            // The Animator and this component are switched back on first, so the state machine
            // runs again and Update can resume its idle check.
            if (!this.isPlaying) {
                this.isPlaying    = true;
                this.animator.enabled = true;
                this.enabled          = true;
            }
            this.offStateCount = 0;
            this.animator.SetTrigger(triggerName);
        }

        public void Pause()
        {
            // Speed 0 freezes the state machine in its current state. If that state is the off
            // state, Update keeps counting and can still disable it.
            this.animator.speed = 0f;
        }
        
        public void Resume()
        {
            this.animator.speed = 1f;
        }

        // 毎フレーム呼ばれる
        // オブジェクトの再生が終わったら停止する
        void Update() {
            if (this.isPlaying) {
                // オブジェクトの再生が終わっているかをチェックする
                if (this.animator.GetCurrentAnimatorStateInfo(0).IsName(this.offStateName)) {
                    this.offStateCount++;
                    // With waitingFrameToStop at 10, shutdown happens on the 11th counted frame.
                    if (this.offStateCount > this.waitingFrameToStop) {
                        this.isPlaying        = false;
                        this.animator.enabled = false;
                        // Disabling this component stops its Update calls until SetTrigger enables
                        // it again.
                        this.enabled          = false;
                    }
                }
            }
        }
    }
}
