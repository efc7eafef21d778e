/*
 * Gathers the current touches as TouchInfo records stamped with the music time in milliseconds.
 * UserInputWatcher takes them from the TouchManager it is given and caches the result, so every
 * call within one rendered frame returns the same array. The readers built on Unity Input, one for
 * touches and one for the left mouse button, produce the same kind of records directly.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
	/// <summary>
	/// Class to store of input information from user.
	/// </summary>
	public class TouchInfo
	{
		/// <summary>
		/// Instantiate a new TouchInfo through parameterized constructor.
		/// </summary>
		public TouchInfo(Vector2 screenPoint, TouchPhase phase, int musicTimeMsec, int fingerId = 0)
		{
			this.screenPoint = screenPoint;
			this.phase = phase;
			this.musicTimeMsec = musicTimeMsec;
			this.fingerId = fingerId;
		}

		public Vector2 ScreenPoint {
						get { return screenPoint; }
						set { screenPoint = value; }
				}

		private Vector2 screenPoint;

		public TouchPhase Phase {
						get { return phase; }
						set { phase = value; }
				}

		private TouchPhase phase;

		public int MusicTimeMsec {
						get { return musicTimeMsec; }
						set { musicTimeMsec = value; }
				}

		private int musicTimeMsec;

		public int FingerId {
						get { return fingerId; }
						set { fingerId = value; }
				}

		private int fingerId;
	}

	/// <summary>
	/// Class of monitor input event in <see cref="Player"/> .
	/// </summary>
	public class UserInputWatcher
	{
		public UserInputWatcher(TouchManager touchManager)
		{
			this.touchManager = touchManager;
		}

		/// <summary>
		/// Get <see cref="TouchInfo"/> from current input event.
		/// </summary>
		public TouchInfo[] GetTouches(int currentMusicTime)
		{
			// Only the first call in a frame queries the device; later calls in the same frame get
			// the cached array even if they pass a different music time, so all of them see the
			// time from the first call.
			if (frameCount < Time.frameCount) {
				frameCount = Time.frameCount;
				touchesCache = GetTouchesInNativeDevice (currentMusicTime);
			}
			return touchesCache; 

		}

		private int frameCount;
		private TouchInfo[] touchesCache;
		private TouchManager touchManager;

		private TouchInfo[] GetTouchesInDevice(int currentMusicTime)
		{
			if (Input.touchCount <= 0) {
				return new TouchInfo[0];
			}
			// Sized from touchCount before the loop; each entry copies the touch's position and
			// phase and takes the same music time.
			var ret = new TouchInfo[Input.touchCount];
			
			for (int i=0; i < Input.touchCount; i++) {
				var touch = Input.GetTouch (i);
				
				ret [i] = new TouchInfo (
					touch.position,
					touch.phase,
					currentMusicTime
				);
			}

			return ret;
		}

		/// <summary>
		/// Maps the left mouse button to at most one touch: pressed this frame gives Began, held
		/// gives Moved, released gives Ended, and otherwise the array is empty.
		/// </summary>
		private TouchInfo[] GetTouchesInEditor(int currentMusicTime)
		{
			TouchInfo[] ret = new TouchInfo[0];

			if (Input.GetMouseButtonDown (0)) { // 左クリック を 押したら
				ret = new TouchInfo[1];
				ret [0] = new TouchInfo (
					Input.mousePosition,
					TouchPhase.Began,
					currentMusicTime
				);

			} else if (Input.GetMouseButton (0)) { // 左クリック し続けている
				ret = new TouchInfo[1];
				ret [0] = new TouchInfo (
					Input.mousePosition,
					TouchPhase.Moved,
					currentMusicTime
				);
			} else if (Input.GetMouseButtonUp (0)) { // 左クリック を 離したら
				ret = new TouchInfo[1];
				ret [0] = new TouchInfo (
					Input.mousePosition,
					TouchPhase.Ended,
					currentMusicTime
				);
			}
			
			return ret;
		}

		private TouchInfo[] GetTouchesInNativeDevice(int currentMusicTime)
		{
			touchManager.UpdateTime (currentMusicTime);
			touchManager.UpdateTouches ();
			var count = touchManager.GetTouchCount ();
			// A count of zero or less returns a fresh empty array without asking the manager for
			// its records.
			if (count <= 0) {
				return new TouchInfo[0];
			}
			var ret = touchManager.GetTouchInfo ();
			
			return ret;
		}
	}
}
