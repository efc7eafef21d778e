/*
 * Drives one effect prefab instance through its Animator. SetUp must run first and succeed,
 * because it caches the instance and its root Animator, which all the other methods use. Execute
 * and Stop fire the configured triggers. Pause and Resume hand the Animator to EffectUtil, which
 * also covers its child particles. Stop also destroys the instance.
 */
using UnityEngine;
using Penguin.DM;

namespace Penguin.View.LivePerformance {
    /// <inheritdoc />
	public  class SimpleEffectCommand : EffectCommand{
		private GameObject gameObject;

		private Animator animator;

        /// <inheritdoc />
        public SimpleEffectCommand(string verboseName, int time, string effectPrefabId, string executeTriggerName, string stopTriggerName)
            : base(verboseName, time, EffectCommandType.Simple, LiveLogicDM.GetEffectPrefabAssetPath(effectPrefabId))
        {
            this.EffectPrefabId = effectPrefabId;
			this.ExecuteTriggerName = executeTriggerName;
			this.StopTriggerName = stopTriggerName;
		}

        /// <summary>
        /// 属しているプレファブのID。
        /// プレファブの名前と対応しているはずです。
        /// </summary>
        public string EffectPrefabId { get; private set; }

		/// <summary>
		/// EffectコマンドのExecuteで、Animatorに書けるTriggerの名前
		/// </summary>
		public string ExecuteTriggerName { get; private set; }

		/// <summary>
		/// EffectコマンドのStopで、Animatorに書けるTriggerの名前
		/// </summary>
		public string StopTriggerName { get; private set; }

		/// <summary>
		/// プレファブ生成後に、Animatorを取得します。
		/// Animatorが取得できたときはtrueを返します
		/// </summary>
		/// <inheritdoc />
		public override bool SetUp (GameObject gameObject)
		{
			this.gameObject = gameObject;
			// GetComponent searches only the root object and not its children, so the Animator
			// must sit on the prefab's top level, as the log message says.
			this.animator = gameObject.GetComponent<Animator>();
            if (this.animator == null)
            {
                PeLogger.Fatal("プレファブの第一階層にAnimatorがアタッチされていません Time: {0} Name: {1}", Time, VerboseName);
                // On false, animator stays null, so Execute, Pause, Resume and Stop require a
                // successful SetUp before they are called.
                return false;
            }

			return true;
		}

		/// <summary>
		/// EffectコマンドのExcuteメソッドの内容
		/// </summary>
		/// <inheritdoc />
		public override void Execute (Engine engine)
		{
			this.animator.SetTrigger(ExecuteTriggerName);
		}

		/// <summary>
		/// CommandのPauseメソッド
		/// </summary>
		/// <inheritdoc />
		public override void Pause (Engine engine)
		{
			EffectUtil.PauseAnimatorAndChildParticles(this.animator);
		}

		/// <summary>
		/// CommandのResumeメソッド
		/// </summary>
		/// <inheritdoc />
		public override void Resume (Engine engine)
		{
			EffectUtil.ResumeAnimatorAndChildParticles(this.animator);
		}

		/// <summary>
		/// EffectコマンドのStopメソッドの内容
		/// </summary>
		/// <inheritdoc />
		public override void Stop (Engine engine)
		{
			this.animator.SetTrigger(StopTriggerName);
            // After this, the cached gameObject and animator refer to a destroyed object, so this
            // command needs a new SetUp before it can be used again.
            Object.Destroy(gameObject);
		}
	}
}
