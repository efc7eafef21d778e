namespace Penguin
{
    /// <summary>
    /// サウンドカテゴリごとの再生プレイヤー (<see cref="SoundPlayer"/>, <see cref="IdolVoicePlayer"/>)
    /// </summary>
    public interface ISoundPlayer
    {
        void Pause();

        void Stop(bool ignoreReleaseTime);

        void Resume(CriAtomEx.ResumeMode mode);

        void Dispose();

        void SetCue(CriAtomExAcb acb, string cueName);

        CriAtomExPlayback Start(string cueName);

        void SetSoundRendererType(CriAtomEx.SoundRendererType type);

        void AttachFader();

        void DetachFader();

        void SetFadeInTime(int ms);

        void SetFadeOutTime(int ms);

        void SetLoop(bool loop);

        void SetVolume(float volume);

        void SetFirstBlockIndex(int blockIndex);

        void SetAisac(string name, float value);

        void UpdateAll();

        bool IsPaused();

        void SetStartTime(long startTimeMs);

        bool IsPlaying();

        bool IsPlayEnd();

        void ResetParameters();
    }
}
