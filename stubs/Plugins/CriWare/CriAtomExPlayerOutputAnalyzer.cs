// Stands in for CRI ADX2's CriAtomExPlayerOutputAnalyzer: the spectrum of blank sound, all levels 0.
using System;

public class CriAtomExPlayerOutputAnalyzer : IDisposable
{
    public enum Type
    {
        LevelMeter = 0,
        SpectrumAnalyzer = 1
    }

    public struct Config
    {
        public int num_spectrum_analyzer_bands;

        public Config(int num_spectrum_analyzer_bands)
        {
            this.num_spectrum_analyzer_bands = num_spectrum_analyzer_bands;
        }
    }

    private CriAtomExPlayer player;

    public CriAtomExPlayerOutputAnalyzer(Type[] types, Config[] configs)
    {
    }

    public bool AttachExPlayer(CriAtomExPlayer player)
    {
        this.player = player;
        return true;
    }

    public void GetSpectrumLevels(ref float[] levels)
    {
        Array.Clear(levels, 0, levels.Length);
    }

    public void Dispose()
    {
        this.player = null;
    }
}
