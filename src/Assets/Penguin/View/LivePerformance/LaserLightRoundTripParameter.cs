using System;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// 往復の動きをするレーザーライトの設定を表わす構造体です。
    /// </summary>
    [Serializable]
    public struct LaserLightRoundTripParameter
    {
        /// <summary>
        /// ライトの個別設定です。
        /// </summary>
        public SeparateLaserLightRoundTripParameter[] SeparateParameters;

        /// <summary>
        /// 発光時間(秒単位)
        /// </summary>
        public float Lifetime;

        /// <summary>
        /// 動き始めるまでの時間(秒単位)
        /// </summary>
        public float Delay;

        /// <summary>
        /// ライトの移動速度。0から1まで。
        /// </summary>
        public float Speed;

        /// <summary>
        /// ライトの発光の速さ。0から1まで。
        /// </summary>
        public float BlinkSpeed;

        /// <summary>
        /// ライトパターンの色の角度。0から1まで。
        /// </summary>
        public float Angle;

        /// <summary>
        /// ミラーのパターン
        /// </summary>
        public bool PerfectMirror;

        /// <summary>
        /// 位置と色の対称性
        /// </summary>
        public bool MotionMirror;

        /// <summary>
        /// 色の対称性
        /// </summary>
        public bool ColorMirror;
        
        #region 補助メソッド

        /// <summary>
        /// 発光時間（ミリ秒）
        /// </summary>
        /// <returns></returns>
        public int GetLifetimeInMsec()
        {
            // Truncates toward zero. For example, 1.5 s gives 1500 ms and 0.0009 s gives 0. A
            // negative Lifetime gives a negative result.
            return (int)(Lifetime * 1000);
        }
        /// <summary>
        /// 動き始めるまでの時間（ミリ秒）
        /// </summary>
        /// <returns></returns>
        public int GetDelayInMsec()
        {
            // Same conversion as Lifetime. For example, 0.25 s gives 250 ms.
            return (int)(Delay * 1000);
        }

        #endregion
    }
}
