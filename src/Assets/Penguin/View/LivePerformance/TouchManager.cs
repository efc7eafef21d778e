/*
 * Turns raw touches from NativeInput into per-frame TouchInfo records that carry music-time
 * timestamps and Began, Moved and Ended phases decided here. UpdateTime and ResetTime keep two
 * samples each of music time and native time, and Convert uses them to map each touch timestamp
 * onto music time. UpdateTouches copies the native touches, then UpdateFingerState rebuilds
 * touchInfoPool from them while tracking up to FingerIdLimit fingers in fingerList. TouchInfo and
 * FingerState entries come from fixed banks built in Awake and reused in ring order, and callers
 * read the result through GetTouchCount and GetTouchInfo.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Penguin.View.LivePerformance
{
    public class TouchManager : MonoBehaviour
    {
        /// <summary>
        /// Last known position and phase of one tracked finger; LifeCount is how many passes the
        /// finger may go unreported before it is ended.
        /// </summary>
        public class FingerState
        {
            public FingerState(int id, Vector2 position, TouchPhase phase)
            {
                Id = id;
                Position = position;
                Phase = phase;
                LifeCount = TouchContinuousCount;
            }

            public int Id { get; set; }

            public Vector2 Position { get; set; }

            public TouchPhase Phase { get; set; }

            public int LifeCount { get; set; }
        }
		
        /// <summary>
        /// Ring size for reused TouchInfo entries: an entry handed out is handed out again after 32
        /// further GetTouchInfo calls.
        /// </summary>
        private static readonly int TouchInfoBankSize = 32;
        /// <summary>
        /// Larger than FingerIdLimit, so at most 10 of the 16 entries are ever held in fingerList
        /// and GetFingetState can always find a free one.
        /// </summary>
        private static readonly int FingerStateBankSize = 16;
        /// <summary>
        /// With 1, a refreshed finger is emitted as Moved and drops to 0, then is ended on the next
        /// pass if it is not reported again.
        /// </summary>
        private static readonly int TouchContinuousCount = 1;
        /// <summary>
        /// Finger IDs at or above this are skipped because fingerList is indexed by ID.
        /// </summary>
        private static readonly int FingerIdLimit = 10;

        /// <summary>
        /// Native state codes 0, 1 and 2; any other code would make the dictionary lookup in
        /// Convert throw.
        /// </summary>
        private Dictionary<int, TouchPhase> phaseMap = new Dictionary<int, TouchPhase>() { { 0, TouchPhase.Began }, { 1, TouchPhase.Moved }, { 2, TouchPhase.Ended } };
		private List<NativeTouch> nativeTouchPool;
		private List<TouchInfo> touchInfoPool;
		/// <summary>
		/// Previous and current samples of music time and native time; ConvertNativeTimeToMusicTime
		/// interpolates between them.
		/// </summary>
		private int currentMusicTime;
		private int prevMusicTime;
		private double currentNativeTime;
		private double prevNativeTime;
		private float xDistanceThreshold;
		private float yDistanceThreshold;

        private TouchInfo[] touchInfoBank;
        private int touchInfoBankCursor;

        private FingerState[] fingerStateBank;
        private int fingerStateBankCursor;

        /// <summary>
        /// Indexed by finger ID; null means that finger is not being tracked.
        /// </summary>
        private FingerState[] fingerList = new FingerState[FingerIdLimit];
		private List<int> prevTouchedIdList = new List<int>(); 

		public TouchManager()
		{

		}

		public int GetTouchCount()
		{
            return touchInfoPool.Count;
		}

        public TouchInfo[] GetTouchInfo()
        {
            // Returns a new array on each call, in the order UpdateFingerState added the records.
            return touchInfoPool.ToArray();
        }

		/// <summary>
		/// Order matters: nativeTouchPool must be refilled before UpdateFingerState reads it.
		/// </summary>
		public void UpdateTouches()
		{
			CollectNativeTouch();
			UpdateFingerState();
		}

		public void UpdateTime(int musicTime)
		{
			prevMusicTime = currentMusicTime;
			prevNativeTime = currentNativeTime;
			currentMusicTime = musicTime;
			currentNativeTime = NativeInput.GetSystemTime_();
		}

		/// <summary>
		/// Makes both samples equal, so converted touch times equal musicTime until UpdateTime is
		/// called with a different value.
		/// </summary>
		public void ResetTime(int musicTime)
		{
			prevMusicTime = currentMusicTime = musicTime;
			prevNativeTime = currentNativeTime = NativeInput.GetSystemTime_();
		}

        private void Awake()
        {
            nativeTouchPool = new List<NativeTouch>();
            touchInfoPool = new List<TouchInfo>();
            // Touches count as the same finger within a fifteenth of the screen width on each
            // axis, e.g. 128 pixels on a 1920-wide screen; y reuses the width-based value.
            xDistanceThreshold = Screen.width / 15f;
            yDistanceThreshold = xDistanceThreshold; 

            touchInfoBank = new TouchInfo[TouchInfoBankSize];
            for (var i = 0; i < touchInfoBank.Length; i++)
            {
                touchInfoBank[i] = new TouchInfo(Vector2.zero, UnityEngine.TouchPhase.Began, 0, 0);
            }

            fingerStateBank = new FingerState[FingerStateBankSize];
            for (var i = 0; i < fingerStateBank.Length; i++)
            {
                fingerStateBank[i] = new FingerState(0, Vector2.zero, TouchPhase.Began);
            }
        }

		private void CollectNativeTouch()
		{
			nativeTouchPool.Clear();

			NativeTouch[] touches = NativeInput.GetTouches_();
			if (touches != null)
			{
				NativeTouch nativeTouch;

				for (int i = 0, imax = touches.Length; i < imax; i++)
				{
                    nativeTouch = touches[i];
					nativeTouchPool.Add(nativeTouch);
				}
			}

			// Called after the copy even when no touches were returned.
			NativeInput.OnNativeTouchUsed_();
		}

        private TouchInfo Convert(NativeTouch nativeTouch)
        {
            TouchPhase convertedTouchPase = phaseMap[nativeTouch.state];
            int musicTime = ConvertNativeTimeToMusicTime(nativeTouch.timeStamp);

            TouchInfo convertedTouchInfo = GetTouchInfo(nativeTouch.x, nativeTouch.y, convertedTouchPase, musicTime, nativeTouch.fingerID);

            return convertedTouchInfo;
        }

		/// <summary>
		/// Three passes: down and move touches start or refresh fingers, every tracked finger then
		/// gets a Moved or Ended record, and finally lift touches end their fingers.
		/// </summary>
		private void UpdateFingerState()
		{
            touchInfoPool.Clear();

			for (int i = 0; i < nativeTouchPool.Count; i++)
			{
                NativeTouch nativeTouch = nativeTouchPool[i];

                if (nativeTouch.state == 2) { continue; } //タッチ開始の瞬間がなかったようなUpは除外
                if (nativeTouch.fingerID >= FingerIdLimit) { continue; }

                // An untracked finger gets a bank FingerState and a Began record; the second pass
                // also adds a Moved record for it in this same call.
                if (fingerList[nativeTouch.fingerID] == null)
                {
                    FingerState fingerState = GetFingetState(
                        nativeTouch.fingerID, nativeTouch.x, nativeTouch.y, TouchPhase.Began);
                    fingerList[nativeTouch.fingerID] = fingerState;

                    var touchInfo = Convert(nativeTouch);
                    touchInfo.Phase = TouchPhase.Began;
                    touchInfoPool.Add(touchInfo);
                }
                else
                {
                    int fingerID = nativeTouch.fingerID;
                    FingerState fingerState = fingerList[fingerID];

                    // A jump of at least the threshold on either axis becomes a Began at the new
                    // spot followed by an Ended at the old spot under the same finger ID, then the
                    // state moves to the new spot.
                    if (!NearEnough(nativeTouch, fingerState))
                    {
                        var touchInfo = Convert(nativeTouch);
                        touchInfo.Phase = TouchPhase.Began;
                        touchInfoPool.Add(touchInfo);

                        Vector2 oldPosition = fingerState.Position;
                        var touchInfo2 = GetTouchInfo(oldPosition.x, oldPosition.y, TouchPhase.Ended, currentMusicTime, fingerState.Id);
                        touchInfoPool.Add(touchInfo2);
                    }

                    fingerState.Phase = TouchPhase.Moved;

                    Vector2 updatedPosition = fingerState.Position;
                    updatedPosition.x = nativeTouch.x;
                    updatedPosition.y = nativeTouch.y;
                    fingerState.Position = updatedPosition;

                    fingerState.LifeCount = TouchContinuousCount;

                    fingerList[fingerID] = fingerState;
                }

			}

			for (int i = 0; i < fingerList.Length; i++)
			{
                FingerState fingerState = fingerList[i];

                if (fingerList[i] == null) { continue; }

                Vector2 position = fingerState.Position;
                // LifeCount is 0 when the finger was not refreshed since the last pass, so it is
                // ended at the previous music time and its slot freed.
                if (fingerState.LifeCount <= 0)
                {
                    var touchInfo = GetTouchInfo(position.x, position.y, TouchPhase.Ended, prevMusicTime, i);
                    touchInfoPool.Add(touchInfo);
                    fingerList[i] = null;
                }
                else
                {
                    var touchInfo = GetTouchInfo(position.x, position.y, TouchPhase.Moved, currentMusicTime, fingerState.Id);
                    touchInfoPool.Add(touchInfo);
                    // Clamped at 0 so the ended branch fires next pass unless the first loop
                    // refreshes it.
                    fingerList[i].LifeCount = Mathf.Max(0, fingerList[i].LifeCount - 1);
                }
			}

            for (int i = 0; i < nativeTouchPool.Count; i++)
            {
                NativeTouch nativeTouch = nativeTouchPool[i];
                if (nativeTouch.fingerID >= FingerIdLimit) { continue; }

                // Only lifts of fingers still tracked count; their Ended record carries the
                // touch's own converted time and comes after the Moved added above.
                if (nativeTouch.state == 2 && fingerList[nativeTouch.fingerID] != null) //タッチリフトの瞬間だけを取り出す
                {
                    var touchInfo = Convert(nativeTouch);
                    touchInfo.Phase = TouchPhase.Ended;
                    touchInfoPool.Add(touchInfo);
                    fingerList[nativeTouch.fingerID] = null;
                }
            }
		}

		private int ConvertNativeTimeToMusicTime(double nativeTime)
		{
			int convertedTime = 0;

			// Equal music samples, as right after ResetTime, return the current music time
			// directly.
			if (currentMusicTime == prevMusicTime)
			{
				convertedTime = currentMusicTime;
			}
			else
			{
				int musicDeltaTime = currentMusicTime - prevMusicTime;
				double nativeDeltaTime = currentNativeTime - prevNativeTime;
				// Example: music 1000 to 1016 ms, native 10.000 to 10.016, touch at 10.008 gives
				// ratio 0.5 and music time 1008; Clamp01 pins touches outside the window to its
				// ends.
				float progressRatio = Mathf.Clamp01((float)((nativeTime - prevNativeTime) / nativeDeltaTime)); 
				convertedTime = prevMusicTime + (int)(musicDeltaTime * progressRatio);
			}
			
			return convertedTime;
		}

		private bool NearEnough(NativeTouch nativeTouch, FingerState fingerState)
		{
			// Strict comparison: a move of exactly the threshold counts as too far.
			bool xNear = Mathf.Abs(nativeTouch.x - fingerState.Position.x) < xDistanceThreshold; 
			bool yNear = Mathf.Abs(nativeTouch.y - fingerState.Position.y) < yDistanceThreshold;
			return xNear && yNear;
		}

        private TouchInfo GetTouchInfo(float x, float y, TouchPhase phase, int musicTime, int fingerId)
        {
            // Entries are handed out in ring order with no check of whether an earlier caller
            // still holds them.
            TouchInfo touchInfo = touchInfoBank[touchInfoBankCursor];
            touchInfoBankCursor = (touchInfoBankCursor + 1) % TouchInfoBankSize;

            Vector2 screenPoint = touchInfo.ScreenPoint;
            screenPoint.x = x;
            screenPoint.y = y;
            touchInfo.ScreenPoint = screenPoint;

            touchInfo.Phase = phase;
            touchInfo.MusicTimeMsec = musicTime;
            touchInfo.FingerId = fingerId;
            return touchInfo;
        }

        private FingerState GetFingetState(int id, float x, float y, TouchPhase phase)
        {
            FingerState fingerState = fingerStateBank[fingerStateBankCursor];
            // Skips entries currently held in fingerList so a tracked finger's state is never
            // reused; with 16 entries and at most 10 tracked, the loop ends.
            while (System.Array.IndexOf(fingerList, fingerState) >= 0)
            {
                fingerStateBankCursor = (fingerStateBankCursor + 1) % FingerStateBankSize;
                fingerState = fingerStateBank[fingerStateBankCursor];
            }
            // Advances past the chosen entry so the next call starts after it.
            fingerStateBankCursor = (fingerStateBankCursor + 1) % FingerStateBankSize;

            Vector2 position = fingerState.Position;
            position.x = x;
            position.y = y;
            fingerState.Position = position;

            fingerState.Id = id;
            fingerState.Phase = phase;
            fingerState.LifeCount = TouchContinuousCount;

            return fingerState;
        }
    }
}
