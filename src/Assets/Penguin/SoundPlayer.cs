/*
 * Wraps a single CRI Atom player behind ISoundPlayer and forwards each call to it. SetCue must run
 * before Start, because Start plays whatever cue was set and ignores its own argument. SetAisac
 * applies its value at once by updating the player itself.
 */
namespace Penguin
{
    public class SoundPlayer : ISoundPlayer
    {
        /// <summary>
        /// Owned by this wrapper: it is created in the constructor and released in Dispose.
        /// </summary>
        private CriAtomExPlayer player;

        public SoundPlayer(bool enableAudioSyncedTimer)
        {
            player = new CriAtomExPlayer(enableAudioSyncedTimer);
        }

        public void Pause()
        {
            player.Pause();
        }

        public void Stop(bool ignoreReleaseTime)
        {
            player.Stop(ignoreReleaseTime);
        }

        public void Resume(CriAtomEx.ResumeMode mode)
        {
            player.Resume(mode);
        }

        public void Dispose()
        {
            player.Dispose();
        }

        public void SetCue(CriAtomExAcb acb, string cueName)
        {
            player.SetCue(acb, cueName);
        }

        /// <summary>
        /// cueName is not read here; the cue played is the one from the last SetCue call.
        /// </summary>
        public CriAtomExPlayback Start(string cueName)
        {
            return player.Start();
        }

        public void SetSoundRendererType(CriAtomEx.SoundRendererType type)
        {
            player.SetSoundRendererType(type);
        }

        public void AttachFader()
        {
            player.AttachFader();
        }

        public void DetachFader()
        {
            player.DetachFader();
        }

        public void SetFadeInTime(int ms)
        {
            player.SetFadeInTime(ms);
        }

        public void SetFadeOutTime(int ms)
        {
            player.SetFadeOutTime(ms);
        }

        public void SetLoop(bool loop)
        {
            player.Loop(loop);
        }

        public void SetVolume(float volume)
        {
            player.SetVolume(volume);
        }

        public void SetFirstBlockIndex(int blockIndex)
        {
            player.SetFirstBlockIndex(blockIndex);
        }

        /// <summary>
        /// Calls UpdateAll itself, so callers of SetAisac need no separate UpdateAll.
        /// </summary>
        public void SetAisac(string name, float value)
        {
            player.SetAisac(name, value);
            player.UpdateAll();
        }

        /// <summary>
        /// Aisac/Voiceの値変更後に呼び出す
        /// </summary>
        public void UpdateAll()
        {
            player.UpdateAll();
        }

        public bool IsPaused()
        {
            return player.IsPaused();
        }

        public void SetStartTime(long startTimeMs)
        {
            player.SetStartTime(startTimeMs);
        }

        public bool IsPlaying()
        {
            // Any status other than Playing, such as PlayEnd, gives false.
            return player.GetStatus() == CriAtomExPlayer.Status.Playing;
        }

        public bool IsPlayEnd()
        {
            // Reports only the PlayEnd status, so a player that never started gives false.
            return player.GetStatus() == CriAtomExPlayer.Status.PlayEnd;
        }

        public void ResetParameters()
        {
            player.ResetParameters();
        }
    }
}
