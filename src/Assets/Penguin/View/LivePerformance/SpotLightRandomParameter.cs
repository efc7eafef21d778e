using System;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// ランダムな動きをするスポットライトの設定を表わす構造体です。
    /// </summary>
    [Serializable]
    public struct SpotLightRandomParameter
    {
        /// <summary>
        /// ライトの個別の設定です。
        /// </summary>
        public SeparateSpotLightRandomParameter[] SeparateParameters;

        /// <summary>
        /// ライトの移動速度。0から1まで。
        /// </summary>
        public float Speed;

        /// <summary>
        /// ライトの発光の速さ。0から1まで。
        /// </summary>
        public float BlinkSpeed;

        /// <summary>
        /// フェードインの時間です
        /// </summary>
        public float FadeInTime;

        /// <summary>
        /// ライトパターンの色の角度。0から1まで。
        /// </summary>
        public float Angle;

        /// <summary>
        /// ミラーのパターン
        /// </summary>
        public bool PerfectMirror;

        #region 補助メソッド

        /// <summary>
        /// フェードインの時間をミリ秒で返します
        /// </summary>
        public int FadeInTimeInMsec()
        {
            // Truncates toward zero. For example, 0.25 s gives 250 ms and 0.0009 s gives 0. A
            // negative value gives a negative result.
            return (int)(FadeInTime * 1000);
        }

        #endregion
    }
}
