/*
 * Spotlight counterpart of ILaserLightManager with the same six operations, keyed by
 * SpotLightCategory, whose values 1 to 3 match LaserLightCategory's first three.
 */
namespace Penguin.View.LivePerformance
{
    public interface ISpotLightManager
    {
        void Play(SpotLightCategory category, string triggerName);

        void PlayRandom(SpotLightCategory category, SpotLightRandomParameter parameter);

        void PlayRoundTrip(SpotLightCategory category, SpotLightRoundTripParameter parameter);

        void Pause(SpotLightCategory category);

        void Resume(SpotLightCategory category);

        void Stop(SpotLightCategory category, int fadeOutTime);
    }
}
