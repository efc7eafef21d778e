/*
 * Plays a PAR light colour pattern as a timed command. The constructor stores the pattern, an
 * array of colours, a fade time in whole milliseconds and a flag that turns off the light
 * movement. SetUp first has PARLightManager check that the colour count fits the pattern, then
 * caches the manager from the spawned prefab. Execute hands all four values to the manager's Play.
 * Pause, Resume and Stop forward without arguments. SetUp must have succeeded before any of them
 * run.
 */
using Penguin.DM;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// PARライトを制御するクラスです
    /// </summary>
    public  class PARLightEffectCommand : EffectCommand
    {
        private const string PARLightManagerPrefabId = "PARLightManager";

        /// <summary>
        /// Declared as the interface and filled from the concrete PARLightManager component.
        /// </summary>
        private IPARLightManager manager;

        private float fadeTime;

        /// <summary>
        /// True turns off the light movement, following the constructor's parameter documentation.
        /// </summary>
        private bool disableFlash;

        /// <summary>
        /// 初期化します
        /// </summary>
        /// <param name="verboseName">描画には用いない、DEBUGモードで使うコマンドの名前です。</param>
        /// <param name="time">実行する時間です。</param>
        /// <param name="pattern">ライトの動きです</param>
        /// <param name="colors">ライトの色です。</param>
        /// <param name="fadeTime">フェードインアウトの時間(秒)</param>
        /// <param name="disableFlash">ライトの動きを消すときはtrue</param>
        public PARLightEffectCommand(string verboseName, int time, PARLightColorPattern pattern, 
            Color[] colors, float fadeTime, bool disableFlash)
            : base(verboseName, time, EffectCommandType.PARLight, LiveLogicDM.GetEffectPrefabAssetPath(PARLightManagerPrefabId))
        {
            this.Pattern = pattern;
            // The array reference is stored as given, not copied.
            this.Colors = colors;
            this.fadeTime = fadeTime;
            // The cast truncates, so 0.25 s becomes 250 ms and 0.0004 s becomes 0 ms.
            this.FadeTimeInMsec = (int)(fadeTime * 1000);
            this.disableFlash = disableFlash;
        }

        /// <summary>
        /// ライトの動きです
        /// </summary>
        public PARLightColorPattern Pattern { get; private set; }

        /// <summary>
        /// PARライトの色です
        /// </summary>
        public Color[] Colors { get; private set; }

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
            // The count check runs before the component lookup, so a mismatch fails even on a
            // valid prefab. Colors must not be null, since its Length is read.
            if (!PARLightManager.ValidateColorCount(this.Pattern, this.Colors.Length))
            {
                // The fatal log carries only the command time.
                PeLogger.Fatal("PARライトの色パターンと色の数が一致していません. 時間: {0}", this.Time);
                return false;
            }

            this.manager = gameObject.GetComponent<PARLightManager>();
            // False when the prefab has no PARLightManager.
            return this.manager != null;
        }

        /// <summary>
        /// PARライトのPlayメソッドを呼び出します
        /// </summary>
        public override void Execute(Engine engine)
        {
            // The flag is forwarded unchanged with the pattern, colours and millisecond fade.
            this.manager.Play(this.Pattern, this.Colors, this.FadeTimeInMsec, this.disableFlash);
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
