/*
 * Plays a three-step countdown lasting 3000 ms and then calls back. Play resets the clock, fires
 * the first trigger and shows the overlay camera. Each frame UpdateSprites fires the next trigger
 * when elapsed time crosses a 1000 ms boundary. UpdateTime then ends the countdown once elapsed
 * time passes 3000 ms. CameraManager must be assigned before Play, and the AnimatorController must
 * sit on the same GameObject.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    public class CountDownController : MonoBehaviour
    {
        /// <summary>
        /// The index is the step number: step 0 plays on3, step 1 on2 and step 2 on1.
        /// </summary>
        static readonly  string[] TriggerNameOn = { "on3", "on2", "on1" };
        static readonly string TriggerNameOff = "off";

        // カウントダウン全体の長さ
        static readonly int AnimationLengthMsec = 3000;

        // 分割数で1秒ごとの画像を出す
        static readonly int AnimationStepCount = 3;

        Player player;
        AnimatorController animator;
        System.Action onFinished;

        bool isPlaying;
        int passedMsec;
        int prevPassedMsec;

        public CameraManager CameraManager { get; set; }
        
        void Awake()
        {
            animator = GetComponent<AnimatorController>();
        }

        public void Play(System.Action onFinished)
        {
            this.passedMsec = 0;
            isPlaying = true;
            this.onFinished = onFinished;
            this.animator.SetTrigger(TriggerNameOn[0]);

            this.CameraManager.ShowOverlayEffect();
        }

        void Update()
        {
            UpdateSprites();
            UpdateTime();
        }

        void UpdateSprites()
        {
            if (!isPlaying)
            {
                return;
            }

            // ステップが進んだら切り替えるアニメーションを再生する
            int stepMsec = AnimationLengthMsec / AnimationStepCount;
            int currentStep = passedMsec / stepMsec;
            int prevStep = prevPassedMsec / stepMsec;
            if (currentStep != prevStep && currentStep < TriggerNameOn.Length) {
                animator.SetTrigger(TriggerNameOn[currentStep]);
            }

        }

        void UpdateTime()
        {
            // Ends on the first frame after passing 3000 ms, e.g. at 3008. onFinished must be
            // non-null and runs before the overlay is hidden.
            if (isPlaying && passedMsec > AnimationLengthMsec)
            {
                isPlaying = false;
                animator.SetTrigger(TriggerNameOff);
                onFinished();
                
                this.CameraManager.HideOverlayEffect();
            }

            prevPassedMsec = passedMsec;
            // Time accumulates in whole milliseconds; a 16.6 ms frame adds 16.
            passedMsec += (int)(Time.deltaTime * 1000f);
        }
    }
}
