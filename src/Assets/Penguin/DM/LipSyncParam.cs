/*
 * Immutable trio of lip sync thresholds; the constructor arguments si, sa and fo map in order to
 * the three properties and are stored as given.
 */
namespace Penguin.DM
{
    public class LipSyncParam
    {
        public LipSyncParam(float si, float sa, float fo)
        {
            SilenceThreshold = si;
            SamplingThreshold = sa;
            FullOpenAmplitudeLine = fo;
        }
        public float SilenceThreshold { get; private set; }
        public float SamplingThreshold { get; private set; }
        public float FullOpenAmplitudeLine { get; private set; }
    }
}
