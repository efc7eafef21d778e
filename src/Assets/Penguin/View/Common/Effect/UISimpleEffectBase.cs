/*
 * Base for simple effects shown in a UISimpleEffectDialog, where subclasses override the hooks and
 * the properties for blur, fade duration, effect SE and voice delay. SetDialogBase has to come
 * before the Set*EffectObject helpers, which read the dialog's roots and sorting order. Setup then
 * reads an optional system voice from the parameters and calls OnSetup. BackgroundFadeComplete
 * starts the effect and its sounds, and OnClose cancels a voice still waiting on its delay before
 * calling OnCloseEffect.
 */
using Jackpot;
using UnityEngine;

namespace Penguin.View.Common.Effect
{
    public abstract class UISimpleEffectBase : ViewBase
    {
        /// <summary>
        /// Key under which Setup looks for an optional system voice cue in the parameter memory.
        /// </summary>
        protected static readonly string SystemVoiceKey = "SystemVoiceKey";

        protected UISimpleEffectDialog dialogBase;
        Penguin.DM.SoundCueInfo systemVoice;
        /// <summary>
        /// Pending delayed voice playback; set by PlaySound and cleared when it fires or when
        /// OnClose cancels it.
        /// </summary>
        IScheduler voiceScheduler;

        public virtual bool BackgroundBlur { get { return true; } }
        public virtual float BackgroundFadeOutDuration { get { return 0f; } }
        protected virtual float SystemVoicePlayDelayTime { get { return 0f; } }
        protected virtual Penguin.DM.SoundCueInfo EffectSE { get { return null; } }

        /// <summary>
        /// The default has nothing to load and returns null; subclasses override it to return their
        /// load operation.
        /// </summary>
        public virtual IAsyncOperation LoadAssets()
        {
            return null;
        }

        public void SetDialogBase(UISimpleEffectDialog dialogBase)
        {
            this.dialogBase = dialogBase;
        }

        public void Setup(IMemory parameter)
        {
            // Without the key, systemVoice keeps its previous value, null on a fresh instance, in
            // which case no voice plays.
            if (parameter.ContainsKey(SystemVoiceKey))
            {
                systemVoice = parameter.Get<Penguin.DM.SoundCueInfo>(SystemVoiceKey);
            }

            OnSetup(parameter);
        }

        /// <summary>
        /// 背景フェードが完了した時の処理
        /// ここからパーティクルややりたい演出を呼ぶとおそらくいい
        /// </summary>
        public void BackgroundFadeComplete()
        {
            OnStartEffect();
            PlaySound();
        }

        /// <summary>
        /// エフェクトの終了時の処理
        /// パーティクルを非アクティブにするなどおそらく必要なので呼んであげてほしい
        /// </summary>
        public void OnClose()
        {
            // Cancels a voice still waiting for its delay, so it does not play after the effect is
            // closed.
            if (voiceScheduler != null)
            {
                voiceScheduler.Finish();
                voiceScheduler = null;
            }

            OnCloseEffect();
        }

        protected virtual void OnSetup(IMemory parameter)
        {
        }

        protected virtual void OnStartEffect()
        {
        }

        protected virtual void OnCloseEffect()
        {
        }

        /// <summary>
        /// 親オブジェクトのScaleを加味して座標を整形します
        /// </summary>
        /// <param name="effect">座標を整形したいオブジェクト</param>
        protected void FitPositionFromScale(Transform effect)
        {
            // Divides position by scale and then resets scale to one; for example position (100,
            // 50, 0) with scale (2, 2, 1) becomes (50, 25, 0) with scale (1, 1, 1).
            effect.localPosition = new Vector3(
                effect.localPosition.x / effect.localScale.x,
                effect.localPosition.y / effect.localScale.y,
                effect.localPosition.z / effect.localScale.z);
            effect.localScale = Vector3.one;
        }

        /// <summary>
        /// Zのスケーリングを加味して座標を整形します
        /// </summary>
        /// <param name="effect">座標を整形したいオブジェクト</param>
        protected void FitPositionZ(Transform effect)
        {
            var rootPositionVector = effect.localPosition;
            // Component-wise scaling by (1, 1, 0) zeroes only z: (10, 20, 5) becomes (10, 20, 0).
            rootPositionVector.Scale(new Vector3(1, 1, 0));
            effect.localPosition = rootPositionVector;
        }

        /// <summary>
        /// エフェクトオブジェクトのセットアップ(被ると思うので前面に表示するエフェクトオブジェクト用)
        /// </summary>
        /// <param name="effect">親子付けしたいオブジェクト</param>
        protected void SetFrontEffectObject(GameObject effect, bool worldPositionStays = false)
        {
            // dialogBase must already be set through SetDialogBase, because this helper and the
            // two below read its roots and sorting order.
            effect.transform.SetParent(dialogBase.FrontEffectRoot, worldPositionStays);
            ViewUtility.SetLayerRecursively(effect, LayerMask.NameToLayer("UI"));
            // One above the dialog's UI effect sorting order, so with an order of 5 front effects
            // draw at 6 and back effects at 4.
            ViewUtility.SetSortingOrderRecursively(effect.gameObject, dialogBase.UIEffectSortingOrder + 1);
        }

        /// <summary>
        /// エフェクトオブジェクトのセットアップ
        /// </summary>
        /// <param name="effect">親子付けしたいオブジェクト</param>
        protected void SetUIEffectObject(GameObject effect, bool worldPositionStays = false)
        {
            // Unlike the front and back helpers, this one keeps the object's own sorting order.
            effect.transform.SetParent(dialogBase.UIRoot, worldPositionStays);
            ViewUtility.SetLayerRecursively(effect, LayerMask.NameToLayer("UI"));
        }

        /// <summary>
        /// エフェクトオブジェクトのセットアップ(被ると思うので背面に表示するエフェクトオブジェクト用)
        /// </summary>
        /// <param name="effect">親子付けしたいオブジェクト</param>
        protected void SetBackEffectObject(GameObject effect, bool worldPositionStays = false)
        {
            effect.transform.SetParent(dialogBase.BackEffectRoot, worldPositionStays);
            ViewUtility.SetLayerRecursively(effect, LayerMask.NameToLayer("UI"));
            ViewUtility.SetSortingOrderRecursively(effect.gameObject, dialogBase.UIEffectSortingOrder - 1);
        }

        private void PlaySound()
        {
            // エフェクトSE
            if (EffectSE != null)
            {
                SingletonMonoBehaviour<Sound>.Instance.Play(EffectSE);
            }

            // エフェクトボイス
            if (systemVoice != null)
            {
                if (SystemVoicePlayDelayTime > 0f)
                {
                    voiceScheduler = Scheduler.DelaySeconds(SystemVoicePlayDelayTime, () =>
                    {
                        SingletonMonoBehaviour<Sound>.Instance.Play(systemVoice);
                        // Clearing the field after playing keeps OnClose from finishing a schedule
                        // that has already run.
                        voiceScheduler = null;
                    });
                }
                else
                {
                    SingletonMonoBehaviour<Sound>.Instance.Play(systemVoice);
                }
            }
        }
    }
}
