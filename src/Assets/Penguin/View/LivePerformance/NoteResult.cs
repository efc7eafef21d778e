/*
 * Holds the immutable judgement of one processed note: its timing lag, its accuracy grade, a
 * modified flag, and whether the grade came from a tap or from a failed long-note head.
 */
using Penguin.DM.Dbapi;

namespace Penguin.View.LivePerformance
{
	/// <summary>
	/// result of note processed by user input
    /// </summary>
    public struct NoteResult
	{
		public enum AccuracyCause
		{
			Tap = 0,
			LongHeadFail = 1
		}

		private int timeLag;
		private LiveTapAccuracy accuracy;
		private bool modified;
		private AccuracyCause cause;

		/// <summary>
		/// The shorter constructors set modified to false and the cause to Tap; a
		/// default-constructed struct also reads Tap, since Tap is the zero value.
		/// </summary>
		public NoteResult(int timeLag, LiveTapAccuracy accuracy)
		{
			this.timeLag = timeLag;
			this.accuracy = accuracy;
			this.modified = false;
			this.cause = AccuracyCause.Tap;
		}

		public NoteResult(int timeLag, LiveTapAccuracy accuracy, bool modified)
		{
			this.timeLag = timeLag;
			this.accuracy = accuracy;
			this.modified = modified;
			this.cause = AccuracyCause.Tap;
		}		

		public NoteResult(int timeLag, LiveTapAccuracy accuracy, bool modified, AccuracyCause cause)
		{
			this.timeLag = timeLag;
			this.accuracy = accuracy;
			this.modified = modified;
			this.cause = cause;
		}		

		public int TimeLag {
						get { return timeLag; }
				}

		public LiveTapAccuracy Accuracy {
						get { return accuracy; }
				}

		public bool Modified {
						get { return modified; }
				}

		public AccuracyCause Cause {
						get { return cause; }
				}
	}
}
