using UnityEngine;
namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// Laser counts are per emitter, so the valid lazerIndex range can differ from one emitter to
    /// the next.
    /// </summary>
    public interface ILaserLightAnimation
    {
        /// <summary>
        /// エミッターの数を取得
        /// </summary>
        /// <returns>エミッター数</returns>
        int GetEmitterCount();

        /// <summary>
        /// 指定したエミッターのレーザー数を取得
        /// </summary>
        /// <param name="emitterIndex">エミッターのインデックス</param>
        /// <returns>レーザー数</returns>
        int GetLaserCount(int emitterIndex);

        /// <summary>
        /// 指定したエミッターのレーザーの向きを取得
        /// </summary>
        /// <param name="emitterIndex">エミッターのインデックス</param>
        /// <param name="lazerIndex">レーザーのインデックス</param>
        /// <returns>座標</returns>
        Quaternion GetLaserRotation(int emitterIndex, int lazerIndex);

        /// <summary>
        /// レーザー毎のライトの色を取得する
        /// </summary>
        /// <param name="emitterIndex">エミッターのインデックス</param>
        /// <param name="lazerIndex">レーザーのインデックス</param>
        /// <returns>ライトの色</returns>
        Color GetLaserColor(int emitterIndex, int lazerIndex);

        /// <summary>
        /// アニメーションを再生しているかどうか
        /// </summary>
        /// <param name="emitterIndex">エミッターのインデックス</param>
        /// <returns>再生中はtrue</returns>
        bool IsPlaying(int emitterIndex);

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
    }
}
