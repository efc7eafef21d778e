/*
 * Serializable data holding the values the SpotLightRandomEffectCommand constructor takes.
 */
using System;
using UnityEngine;

namespace Penguin.View.LivePerformance {
	[Serializable]
	public class SpotLightRandomEffectCommandModel {
		public string VerboseName;
		public int Time;
		public SpotLightCategory Category;
		public SpotLightRandomParameter Parameter;
	}
}
