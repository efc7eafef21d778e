/*
 * Holds lip sync settings: an amplitude scale, full-open and half-open lip base sizes, and three
 * thresholds grouped into a LipSyncParam.
 */
namespace Penguin.DM
{
    public class LipSyncConfig
    {
        public LipSyncConfig(float amplitudeScale, float silenceTreshold, float samplingThreshold, float fullOpenAmplitudeLine, float lipFullOpenBaseSize, float lipHalfOpenBaseSize)
        {
            AmplitudeScale = amplitudeScale;
            // Parameter has the same type as VoiceMotion.OverrideParam; the three threshold
            // arguments are stored unchanged.
            Parameter = new LipSyncParam(silenceTreshold, samplingThreshold, fullOpenAmplitudeLine);
            LipFullOpenBaseSize = lipFullOpenBaseSize;
            LipHalfOpenBaseSize = lipHalfOpenBaseSize;
        }

        public float AmplitudeScale { get; private set; }
        public LipSyncParam Parameter { get; private set; }
        public float LipFullOpenBaseSize { get; private set; }
        public float LipHalfOpenBaseSize { get; private set; }
    }
}
