using UnityEngine;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// Each emitter has one spotlight: rotation and colour take only emitterIndex, unlike the
    /// per-laser indices of ILaserLightAnimation.
    /// </summary>
    public interface ISpotLightAnimation
    {
        /// <summary>
        /// エミッターの数を取得
        /// </summary>
        /// <returns>エミッター数</returns>
        int GetEmitterCount();

        /// <summary>
        /// エミッターのスポットライトの向きを取得
        /// </summary>
        /// <param name="emitterIndex">エミッターのインデックス</param>
        /// <returns>座標</returns>
        Quaternion GetSpotRotation(int emitterIndex);


        /// <summary>
        /// エミッターのスポットライトの色を取得する
        /// </summary>
        /// <param name="emitterIndex">エミッターのインデックス</param>
        /// <returns>ライトの色</returns>
        Color GetSpotColor(int emitterIndex);

        /// <summary>
        /// アニメーションを停止する
        /// </summary>
        void Stop();

        /// <summary>
        /// アニメーションを一時停止する
        /// </summary>
        void Pause();

        /// <summary>
        /// アニメーションを再開する
        /// </summary>
        void Resume();

        /// <summary>
        /// アニメーションを再生しているかどうかを取得する
        /// </summary>
        /// <param name="emitterIndex">エミッターのインデックス</param>
        /// <returns>再生中はtrue.再生していない場合はfalse</returns>
        bool IsPlaying(int emitterIndex);
    }
}
