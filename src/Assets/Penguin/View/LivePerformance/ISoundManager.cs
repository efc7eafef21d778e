/*
 * Abstracts music playback for a track of generic type T, set through Music. It offers play, stop,
 * seek, pause and resume, integer length and current, previous and delta playback times, and a
 * time-lag calculation.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    public interface ISoundManager<T>
    {
        T Music { get; set;  }

        int MusicLength { get; }

        int CurrentMusicTime { get; }

        int PreviousMusicTime { get; }

        int DeltaMusicTime { get; }

        int CalcTimeLag(int time);

        /// <summary>楽曲再生する</summary>
        void Play();

        /// <summary>楽曲停止する</summary>
        void Stop();

        /// <summary>楽曲を指定秒数に再生する(単位はミリ秒)</summary>
        void Seek(int time);

        /// <summary>楽曲を一時停止する</summary>
        void Pause();

        /// <summary>楽曲の再生を再開する</summary>
        void Resume();
    }
}
