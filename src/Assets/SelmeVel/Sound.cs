/*
 * Gives the sound singleton's estimated latency divided by Constant.NoteTimingScale, using integer
 * division.
 */
using SelmeVel;
using Penguin;
using Penguin.DM.Dbapi;

namespace SelmeVel {
	public static class Sound {
		public static int DeviceTapTiming {
			get {
				return SingletonMonoBehaviour<Penguin.Sound>.Instance.EstimatedLatency / Constant.NoteTimingScale;
			}
		}
	}
}
