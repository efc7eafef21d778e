// Stands in for Jigbox.NovelKit.IAdvSoundManager: plays the scenario's sounds for the engine.
using System;

namespace Jigbox.NovelKit
{
    public interface IAdvSoundManager
    {
        void Post(string sound, Action endCallback, Action markerCallback);

        void StopVoice();
    }
}
