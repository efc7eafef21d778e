/*
 * Plays a sequence of gacha movies on an array of CRI Mana UI controllers, one movie per
 * controller, each with an optional sound cue. Prepare must run before Play: it assigns files and
 * loop flags, collects the cues, and uses a coroutine to wait until every player is Ready before
 * calling back. Play starts the first movie. OnUpdate then moves to the next controller each time
 * the current one reaches PlayEnd, and pauses movie and sound while any dialog is open, resuming
 * them afterwards. Stop halts every prepared player and the sound, then waits until all report
 * Stop, plus one frame, before calling back.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using CriMana;
using Penguin.DM;
using Penguin.Loader;
using UnityEngine;
using Penguin.View.Common.Dialog;

namespace Penguin.View.Gacha
{
    public class GachaMoviePlayer : ViewBase
    {
        [SerializeField] private CriManaMovieControllerForUI[] moviePlayers;
        /// <summary>
        /// Number of movies actually prepared, capped at the controller count. OnUpdate, Stop and
        /// both coroutines iterate only this many.
        /// </summary>
        private int movieCount;
        /// <summary>
        /// Index of the controller now playing. It is -1 before Play and after Stop, and equals
        /// movieCount once the last movie ends; both cases make OnUpdate return early.
        /// </summary>
        private int playingIndex;
        private uint soundId;

        private List<SoundCueInfo> soundList;

        protected override void OnAwake()
        {
            movieCount = 0;
            playingIndex = -1;
            soundId = 0;
            foreach (var view in moviePlayers)
            {
                view.renderMode = CriManaMovieMaterial.RenderMode.OnVisibility;
            }
        }

        /// <summary>
        /// 動画読込み．再生前に必ず実行する
        /// </summary>
        /// <param name="movies">ムービー</param>
        /// <param name="callback">再生準備完了時に発火するコールバック</param>
        public void Prepare(List<GachaMovie> movies, Action callback)
        {
            playingIndex = -1;
            movieCount = 0;
            soundId = 0;

            if (movies == null || movies.Count <= 0)
            {
                // With nothing to play, movieCount stays 0, so Play does nothing and the callback
                // fires at once.
                callback.NullSafeInvoke();
                return;
            }

            // Movies beyond the number of controllers are dropped: for example, 3 movies and 2
            // controllers give movieCount 2.
            movieCount = Math.Min(movies.Count, moviePlayers.Length);
            soundList = new List<SoundCueInfo>();
            for (int i = 0; i < movieCount; i++)
            {
                // A looping movie never reaches PlayEnd, so OnUpdate never advances past it. Only
                // the last prepared movie may loop without this error.
                if (movies[i].Loop && i < movieCount - 1)
                {
                    PeLogger.Error("Some movies will not be played because the previous movie is looping");
                }

                moviePlayers[i].player.SetFile(null, PackageManager.GetMoviePath(movies[i].MoviePath));
                moviePlayers[i].player.Loop(movies[i].Loop);
                moviePlayers[i].player.Prepare();

                // The cue at index i pairs with controller i, and a null entry plays no sound for
                // that movie.
                soundList.Add(movies[i].Sound);
            }

            StartCoroutine(PrepareMovie(callback));
        }

        /// <summary>
        /// ムービー再生
        /// </summary>
        public void Play()
        {
            if (movieCount <= 0)
            {
                return;
            }

            playingIndex = 0;
            moviePlayers[playingIndex].Play();
            if (soundList[playingIndex] != null)
            {
                soundId = Sound.Instance.Play(soundList[playingIndex]);
            }
        }

        /// <summary>
        /// ムービー停止
        /// </summary>
        /// <param name="callback">ムービー停止完了時に発火するコールバック</param>
        public void Stop(Action callback)
        {
            for (int i = 0; i < movieCount; i++)
            {
                moviePlayers[i].Stop();
            }

            if (Sound.Instance.IsPlaying(soundId))
            {
                Sound.Instance.Stop(soundId, true);
                soundId = 0;
            }
            // Resetting the index stops OnUpdate from reading soundList, which is nulled next.
            playingIndex = -1;
            soundList = null;
            // movieCount is kept, so StopMovie waits on the same controllers that Prepare set up.
            StartCoroutine(StopMovie(callback));
        }

        /// <summary>
        /// 毎フレーム処理．現在再生中のムービーを監視する
        /// </summary>
        protected override void OnUpdate()
        {
            // 終了状態のプレイヤーが見つかった場合は既に再生済みと仮定して
            // 次のムービーの再生を開始する
            if (playingIndex < 0 || playingIndex >= movieCount)
            {
                return;
            }

            // Example with movieCount 2: when controller 0 ends, the index becomes 1 and the
            // second movie and its sound start. When controller 1 ends, the index becomes 2, and
            // this frame and every later one return without work.
            if (moviePlayers[playingIndex].player.status == CriMana.Player.Status.PlayEnd)
            {
                if ((playingIndex += 1) >= movieCount)
                {
                    return;
                }
                moviePlayers[playingIndex].Play();
                if (soundList[playingIndex] != null)
                {
                    soundId = Sound.Instance.Play(soundList[playingIndex]);
                }

                return;
            }

            //ダイアログが開いていたらムービー停止する
            //ダイアログ閉じた時の再生停止対応
            if (Base.ExistAnyDialog())
            {
                if (!moviePlayers[playingIndex].player.IsPaused())
                {
                    moviePlayers[playingIndex].Pause(true);
                }

                if (Sound.Instance.IsPlaying(soundId) && !Sound.Instance.IsPaused(soundId))
                {
                    Sound.Instance.Pause(soundId);
                }
                return;
            }

            // Reached only when no dialog exists, so whatever the dialog branch paused is resumed
            // here.
            if (moviePlayers[playingIndex].player.IsPaused())
            {
                moviePlayers[playingIndex].Pause(false);
            }

            if (Sound.Instance.IsPaused(soundId))
            {
                Sound.Instance.Resume(soundId);
            }
        }

        /// <summary>
        /// ムービーの読込み完了待機用コルーチン
        /// </summary>
        /// <returns>IEnumerator</returns>
        /// <param name="callback">再生準備完了時に発火するコールバック</param>
        private IEnumerator PrepareMovie(Action callback)
        {
            for (int i = 0; i < movieCount; i++)
            {
                // Players are checked in order, and the callback waits until every one of them
                // reports Ready.
                while (moviePlayers[i].player.status != CriMana.Player.Status.Ready)
                {
                    yield return null;
                }
            }
            callback.NullSafeInvoke();
        }

        /// <summary>
        /// ムービー停止完了待機用コルーチン
        /// </summary>
        /// <returns>IEnumerator</returns>
        /// <param name="callback">ムービー停止完了時に発火するコールバック</param>
        private IEnumerator StopMovie(Action callback)
        {
            for (int i = 0; i < movieCount; i++)
            {
                while (moviePlayers[i].player.status != CriMana.Player.Status.Stop)
                {
                    yield return null;
                }
            }
            // ここから１フレーム待たないと
            // 次のムービー再生で真っ黒のままになる
            yield return null;

            callback.NullSafeInvoke();
        }
        
        /// <summary>
        /// ゲーム復帰時、サウンド再生の処理
        /// </summary>
        /// <param name="pause">Pause</param>
        private void OnApplicationPause(bool pause)
        {
            // The sound is paused or resumed according to its current state rather than the pause
            // argument. The movie below follows the argument.
            if (Sound.Instance.IsPlaying(soundId) && !Sound.Instance.IsPaused(soundId))
            {
                Sound.Instance.Pause(soundId);
                
            }
            else if (Sound.Instance.IsPaused(soundId))
            {
                 Sound.Instance.Resume(soundId);
            }

            // Without a playing movie, only the sound is handled.
            if (playingIndex < 0 || playingIndex >= movieCount)
            {
                return;
            }

            if (pause && !moviePlayers[playingIndex].player.IsPaused())
            {
                moviePlayers[playingIndex].player.Pause(true);
            }
            else if (!pause && moviePlayers[playingIndex].player.IsPaused())
            {
                moviePlayers[playingIndex].player.Pause(false);
            }
        }
    }
}
