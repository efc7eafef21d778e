// Stands in for CRI ADX2's CriAtomExPlayback: a handle on one sound started by a CriAtomExPlayer.
// Nothing is heard; the handle keeps its play state and its playback time on the engine's clock.
public struct CriAtomExPlayback
{
    public enum Status
    {
        Prep = 0,
        Playing = 1,
        Removed = 2
    }

    public uint id;

    internal CriAtomExPlayback(uint id)
    {
        this.id = id;
    }

    public Status status
    {
        get
        {
            CriPlaybackState state = CriPlaybackState.Find(this.id);
            return state == null || state.removed ? Status.Removed : Status.Playing;
        }
    }

    public Status GetStatus()
    {
        return this.status;
    }

    public void SetNextBlockIndex(int index)
    {
        CriPlaybackState state = CriPlaybackState.Find(this.id);
        if (state != null)
        {
            state.blockIndex = index;
        }
    }

    public void Stop(bool ignoresReleaseTime)
    {
        CriPlaybackState state = CriPlaybackState.Find(this.id);
        if (state != null)
        {
            state.Remove();
        }
    }

    public void Pause()
    {
        CriPlaybackState state = CriPlaybackState.Find(this.id);
        if (state != null)
        {
            state.Pause(true);
        }
    }

    public void Resume(CriAtomEx.ResumeMode mode)
    {
        CriPlaybackState state = CriPlaybackState.Find(this.id);
        if (state != null)
        {
            state.Pause(false);
        }
    }

    public bool IsPaused()
    {
        CriPlaybackState state = CriPlaybackState.Find(this.id);
        return state != null && state.paused;
    }

    public long GetTime()
    {
        CriPlaybackState state = CriPlaybackState.Find(this.id);
        return state == null ? -1 : state.TimeMs;
    }

    public long GetTimeSyncedWithAudio()
    {
        return this.GetTime();
    }

    public int GetCurrentBlockIndex()
    {
        CriPlaybackState state = CriPlaybackState.Find(this.id);
        return state == null ? -1 : state.blockIndex;
    }

    // The format of blank sound is unknown: the info stays empty (samplingRate 0) and false is returned.
    public bool GetFormatInfo(out CriAtomEx.FormatInfo info)
    {
        info = new CriAtomEx.FormatInfo();
        return false;
    }
}
