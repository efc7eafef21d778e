/*
 * Stops the spotlights of one category as a timed command of its own. The constructor keeps the
 * fade-out both in seconds and in whole milliseconds. SetUp caches the SpotLightManager from the
 * spawned prefab. Execute calls its Stop with the millisecond value. The command's own Stop is
 * empty, and it has no Pause or Resume override here.
 */
using Penguin.DM;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// スポットライトの再生を停止するコマンドを表わすクラスです。
    /// </summary>
    public class SpotLightStopEffectCommand : EffectCommand
    {
        /// <summary>
        /// 本ライト効果のプレファブ名
        /// </summary>
        private const string PrefabId = "SpotLightManager";

        /// <summary>
        /// Null until SetUp finds the component.
        /// </summary>
        private ISpotLightManager manager;

        /// <inheritdoc />
        public SpotLightStopEffectCommand(string verboseName, int time, SpotLightCategory category,
                float fadeOutTime)
            : base(verboseName, time, EffectCommandType.SpotLightStop, LiveLogicDM.GetEffectPrefabAssetPath(PrefabId))
        {
            this.Category = category;
            this.FadeOutTime = fadeOutTime;
            // Truncating cast: 0.75 s becomes 750 ms and 0.0004 s becomes 0 ms.
            this.FadeOutTimeInMsec = (int)(fadeOutTime * 1000);
        }

        /// <summary>
        /// ライトの所属です
        /// </summary>
        public SpotLightCategory Category { get; private set; }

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
            this.manager = gameObject.GetComponent<SpotLightManager>();
            // False when the prefab has no SpotLightManager.
            return this.manager != null;
        }

        /// <inheritdoc />
        public override void Execute(Engine engine)
        {
            // Fades out only the stored category over the millisecond value.
            this.manager.Stop(this.Category, this.FadeOutTimeInMsec);
        }

        /// <inheritdoc />
        public override void Stop(Engine engine)
        {
                
        }
    }
}
