/*
 * Wraps a change of the background light colour as a timed effect command. The constructor stores
 * the colour and turns the fade from seconds into whole milliseconds. SetUp looks up a
 * BGColorManager on the spawned prefab object and caches it. Execute, Pause, Resume and Stop each
 * forward to that cached manager, so SetUp must have succeeded before any of them run.
 */
using Penguin.DM;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// backgroundのレイヤーのライトを制御するクラスです
    /// </summary>
    public class BGColorEffectCommand : EffectCommand
    {
        /// <summary>
        /// Id given to LiveLogicDM.GetEffectPrefabAssetPath to build the prefab path passed to the
        /// base constructor.
        /// </summary>
        private const string BGColorManagerPrefabId = "BGColorManager";

        /// <summary>
        /// Null until SetUp finds the component; every other override dereferences it.
        /// </summary>
        private BGColorManager manager;

        private float fadeTime;

        /// <summary>
        /// 初期化します
        /// </summary>
        /// <param name="verboseName">描画には用いない、DEBUGモードで使うコマンドの名前です。</param>
        /// <param name="time">実行する時間です。</param>
        /// <param name="bgColor">背景にライトが当てたときの、ライトの色です</param>
        /// <param name="fadeTime">フェードインアウトの時間(秒)</param>
        public BGColorEffectCommand(string verboseName, int time, Color bgColor, float fadeTime)
            : base(verboseName, time, EffectCommandType.PARLight, LiveLogicDM.GetEffectPrefabAssetPath(BGColorManagerPrefabId))
        {
            this.BGColor = bgColor;
            this.fadeTime = fadeTime;
            // The cast truncates toward zero, so 0.25 s gives 250 ms and 0.0004 s gives 0 ms.
            this.FadeTimeInMsec = (int)(fadeTime * 1000);
        }

        /// <summary>
        /// 背景にライトが当てたときの、ライトの色です
        /// </summary>
        public Color BGColor { get; private set; }

        /// <summary>
        /// フェードインアウトの時間(ミリ秒)
        /// </summary>
        public int FadeTimeInMsec { get; private set; }

        /// <summary>
        /// プレファブ生成後の初期化処理を行います
        /// </summary>
        /// <param name="gameObject">生成したコマンドのプレファブのGameObject</param>
        /// <returns>成功したときはtrue</returns>
        public override bool SetUp(GameObject gameObject)
        {
            this.manager = gameObject.GetComponent<BGColorManager>();
            // A null result means the prefab has no BGColorManager, and false reports the set-up
            // as failed.
            return this.manager != null;
        }

        /// <summary>
        /// BGColorManagerのPlayメソッドを呼び出します
        /// </summary>
        public override void Execute(Engine engine)
        {
            // The fade is handed over in milliseconds, the unit stored by the constructor.
            manager.Play(BGColor, FadeTimeInMsec);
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

        /// <inheritdoc />
        public override void Stop(Engine engine)
        {
            this.manager.Stop();
        }
    }
}
