/*
 * Drives the ceiling lights through a CyalumeManager as a timed command. The constructor keeps a
 * preset motion and the number of eighth notes that one motion spans. SetUp caches the manager
 * found on the spawned prefab, and Execute starts the preset with both values. Pause and Resume
 * forward to the manager. Stop is empty, so stopping the command leaves a running preset alone.
 * Execute, Pause and Resume all use the cached manager, so SetUp must succeed first.
 */
using Penguin.DM;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// シーリングライトを制御するクラスです
    /// </summary>
    public class CyalumePresetEffectCommand : EffectCommand
    {
        /// <summary>
        /// Set only by SetUp and null before it.
        /// </summary>
        private CyalumeManager manager;

        /// <summary>
        /// 初期化します
        /// </summary>
        /// <param name="verboseName">描画には用いない、DEBUGモードで使うコマンドの名前です。</param>
        /// <param name="time">実行する時間です。</param>
        /// <param name="motion">ライトの動きです</param>
        /// <param name="beatPerMotion">１モーションあたりの【８分】の数です</param>
        public CyalumePresetEffectCommand(string verboseName, int time, CyalumePresetMotion motion, int beatPerMotion)
            : base(verboseName, time, EffectCommandType.CyalumePreset, LiveLogicDM.GetEffectPrefabAssetPath(CyalumeManager.GameObjectId))
        {
            this.Motion = motion;
            // Counted in eighth notes, so 8 means one motion lasts eight eighths, one bar of 4/4.
            this.BeatPerMotion = beatPerMotion;
        }

        /// <summary>
        /// ライトの動きです
        /// </summary>
        public CyalumePresetMotion Motion { get; private set; }

        /// <summary>
        /// １モーションあたりの【８分】の数です
        /// </summary>
        public int BeatPerMotion { get; private set; }

        /// <summary>
        /// プレファブ生成後の初期化処理を行います
        /// </summary>
        /// <param name="gameObject">生成したコマンドのプレファブのGameObject</param>
        /// <returns>成功したときはtrue</returns>
        public override bool SetUp(GameObject gameObject)
        {
            this.manager = gameObject.GetComponent<CyalumeManager>();
            // Returns false when the prefab lacks a CyalumeManager, which marks the set-up as
            // failed.
            return this.manager != null;
        }

        /// <inheritdoc />
        public override void Execute(Engine engine)
        {
            // Motion and BeatPerMotion go to the manager unchanged.
            this.manager.PlayPreset(Motion, BeatPerMotion);
        }

        /// <inheritdoc />
        public override void Stop(Engine engine)
        {
            //stop利用なし
        }

        /// <inheritdoc />
        public override void Pause(Engine engine)
        {
            this.manager.Pause();
        }

        /// <inheritdoc />
        public override void Resume(Engine engine)
        {
            this.manager.Resume();
        }
    }
}
