/*
 * Serializable data holding the name, time, category and fade-out seconds the
 * SpotLightStopEffectCommand constructor takes.
 */
using System;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    [Serializable]
	public class SpotLightStopEffectCommandModel {
		public string VerboseName;
        public int Time;
        public SpotLightCategory Category;
        public float FadeOutTime;
	}
}
