/*
 * Plays laser lights with random motion as a timed command. The constructor stores a category and
 * a parameter struct. SetUp first checks that the number of per-light parameters fits the
 * category, and only then caches the LaserLightManager from the spawned prefab. Execute starts the
 * random play. Pause, Resume and Stop act on the stored category only, and Stop uses a fade-out of
 * zero.
 */
using Penguin.DM;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// ランダムな動きでレーザーライトを再生するコマンドを表わすクラスです。
    /// </summary>
    public class LaserLightRandomEffectCommand : EffectCommand
    {
        private const string LaserLightManagerPrefabId = "LaserLightManager";

        /// <summary>
        /// Assigned only when SetUp passes both the count check and the component lookup.
        /// </summary>
        private ILaserLightManager manager;

        /// <inheritdoc />
        public LaserLightRandomEffectCommand(string verboseName, int time, LaserLightCategory category,
            LaserLightRandomParameter parameter)
            : base(verboseName, time, EffectCommandType.LaserLightRandom, LiveLogicDM.GetEffectPrefabAssetPath(LaserLightManagerPrefabId))
        {
            this.Category = category;
            this.Parameter = parameter;
        }

        /// <summary>
        /// ライトの所属です
        /// </summary>
        public LaserLightCategory Category { get; private set; }

        /// <summary>
        /// ライトの動きの設定です
        /// </summary>
        public LaserLightRandomParameter Parameter { get; private set; }

        /// <inheritdoc />
        public override bool SetUp(GameObject gameObject)
        {
            // The check runs before the component lookup, so a count mismatch fails set-up even on
            // a valid prefab. SeparateParameters must not be null here, since its Length is read.
            if (!LaserLightManager.ValidateParameterArrayLength(this.Category, this.Parameter.SeparateParameters.Length))
            {
                // The log message carries the command time and its verbose name to locate the bad
                // entry.
                PeLogger.Fatal("レーザーライトの個別パラメータ数が一致していません. 時間: {0} 名前: {1}", this.Time, VerboseName);
                return false;
            }

            this.manager = gameObject.GetComponent<LaserLightManager>();
            // False when the prefab has no LaserLightManager.
            return this.manager != null;
        }

        /// <inheritdoc />
        public override void Execute(Engine engine)
        {
            // The whole parameter struct goes to the manager as a value.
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
