/*
 * Plays spotlights with random motion as a timed command. The constructor stores a spotlight
 * category and a random parameter struct. SetUp first has SpotLightManager check that the
 * per-light parameter count fits the category, and only then caches the manager from the spawned
 * prefab. Execute starts the random play. Pause, Resume and Stop forward for the stored category,
 * and Stop uses a fade-out of zero.
 */
using Penguin.DM;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// ランダムな動きでスポットライトを再生するコマンドを表わすクラスです。
    /// </summary>
    public class SpotLightRandomEffectCommand : EffectCommand
    {
        /// <summary>
        /// 本ライト効果のプレファブ名
        /// </summary>
        private const string PrefabId = "SpotLightManager";

        /// <summary>
        /// Null until SetUp passes both the count check and the lookup.
        /// </summary>
        private ISpotLightManager manager;

        /// <inheritdoc />
        public SpotLightRandomEffectCommand(string verboseName, int time, SpotLightCategory category,
            SpotLightRandomParameter parameter)
            : base(verboseName, time, EffectCommandType.SpotLightRandom, LiveLogicDM.GetEffectPrefabAssetPath(PrefabId))
        {
            this.Category = category;
            this.Parameter = parameter;
        }

        /// <summary>
        /// ライトの所属です
        /// </summary>
        public SpotLightCategory Category { get; private set; }

        /// <summary>
        /// ライトの動きの設定です
        /// </summary>
        public SpotLightRandomParameter Parameter { get; private set; }
        
        /// <inheritdoc />
        public override bool SetUp(GameObject gameObject)
        {
            // A mismatch fails set-up before any component lookup. SeparateParameters must be
            // non-null, since its Length is read.
            if (!SpotLightManager.ValidateParameterArrayLength(this.Category, this.Parameter.SeparateParameters.Length))
            {
                // Logs the command time and verbose name so the faulty entry can be found.
                PeLogger.Fatal("スポットライトの個別パラメータ数が一致していません. 時間: {0} 名前: {1}", this.Time, VerboseName);
                return false;
            }

            this.manager = gameObject.GetComponent<SpotLightManager>();
            // False when the prefab has no SpotLightManager component.
            return this.manager != null;
        }

        /// <inheritdoc />
        public override void Execute(Engine engine)
        {
            // Passes the whole random settings struct as a value.
            this.manager.PlayRandom(this.Category, this.Parameter);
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
            // A fade-out of 0 ms stops the category without fading.
            this.manager.Stop(this.Category, 0);
        }
    }
}
