/*
 * Routes lighting commands for each stage category to its own SpotLightController, which is
 * instantiated from a prefab in Awake. Every play, pause, resume and stop call turns the category
 * into an index through CategoryMap and forwards the call to that controller. The same index
 * selects an entry in EmitterCountTable, so presetPrefabs must follow the map's order: Stage, Top,
 * SideIn. The static validator needs no instance, so tests can check lighting parameter arrays
 * without a scene.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Penguin.View.LivePerformance {

    /// <summary>
    /// ステージの場所ごとのスポットライトを制御する。
    /// </summary>
    public class SpotLightManager : MonoBehaviour, ISpotLightManager {
        // カテゴリの Enum と内部カテゴリ番号の対応表
        static readonly Dictionary<SpotLightCategory, int> CategoryMap
            = new Dictionary<SpotLightCategory, int> {
                { SpotLightCategory.Stage, 0 }, { SpotLightCategory.Top, 1 }, { SpotLightCategory.SideIn, 2 },
            };

        // emitterCount と一致しているか調べる SpotLightRandomParameter, SpotLightRoundTripParameter の数。
        static readonly int[] EmitterCountTable = new[] { 7, 6, 6 };

        /// <summary>
        /// This is null until Awake runs, so the forwarding methods can only be used after that.
        /// Its order matches presetPrefabs.
        /// </summary>
        private SpotLightController[] controllers;

        /// <summary>
        /// The position of each prefab is its category index from CategoryMap.
        /// </summary>
        [SerializeField]
        private SpotLightController[] presetPrefabs;

        /// <summary>
        /// アセットロード済み判定。
        /// </summary>
        public bool Loaded { get; private set; }

        // parameter の length が emitterCount と一致することを検証する
        // ライブ対象曲の内容の検証テストなどで、照明 Parameter 定義の不備を検出できる
        public static bool ValidateParameterArrayLength(SpotLightCategory category, int length) {
            // An unmapped category returns false instead of throwing, unlike the forwarding
            // methods.
            if (!CategoryMap.ContainsKey(category)) {
                return false;
            }

            var index = CategoryMap[category];
            // For example, Stage maps to 0, so a length of 7 passes and a length of 6 fails.
            return EmitterCountTable[index] == length;
        }

        /// <summary>
        /// 指定したカテゴリの照明演出で、グラント時のパターンを再生する。
        /// </summary>
        /// <param name="category">プレハブのカテゴリ。</param>
        /// <param name="triggerName">再生するアニメーション名。</param>
        public void Play(SpotLightCategory category, string triggerName) {
            // The Dictionary indexer throws KeyNotFoundException for an unmapped category. A
            // prefab array shorter than the map throws IndexOutOfRangeException.
            var categoryIndex = CategoryMap[category];
            controllers[categoryIndex].Play(triggerName);
        }

        /// <summary>
        /// 指定したカテゴリの照明演出を、ランダムパターンで再生する。
        /// </summary>
        /// <param name="category">プレハブのカテゴリ。</param>
        /// <param name="parameter">再生に使用するパラメータ。</param>
        public void PlayRandom(SpotLightCategory category, SpotLightRandomParameter parameter) {
            var categoryIndex = CategoryMap[category];
            controllers[categoryIndex].PlayRandom(parameter);
        }

        /// <summary>
        /// 指定したカテゴリの照明演出を、ラウンドトリップパターンで再生する。
        /// </summary>
        /// <param name="category">プレハブのカテゴリ。</param>
        /// <param name="parameter">再生に使用するパラメータ。</param>
        public void PlayRoundTrip(SpotLightCategory category, SpotLightRoundTripParameter parameter) {
            var categoryIndex = CategoryMap[category];
            controllers[categoryIndex].PlayRoundTrip(parameter);
        }

        /// <summary>
        /// 指定したカテゴリの照明演出を一時停止する。
        /// </summary>
        /// <param name="category">プレハブのカテゴリ。</param>
        public void Pause(SpotLightCategory category) {
            var categoryIndex = CategoryMap[category];
            controllers[categoryIndex].Pause();
        }

        /// <summary>
        /// 指定したカテゴリの一時停止している照明演出を再開する。
        /// </summary>
        /// <param name="category">プレハブのカテゴリ。</param>
        public void Resume(SpotLightCategory category) {
            var categoryIndex = CategoryMap[category];
            controllers[categoryIndex].Resume();
        }

        /// <summary>
        /// 指定したカテゴリの照明演出の再生を停止する。
        /// </summary>
        /// <param name="category">プレハブのカテゴリ。</param>
        /// <param name="fadeOutTime">フェードアウトにかける時間。</param>
        public void Stop(SpotLightCategory category, int fadeOutTime) {
            var categoryIndex = CategoryMap[category];
            controllers[categoryIndex].Stop(fadeOutTime);
        }

        /// <summary>
        /// フレームワークの Awake メソッド。
        /// スポットライトのプレハブを展開する。
        /// </summary>
        private void Awake() {
            CreateLightInstance();
        }

        /// <summary>
        /// スポットライトプレハブのインスタンスを生成する。
        /// </summary>
        private void CreateLightInstance() {
            controllers = new SpotLightController[presetPrefabs.Length];
            for (var i = 0; i < presetPrefabs.Length; i++) {
                var prefab = presetPrefabs[i];
                // Each prefab is cloned and set up before it is stored, so every controller in the
                // array is ready to receive calls.
                var controller = GameObject.Instantiate(prefab);
                controller.Setup();
                controllers[i] = controller;
            }
        }
    }
}
