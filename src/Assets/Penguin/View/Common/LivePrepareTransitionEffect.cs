/*
 * Runs an animator-driven transition showing a song jacket and title and ties music and live SE to
 * it. FadeOut captures the current music volume and fires the fadeout trigger; until the animator
 * reaches fadeoutstay, music is held at that volume times musicVolumeParam, and on reaching it the
 * callback runs and music stops with its volume restored. FadeIn fires fadein and, on reaching
 * fadeinstay, runs its callback and stops LiveSe sounds. Every frame, whatever the state,
 * aisacParam is sent to the LiveSe category.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jackpot;
using Penguin.DM;
using Penguin.Extends;
using Penguin.DM.Dbapi;

namespace Penguin.View.Common
{
    /// <summary>
    /// ライブ準備シーン用の遷移エフェクト
    /// </summary>
	public class LivePrepareTransitionEffect : ViewBase
	{
        /// <summary>
        /// Animator state names that mark the end of each fade; UpdateFadeOut and UpdateFadeIn poll
        /// for them.
        /// </summary>
        static readonly string OutStateName = "fadeoutstay";
        static readonly string InStateName = "fadeinstay";

        enum State
        {
            FadeIn,
            FadeOut,
            Idle
        }

        /// <summary>
        /// Idle means no fade is being watched, so only the aisac update runs.
        /// </summary>
        State state = State.Idle;

        [SerializeField]
        Material jacketMaterial;
        [SerializeField]
        RawImage jacket;
        [SerializeField]
        LocalizedText musicTitle;

        /// <summary>
        /// Both values are read every frame, so any change to them while fading takes effect on the
        /// next frame.
        /// </summary>
        [SerializeField]
        float aisacParam;
        [SerializeField]
        float musicVolumeParam;

        Action fadeOutCallback;
        Action fadeInCallback;

        Animator animator;

        /// <summary>
        /// Music volume captured when FadeOut starts, used as the base for scaling and restored at
        /// the end.
        /// </summary>
        float musicDefaultVolume;

        public void Setup(Texture2D texture, string musicTitleText)
        {
            musicTitle.text = musicTitleText;
            jacketMaterial.SetTexture("_MainTex", texture);
            jacket.texture = texture;
        }

        public void FadeOut(Action callback)
        {
            state = State.FadeOut;
            fadeOutCallback = callback;
            jacket.enabled = true;
            musicDefaultVolume = SingletonMonoBehaviour<Sound>.Instance.GetVolume(SoundCategory.Music);
            animator.SetTrigger("fadeout");
        }

        public void FadeIn(Action callback)
        {
            state = State.FadeIn;
            fadeInCallback = callback;
            animator.SetTrigger("fadein");
        }

        protected override void OnAwake()
        {
            base.OnAwake();

            // Keeps the transition object across scene loads, so a FadeIn can follow a FadeOut
            // after the scene changes.
            DontDestroyOnLoad(this);

            state = State.Idle;
            // The jacket stays hidden and the title fully transparent until FadeOut, which enables
            // the jacket.
            jacket.enabled = false;

            var color = musicTitle.color;
            color.a = 0f;
            musicTitle.color = color;

            // TransitionCameraの最前面だと扱われるのでレイヤーを指定
            var layer = LayerMask.NameToLayer("LiveTransition");
            ViewUtility.SetLayerRecursively(gameObject, layer);

            // The animator is fetched here, so FadeIn and FadeOut work only after Awake.
            animator = gameObject.GetComponent<Animator>();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            switch (state)
            {
                case State.FadeIn:
                    UpdateFadeIn();
                    break;
                case State.FadeOut:
                    UpdateFadeOut();
                    break;
            }

            // Sent every frame in every state, Idle included.
            SingletonMonoBehaviour<Sound>.Instance.SetAisac(SoundCategory.LiveSe, LiveDeckSelectDM.AisacNameBeforeLiveSE, aisacParam);
        }

        void UpdateFadeOut()
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName(OutStateName))
            {
                state = State.Idle;
                // Once the animator reaches the fade-out end state the callback runs first, then
                // music stops and its volume goes back to the captured value for the next music.
                fadeOutCallback.NullSafeInvoke();
                SingletonMonoBehaviour<Sound>.Instance.Stop(SoundCategory.Music, true);
                SingletonMonoBehaviour<Sound>.Instance.SetVolume(SoundCategory.Music, musicDefaultVolume);
            }
            else
            {
                // Example: a captured volume of 0.8 with musicVolumeParam 0.5 holds music at 0.4
                // while fading.
                SingletonMonoBehaviour<Sound>.Instance.SetVolume(SoundCategory.Music, musicDefaultVolume * musicVolumeParam);
            }
        }

        void UpdateFadeIn()
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName(InStateName))
            {
                state = State.Idle;
                fadeInCallback.NullSafeInvoke();
                // LiveSe sounds stop only once the fade-in has finished.
                SingletonMonoBehaviour<Sound>.Instance.Stop(SoundCategory.LiveSe, false);
            }
        }
	}
}
