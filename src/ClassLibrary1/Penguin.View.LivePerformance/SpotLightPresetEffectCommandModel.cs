using System;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    [Serializable]
    public class SpotLightPresetEffectCommandModel
    {
        public string VerboseName;
        public int Time;
        public SpotLightCategory Category;
        public string TriggerName;
        public Color Color;
        public float FadeInTime;
    }
}
