/*
 * Plays a predefined spotlight motion as a timed command. The constructor stores a spotlight
 * category and a trigger name. SetUp caches the SpotLightManager found on the spawned prefab.
 * Execute plays that trigger for the category. Pause, Resume and Stop act only on the stored
 * category, and Stop uses a fade-out of zero. SetUp must succeed before the other overrides run,
 * since all of them use the cached manager.
 */
using Penguin.DM;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// 予め定義されたスポットライトの動きを再生するコマンドを表わすクラスです。
    /// </summary>
    public class SpotLightPresetEffectCommand : EffectCommand
    {
        /// <summary>
        /// 本ライト効果のプレファブ名
        /// </summary>
        private const string PrefabId = "SpotLightManager";

        /// <summary>
        /// Declared as the interface but filled from the concrete SpotLightManager in SetUp.
        /// </summary>
        private ISpotLightManager manager;

        /// <inheritdoc />
        public SpotLightPresetEffectCommand(string verboseName, int time, SpotLightCategory category, string triggerName,
            Color color, float fadeInTime)
            : base(verboseName, time, EffectCommandType.SpotLightPreset, LiveLogicDM.GetEffectPrefabAssetPath(PrefabId))
        {
            this.Category = category;
            // Category and trigger name are the only inputs Execute later sends to the manager.
            this.TriggerName = triggerName;
        }

        /// <summary>
        /// ライトの所属です
        /// </summary>
        public SpotLightCategory Category { get; private set; }

        /// <summary>
        /// 再生するトリガーです
        /// </summary>
        public string TriggerName { get; private set; }

        /// <summary>
        /// ライトの色です
        /// </summary>
        public Color Color { get; private set; }

        /// <summary>
        /// フェードインの時間です
        /// </summary>
        public float FadeInTime { get; private set; }
        
        /// <inheritdoc />
        public override bool SetUp(GameObject gameObject)
        {
            this.manager = gameObject.GetComponent<SpotLightManager>();
            // False when the prefab has no SpotLightManager component.
            return this.manager != null;
        }

        /// <inheritdoc />
        public override void Execute(Engine engine)
        {
            // Plays the named trigger for this category only.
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
            // The second argument is the fade-out in milliseconds, the slot the spotlight stop
            // command fills, so 0 stops without fading.
            this.manager.Stop(this.Category, 0);
        }
    }
}
