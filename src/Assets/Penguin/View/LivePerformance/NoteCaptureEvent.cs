/*
 * Carries one user input from capturers to the subscribers of NoteCaptureEvent: its track, its
 * action type (press, hold or release) and the music time at which it happened. The struct cannot
 * be changed after construction, and the event keeps a single multicast delegate.
 */
using System;

using Penguin.DM.Dbapi;

namespace Penguin.View.LivePerformance
{
    public struct NoteCaptureEventData
    {
        private int trackIndex;
        private LiveUserActionType type;
        private int time;

        public NoteCaptureEventData(int trackIndex, LiveUserActionType type, int time)
        {
            this.trackIndex = trackIndex;
            this.type = type;
            this.time = time;
        }

        public int TrackIndex {
            get {
                return this.trackIndex;
            }
        }

        public LiveUserActionType Type {
            get {
                return this.type;
            }
        }

        public int Time {
            get {
                return this.time;
            }
		}
	}

    public class NoteCaptureEvent
    {
        public void Invoke(NoteCaptureEventData data)
        {
            listener.NullSafeInvoke(data);
        }

        public void AddListener(Action<NoteCaptureEventData> listener)
        {
            // Delegates combine, so adding the same handler twice makes it run twice on each
            // Invoke.
            this.listener += listener;
        }

        public void RemoveAllListeners()
        {
            this.listener = null;
        }

		#region Fields
		private Action<NoteCaptureEventData> listener;
        #endregion
    }
}
