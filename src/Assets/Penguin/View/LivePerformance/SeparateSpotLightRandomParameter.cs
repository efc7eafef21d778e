/*
 * Serializable settings for a random spotlight play: a center angle, a color and an on/blink flag.
 */
using System;

using UnityEngine;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// 左右を別々に発光させる時のPlayランダム用パラメータ構造体
    /// </summary>
    [Serializable]
    public struct SeparateSpotLightRandomParameter
    {
        /// <summary>ランダムの中心角度</summary>
        public float AngleOffset;

        /// <summary>
        /// A single Color, unlike the ColorTable array in the laser parameters.
        /// </summary>
        public Color Color;

        /// <summary>点灯点滅する</summary>
        public bool On;
    }
}
