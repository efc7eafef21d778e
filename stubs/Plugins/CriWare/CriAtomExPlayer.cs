// Stands in for CRI ADX2's CriAtomExPlayer: starts cues (nothing is heard) and keeps the state of its playbacks
// and its parameters. Cue data is blank, so a cue has no length: a playback of a player with the audio-synced
// timer (music) runs on the engine's clock until stopped; any other (a sound effect, a voice) ends as it starts.
using System;
using System.Collections.Generic;

public class CriAtomExPlayer : IDisposable
{
    public enum Status
    {
        Stop = 0,
        Prep = 1,
        Playing = 2,
        PlayEnd = 3,
        Error = 4
    }

    private readonly List<CriPlaybackState> playbacks = new List<CriPlaybackState>();
    private readonly Dictionary<string, float> aisac = new Dictionary<string, float>();
    private CriAtomExAcb acb;
    private string cueName;
    private bool started;
    private bool paused;
    private long startTimeMs;
    private int firstBlockIndex;
    private bool disposed;
    private float volume = 1f;
    private bool loop;
    private CriAtomEx.SoundRendererType rendererType;
    private readonly bool audioSyncedTimer;

    public CriAtomExPlayer(bool enableAudioSyncedTimer)
    {
        this.audioSyncedTimer = enableAudioSyncedTimer;
    }

    public void SetCue(CriAtomExAcb acb, string name)
    {
        this.acb = acb;
        this.cueName = name;
    }

    public CriAtomExPlayback Start()
    {
        if (this.disposed || this.acb == null || this.cueName == null)
        {
            return new CriAtomExPlayback(0);
        }
        this.started = true;
        CriPlaybackState state = new CriPlaybackState(this, this.startTimeMs, this.firstBlockIndex, this.paused);
        this.playbacks.Add(state);
        if (!this.audioSyncedTimer)
        {
            state.Remove();
        }
        return new CriAtomExPlayback(state.id);
    }

    public void Stop(bool ignoresReleaseTime)
    {
        foreach (CriPlaybackState state in this.playbacks)
        {
            state.Remove();
        }
        this.playbacks.Clear();
        this.started = false;
    }

    public void Pause()
    {
        this.paused = true;
        foreach (CriPlaybackState state in this.Live())
        {
            state.Pause(true);
        }
    }

    public void Resume(CriAtomEx.ResumeMode mode)
    {
        this.paused = false;
        foreach (CriPlaybackState state in this.Live())
        {
            state.Pause(false);
        }
    }

    public bool IsPaused()
    {
        return this.paused;
    }

    public Status GetStatus()
    {
        if (this.Live().Count > 0)
        {
            return Status.Playing;
        }
        return this.started ? Status.PlayEnd : Status.Stop;
    }

    public void SetSoundRendererType(CriAtomEx.SoundRendererType type)
    {
        this.rendererType = type;
    }

    public void AttachFader()
    {
    }

    public void DetachFader()
    {
    }

    public void SetFadeInTime(int ms)
    {
    }

    public void SetFadeOutTime(int ms)
    {
    }

    public void Loop(bool sw)
    {
        this.loop = sw;
    }

    public void SetVolume(float volume)
    {
        this.volume = volume;
    }

    public void SetFirstBlockIndex(int index)
    {
        this.firstBlockIndex = index;
    }

    public void SetAisac(string controlName, float value)
    {
        this.aisac[controlName] = value;
    }

    public void UpdateAll()
    {
    }

    public void SetStartTime(long startTimeMs)
    {
        this.startTimeMs = startTimeMs;
    }

    public void ResetParameters()
    {
        this.aisac.Clear();
        this.volume = 1f;
        this.startTimeMs = 0;
        this.firstBlockIndex = 0;
    }

    public void Dispose()
    {
        this.Stop(true);
        this.disposed = true;
    }

    private List<CriPlaybackState> Live()
    {
        this.playbacks.RemoveAll(state => state.removed);
        return this.playbacks;
    }
}
