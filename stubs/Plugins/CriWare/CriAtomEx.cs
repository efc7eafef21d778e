// Stands in for CRI ADX2's CriAtomEx: the enums and info structs of the Atom library.
public static class CriAtomEx
{
    public enum SoundRendererType
    {
        Default = 0,
        Native = 1,
        Asr = 2
    }

    public enum ResumeMode
    {
        AllPlayback = 0,
        PausedPlayback = 1,
        PreparedPlayback = 2
    }

    public struct FormatInfo
    {
        public int samplingRate;
        public long numSamples;
        public long loopLength;
    }

    public struct CueInfo
    {
        public long length;
    }

    public struct AisacControlInfo
    {
        public string name;
    }
}
