/*
 * Serializable data holding the name, time, category and round-trip settings the
 * SpotLightRoundTripEffectCommand constructor takes.
 */
using System;
using UnityEngine;

namespace Penguin.View.LivePerformance {
	[Serializable]
	public class SpotLightRoundTripEffectCommandModel {
		public string VerboseName;
		public int Time;
		public SpotLightCategory Category;
		public SpotLightRoundTripParameter Parameter;
	}
}
