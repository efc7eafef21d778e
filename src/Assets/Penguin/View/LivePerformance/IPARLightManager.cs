/*
 * Drives PAR lights as one group with no category argument, unlike the laser and spot managers:
 * play colors with a pattern and fade, or play a preset; pause, resume and stop.
 */
using Penguin.View.LivePerformance;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    public interface IPARLightManager
    {
        void Play(PARLightColorPattern pattern, Color[] colors, int fadeTime, bool disableFlash);

        void Pause();

        void Resume();

        void Stop();

        void PlayPreset(PARLightPresetPattern presetPattern, PARLightColorPattern colorPattern, Color[] colors);
    }
}
