/*
 * Plays a PAR light preset pattern as a timed command. The constructor stores only the preset.
 * SetUp caches the PARLightManager from the spawned prefab. Execute always plays the preset with
 * the One colour pattern and a single fixed colour. Pause, Resume and Stop forward to the manager.
 */
using UnityEngine;
using Penguin.DM;

namespace Penguin.View.LivePerformance {
    
	public class PARLightPresetEffectCommand : EffectCommand
    {
        private const string PARLightManagerPrefabId = "PARLightManager";

        private IPARLightManager manager;

        public PARLightPresetEffectCommand(string verboseName, int time, PARLightPresetPattern pattern)
            : base(verboseName, time, EffectCommandType.PARLight, LiveLogicDM.GetEffectPrefabAssetPath(PARLightManagerPrefabId))
        {
            this.Pattern = pattern;
        }

        /// <summary>
        /// プリセットのパターンです
        /// </summary>
        public PARLightPresetPattern Pattern { get; private set; }
        
        /// <summary>
        /// 生成したコマンドのプレファブのGameObject
        /// </summary>
		public override bool SetUp (GameObject gameObject)
		{
			// Unlike the colour command, no colour count check is done here.
			this.manager = gameObject.GetComponent<PARLightManager>();
            return this.manager != null;
		}
        
        /// <summary> PARライトのPlayメソッドを呼び出します </summary>
        public override void Execute(Engine engine)
		{
            // Fixed translucent white; callers cannot change it.
            var color = new Color(1.00f, 1.00f, 1.00f, 0.43137255f);
            // A new one-element array is built on each Execute.
            var colors = new Color[] { color };
			// One colour is paired with the One colour pattern.
			this.manager.PlayPreset(this.Pattern,PARLightColorPattern.One,colors);
		}

		/// <summary>
		/// PARライトのPauseメソッドを呼び出します
		/// </summary>
		public override void Pause(Engine engine)
		{
			this.manager.Pause();
		}
		
		/// <summary>
		/// PARライトのResumeメソッドを呼び出します
		/// </summary>
		public override void Resume(Engine engine)
		{
			this.manager.Resume();
		}

		/// <summary>
		/// PARライトのStopメソッドを呼び出します
		/// </summary>
		public override void Stop (Engine engine)
		{
			this.manager.Stop();
		}
	}
}
