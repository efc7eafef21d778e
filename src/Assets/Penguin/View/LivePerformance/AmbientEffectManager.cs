/*
 * Drives a two-tier ambient effect from a step value read through FetchStep. LoadAssetsAsync loads
 * two AnimatorController prefabs and instantiates them as the weak and strong effects.
 * PostNoteProcessHandler compares the step with two playing flags and sends on or off triggers
 * only when the tier changes. CollectParticles, SimulateParticles, Pause and Resume act on the
 * strong effect alone. Loading must complete before CollectParticles, and CollectParticles must
 * run before SimulateParticles, because particles stays null until then.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    /**
     * 背景用エフェクト効果全般を司るクラス
     */
    public class AmbientEffectManager
    {

        /// <summary>
        /// Trigger names handed to AnimatorController.SetTrigger to start and stop each effect.
        /// </summary>
        private static readonly string TriggerNameOn = "on";
        private static readonly string TriggerNameOff = "off";


        private Player player;
        private AnimatorController weakAnimator;
        private AnimatorController strongAnimator;
        /// <summary>
        /// Record whether an on trigger was the last one sent, so PostNoteProcessHandler fires each
        /// trigger once per transition rather than after every note.
        /// </summary>
        private bool isPlayingWeak;
        private bool isPlayingStrong;
        private ParticleSystem[] particles;


        public AmbientEffectManager(Player player)
        {
            this.player = player;
        }

        /// エフェクトのロードを開始する
        public IAsyncOperation LoadAssetsAsync()
        {
            var pathList = new string[]{ 
                Penguin.DM.LiveLogicDM.WeakAmbientEffectPath,
                Penguin.DM.LiveLogicDM.StrongAmbientEffectPath
            };
            // The result array follows pathList order, so index 0 is the weak effect and index 1
            // is the strong one. Both stay null until this callback runs, which the null checks in
            // the play and stop methods allow for.
            IAsyncOperation op = Penguin.Loader.AssetLoader.LoadAllAsync<AnimatorController>(pathList, delegate(AnimatorController[] array) {
                weakAnimator = Object.Instantiate(array[0]) as AnimatorController;
                strongAnimator = Object.Instantiate(array[1]) as AnimatorController;
            });
            return op;
        }


        /// 空フレーバー演出(1段目発動)を再生する
        public void PlayWeakEffect(){
        }
        /// 空フレーバー演出(2段目発動)を再生する
        public void PlayStrongEffect(){
            if (null != strongAnimator) {
                strongAnimator.SetTrigger(TriggerNameOn);
                isPlayingStrong = true;
            }
        }
        /// 空フレーバー演出(1段目停止)を停止する
        public void StopWeakEffect(){
            if (null != weakAnimator) {
                weakAnimator.SetTrigger(TriggerNameOff);
                isPlayingWeak = false;
            }
        }
        /// 空フレーバー演出(2段目停止)を停止する
        public void StopStrongEffect(){
            if (null != strongAnimator) {
                strongAnimator.SetTrigger(TriggerNameOff);
                isPlayingStrong = false;
            }
            
        }


        public void Pause()
        {
            EffectUtil.PauseAnimatorAndChildParticles(strongAnimator);
        }

        public void Resume()
        {
            EffectUtil.ResumeAnimatorAndChildParticles(strongAnimator);
        }

        /// 空フレーバー演出全般の処理
        public void PostNoteProcessHandler()
        {
            // Step 1 or more asks for the weak tier and step 2 or more for the strong tier. For
            // example, going from step 2 to step 1 stops only the strong effect, and going to step
            // 0 stops both.
            int step = FetchStep();
            if (step > 0 && !isPlayingWeak)
            {
                PlayWeakEffect();
            }

            if (step > 1 && !isPlayingStrong)
            {
                PlayStrongEffect();
            }

            if (step < 1 && isPlayingWeak)
            {
                StopWeakEffect();
            }

            if (step < 2 && isPlayingStrong)
            {
                StopStrongEffect();
            }
        }

        public void CollectParticles()
        {
            // Passing true includes inactive children. Pausing every system leaves
            // SimulateParticles as the only thing that advances them.
            particles = strongAnimator.GetComponentsInChildren<ParticleSystem>(true);
            
            foreach (ParticleSystem particle in particles)
            {
                particle.Pause();
            }
        }

        /// 現在の時間にシーク
        public void SimulateParticles(float deltaTime)
        {
            for (int i = 0; i < particles.Length; i++)
            {
                // Advances each system by deltaTime from its current state, without children and
                // without restarting. Pause then holds it until the next call. CameraManager calls
                // this every other frame with the time accumulated since the last call.
                particles[i].Simulate(deltaTime,false, false);
                particles[i].Pause();
            }
        }
        
        /// <summary>
        /// Virtual, so a derived class can supply the step from another source.
        /// </summary>
        protected virtual int FetchStep()
        {
            return Penguin.DM.LiveLogicDM.AmbientEffectStep;
        }
    }
    
}
