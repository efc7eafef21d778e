/*
 * Controls live music playback through the shared Sound instance and reports its playback time.
 * Play stores the playback id that IsPlaying and the time queries rely on. The time properties and
 * CalcTimeLag share a cache that is refilled at most once per frame. Every reader within a frame
 * therefore sees the same current time, previous time and difference.
 */
using Penguin.DM;
using Penguin.DM.Dbapi;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    public class SoundManager : ISoundManager<SoundCueInfo>
    {
        private uint musicPlaybackId;

        public SoundCueInfo Music
        {
            get
            {
                return musicCue;
            }
            set
            {
                musicCue = value;
                if (musicCue != null)
                {
                    // The length is read only when a non-null cue is set; setting null keeps the
                    // old length.
                    musicLength = Sound.Instance.GetLength(musicCue);
                }
            }
        }
        private SoundCueInfo musicCue;

        public int MusicLength { get { return musicLength; } }
        
        public int CurrentMusicTime
        {
            get
            {
                UpdateMusicTimeCaches();
                return currentMusicTime;
            }
        }
        private int currentMusicTime;
        public int PreviousMusicTime
        {
            get
            {
                UpdateMusicTimeCaches();
                return previousMusicTime;
            }
        }
        private int previousMusicTime;
        public int DeltaMusicTime
        {
            get
            {
                UpdateMusicTimeCaches();
                return deltaMusicTime;
            }
        }
        private int deltaMusicTime;
        private int musicTimeFetchFrameCount;
        private int musicLength;

        public int CalcTimeLag(int time)
        {
            UpdateMusicTimeCaches();
            // Example: with a previous time of 1000 and a current time of 1016, a time of 990
            // gives -10, 1030 gives 14, and anything from 1000 to 1016 gives 0.
            if(time < previousMusicTime)
            {
                return time - previousMusicTime;
            }
            else if(currentMusicTime < time)
            {
                return time - currentMusicTime;
            }
            return 0;
        }

        public void Play()
        {
            musicPlaybackId = Sound.Instance.Play(Music);
        }
        public void Stop()
        {
            Sound.Instance.Stop(SoundCategory.LiveMusic, true);
        }
        public void Seek(int time)
        {
            Sound.Instance.SetStartTime(SoundCategory.LiveMusic, time);
            previousMusicTime = time;
            currentMusicTime = time;
            // Marking the current frame keeps the cache from refetching, and overwriting the
            // seeked time, until the next frame.
            musicTimeFetchFrameCount = Time.frameCount;
        }
        public void Pause()
        {
            Sound.Instance.Pause(SoundCategory.LiveMusic);
        }
        public void Resume()
        {
            Sound.Instance.Resume(SoundCategory.LiveMusic);
        }

        public bool IsPlaying()
        {
            return Sound.Instance.IsPlaying(musicPlaybackId);
        }

        private void UpdateMusicTimeCaches()
        {
            if(musicTimeFetchFrameCount < Time.frameCount)
            {
                var prev = currentMusicTime;
                currentMusicTime = Sound.Instance.GetTimeSyncedWithAudio(musicPlaybackId);
                // If the time went backwards, the previous time is set to the new time, so the
                // delta is 0 rather than negative.
                if(prev > currentMusicTime)
                {
                    previousMusicTime = currentMusicTime;
                }
                else
                {
                    previousMusicTime = prev;
                }

                deltaMusicTime = currentMusicTime - previousMusicTime;

                musicTimeFetchFrameCount = Time.frameCount;
            }
        }
    }
}
