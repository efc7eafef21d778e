/*
 * Commands laser lights per LaserLightCategory: play by trigger name or with random or round-trip
 * parameters, then pause, resume, or stop with an integer fade-out time.
 */
namespace Penguin.View.LivePerformance
{
    public interface ILaserLightManager
    {
        void Play(LaserLightCategory category, string triggerName);

        void PlayRandom(LaserLightCategory category, LaserLightRandomParameter parameter);

        void PlayRoundTrip(LaserLightCategory category, LaserLightRoundTripParameter parameter);

        void Pause(LaserLightCategory category);

        void Resume(LaserLightCategory category);

        void Stop(LaserLightCategory category, int fadeOutTime);
    }
}
