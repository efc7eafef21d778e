/*
 * Stops the lights of one laser category as a timed command of its own. The constructor keeps the
 * fade-out both in seconds and in whole milliseconds. SetUp caches the LaserLightManager from the
 * spawned prefab. Execute calls its Stop with the millisecond value. The command's own Stop is
 * empty, and it has no Pause or Resume override here.
 */
using Penguin.DM;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// レーザーライトの再生を停止するコマンドを表わすクラスです。
    /// </summary>
    public class LaserLightStopEffectCommand : EffectCommand
    {
        private const string LaserLightManagerPrefabId = "LaserLightManager";

        /// <summary>
        /// Null until SetUp finds the component.
        /// </summary>
        private ILaserLightManager manager;

        /// <inheritdoc />
        public LaserLightStopEffectCommand(string verboseName, int time, LaserLightCategory category,
                float fadeOutTime)
            : base(verboseName, time, EffectCommandType.LaserLightStop, LiveLogicDM.GetEffectPrefabAssetPath(LaserLightManagerPrefabId))
        {
            this.Category = category;
            this.FadeOutTime = fadeOutTime;
            // Truncating cast: 0.5 s becomes 500 ms and 0.0004 s becomes 0 ms.
            this.FadeOutTimeInMsec = (int)(fadeOutTime * 1000);
        }

        /// <summary>
        /// ライトの所属です
        /// </summary>
        public LaserLightCategory Category { get; private set; }

        /// <summary>
        /// フェードアウトの時間です
        /// </summary>
        public float FadeOutTime { get; private set; }

        /// <summary>
        /// フェードアウトの時間です。【ミリ秒】
        /// </summary>
        public int FadeOutTimeInMsec { get; private set; }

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
            // Only the stored category is stopped, fading out over the millisecond value.
            this.manager.Stop(this.Category, this.FadeOutTimeInMsec);
        }

        /// <inheritdoc />
        public override void Stop(Engine engine)
        {
               
        }
    }
}
