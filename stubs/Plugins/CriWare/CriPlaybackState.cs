// Part of the CRI ADX2 stand-in (no CRI type): the state of one playback, kept by id, with its time on the
// engine's clock (paused time not counted).
using System.Collections.Generic;

internal class CriPlaybackState
{
    private static readonly Dictionary<uint, CriPlaybackState> all = new Dictionary<uint, CriPlaybackState>();
    private static uint lastId;

    internal readonly uint id;
    internal readonly CriAtomExPlayer player;
    internal bool removed;
    internal bool paused;
    internal int blockIndex;
    private readonly long startOffsetMs;
    private float startedAt;
    private float pausedAt;

    internal CriPlaybackState(CriAtomExPlayer player, long startOffsetMs, int blockIndex, bool paused)
    {
        this.id = ++lastId;
        this.player = player;
        this.startOffsetMs = startOffsetMs;
        this.blockIndex = blockIndex;
        this.startedAt = UnityEngine.Time.time;
        this.paused = paused;
        this.pausedAt = this.startedAt;
        all[this.id] = this;
    }

    internal long TimeMs
    {
        get
        {
            float now = this.paused ? this.pausedAt : UnityEngine.Time.time;
            return this.startOffsetMs + (long)((now - this.startedAt) * 1000f);
        }
    }

    internal static CriPlaybackState Find(uint id)
    {
        CriPlaybackState state;
        return all.TryGetValue(id, out state) ? state : null;
    }

    internal void Pause(bool pause)
    {
        if (this.removed || this.paused == pause)
        {
            return;
        }
        if (pause)
        {
            this.pausedAt = UnityEngine.Time.time;
        }
        else
        {
            this.startedAt += UnityEngine.Time.time - this.pausedAt;
        }
        this.paused = pause;
    }

    internal void Remove()
    {
        this.removed = true;
        all.Remove(this.id);
    }
}
