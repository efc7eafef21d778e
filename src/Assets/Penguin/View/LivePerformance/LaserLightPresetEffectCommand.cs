/*
 * Plays a predefined laser light motion as a timed command. The constructor stores a light
 * category and a trigger name. SetUp caches the LaserLightManager found on the spawned prefab, and
 * Execute plays that trigger for the category. Pause, Resume and Stop act only on the stored
 * category. Stop passes a fade-out of zero.
 */
using Penguin.DM;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// 予め定義されたレーザーライトの動きを再生するコマンドを表わすクラスです。
    /// </summary>
    public class LaserLightPresetEffectCommand : EffectCommand
    {
        /// <summary>
        /// Prefab id turned into an asset path by LiveLogicDM for the base constructor.
        /// </summary>
        private const string LaserLightManagerPrefabId = "LaserLightManager";

        /// <summary>
        /// Declared as the interface but filled from the concrete LaserLightManager component in
        /// SetUp.
        /// </summary>
        private ILaserLightManager manager;

        /// <inheritdoc />
        public LaserLightPresetEffectCommand(string verboseName, int time,
            LaserLightCategory category, string triggerName)
            : base(verboseName, time, EffectCommandType.LaserLightPreset, LiveLogicDM.GetEffectPrefabAssetPath(LaserLightManagerPrefabId))
        {
            this.Category = category;
            this.TriggerName = triggerName;
        }

        /// <summary>
        /// ライトの所属です
        /// </summary>
        public LaserLightCategory Category { get; private set; }

        /// <summary>
        /// 再生するトリガーです
        /// </summary>
        public string TriggerName { get; private set; }

        /// <inheritdoc />
        public override bool SetUp(GameObject gameObject)
        {
            this.manager = gameObject.GetComponent<LaserLightManager>();
            // False when the prefab has no LaserLightManager.
            return this.manager != null;
        }

        /// <inheritdoc />
        public override void Execute(Engine engine)
        {
            this.manager.Play(this.Category, this.TriggerName);
        }

        /// <inheritdoc />
        public override void Pause(Engine engine)
        {
            this.manager.Pause(this.Category);
        }

        /// <inheritdoc />
        public override void Resume(Engine engine)
        {
            this.manager.Resume(this.Category);
        }

        /// <inheritdoc />
        public override void Stop(Engine engine)
        {
            // The second argument is the fade-out time in milliseconds, the slot the stop command
            // fills with FadeOutTimeInMsec, so 0 means no fade.
            this.manager.Stop(this.Category, 0);
        }
    }
}
