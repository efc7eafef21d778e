/*
 * Helpers shared by the live effects. It holds a transparent white colour and pause/resume pairs
 * that act on an animator and on every ParticleSystem under it. The Animator overloads pause by
 * setting speed to 0 and resume by setting it to 1. The AnimatorController overloads call that
 * type's own Pause and Resume. On resume, Play is called on each child system, which carries on a
 * paused system.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// ライブ演出関連で使うクラスです。
    /// </summary>
    public static class EffectUtil
    {
        /// <summary>
        /// 透明 白(RGBA: 1,1,1,0)
        /// </summary>
        public static readonly Color ClearWhite = new Color(1f, 1f, 1f, 0f);

        /// <summary>
        /// AnimatorとAnimatorの子オブジェクトのパーティクル等を停止します
        /// </summary>
        /// <param name="animator"></param>
        public static void PauseAnimatorAndChildParticles(Animator animator)
        {
            // Speed 0 freezes the animator where it is instead of resetting it, so resume
            // continues from the same point.
            animator.speed = 0;

            // GetComponentsInChildren includes the animator's own object and, by default, only
            // active children.
            foreach (var i in animator.GetComponentsInChildren<ParticleSystem>())
            {
                i.Pause();
            }
        }

        /// <summary>
        /// AnimatorとAnimatorの子オブジェクトのパーティクル等を停止します
        /// </summary>
        /// <param name="animatorController"></param>
        public static void PauseAnimatorAndChildParticles(AnimatorController animatorController)
        {
            animatorController.Pause();

            foreach (var i in animatorController.GetComponentsInChildren<ParticleSystem>())
            {
                i.Pause();
            }
        }

        /// <summary>
        /// AnimatorとAnimatorの子オブジェクトのパーティクル等を再生します
        /// </summary>
        /// <param name="animator"></param>
        public static void ResumeAnimatorAndChildParticles(Animator animator)
        {
            // Always set back to 1, whatever speed was in use before the pause.
            animator.speed = 1f;

            foreach (var i in animator.GetComponentsInChildren<ParticleSystem>())
            {
                // Play on a paused system continues it rather than restarting it.
                i.Play();
            }
        }

        /// <summary>
        /// AnimatorとAnimatorControllerの子オブジェクトのパーティクル等を再生します
        /// </summary>
        /// <param name="animatorController"></param>
        public static void ResumeAnimatorAndChildParticles(AnimatorController animatorController)
        {
            animatorController.Resume();

            foreach (var i in animatorController.GetComponentsInChildren<ParticleSystem>())
            {
                i.Play();
            }
        }
    }
}
