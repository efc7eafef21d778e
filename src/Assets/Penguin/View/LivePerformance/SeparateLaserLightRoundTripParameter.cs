using System;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// 左右を別々に発光させる時のPlay往復用パラメータ構造体
    /// </summary>
    [Serializable]
    public struct SeparateLaserLightRoundTripParameter
    {
        /// <summary>中心角度</summary>
        public float AngleOffset;

        /// <summary>色の配列</summary>
        public Color[] ColorTable;

        /// <summary>配置の最大値</summary>
        public int MaxNumber;
    }
}
