/*
 * Serves as the base input target for one track. Touch handling calls Press, SlideIn, SlideOut and
 * Release, which move a three-state machine and publish NoteCaptureEventData through the manager's
 * NoteCaptureEvent, stamped with the sound manager's current music time. Initialize must run
 * first, since it supplies the manager, sound manager and camera that later calls use. The effect
 * methods are empty hooks for subclasses to override.
 */
using System.Diagnostics;

using Penguin.DM;
using Penguin.DM.Dbapi;

using UnityEngine;

namespace Penguin.View.LivePerformance
{
	public class NoteCapturer : MonoBehaviour
	{
		private const int CIRCLE_LINE_POINT_NUM = 41;

		[SerializeField]
		private int trackIndex;
		[SerializeField]
		private float appearanceScaleRatio;

		private NoteCapturerManager manager;
		private ISoundManager<SoundCueInfo> soundManager;
		private Camera camera;

		public enum NoteCapturerState
		{
			Neutral = 1,
			Touched = 2,
			Pressed = 3,
		}

		public int TrackIndex {
			get
			{
				return trackIndex;
			}
		}

		/// <summary>
		/// This is computed once in Initialize from the position passed in; moving the transform
		/// later does not update it.
		/// </summary>
		public Vector2 ScreenPoint { get; private set; }

		public NoteCapturerState State { get; protected set; }

		public void Initialize(NoteCapturerManager manager, ISoundManager<SoundCueInfo> soundManager, Camera camera, int index, Vector2 position, Transform parent, bool isEnabled)
		{
			this.manager = manager;
			this.soundManager = soundManager;
			this.camera = camera;
			trackIndex = index;

			transform.SetParent(parent, false);
			transform.localPosition = position;
			enabled = isEnabled;

			ScreenPoint = camera.WorldToScreenPoint(position);

			State = NoteCapturerState.Neutral;
		}

		/// <summary>
		/// Called while the capturer is touched or pressed to report continued holding; in the
		/// Neutral state nothing is sent.
		/// </summary>
		public void InvokeHoldNoteCaptureEvent()
		{
			if (State != NoteCapturerState.Neutral)
			{
				manager.NoteCaptureEvent.Invoke(new NoteCaptureEventData(trackIndex, LiveUserActionType.Hold, soundManager.CurrentMusicTime));
			}
		}

		public virtual void Press()
		{
			if (State != NoteCapturerState.Neutral)
			{
				return;
			}
			// Press and Hold are sent with the same music time, so listeners see the hold start at
			// the instant of the press.
			manager.NoteCaptureEvent.Invoke(new NoteCaptureEventData(trackIndex, LiveUserActionType.Press, soundManager.CurrentMusicTime));
			manager.NoteCaptureEvent.Invoke(new NoteCaptureEventData(trackIndex, LiveUserActionType.Hold, soundManager.CurrentMusicTime));
			State = NoteCapturerState.Pressed;
		}

		public virtual void SlideIn()
		{
			if (State != NoteCapturerState.Neutral)
			{
				return;
			}
			// Entering by sliding reports only Hold, with no Press, and the Touched state records
			// that difference.
			manager.NoteCaptureEvent.Invoke(new NoteCaptureEventData(trackIndex, LiveUserActionType.Hold, soundManager.CurrentMusicTime));
			State = NoteCapturerState.Touched;
		}

		public virtual void SlideOut()
		{
			if (State == NoteCapturerState.Neutral)
			{
				return;
			}
			// Sliding out and lifting both send Release and return to Neutral, from either Touched
			// or Pressed.
			manager.NoteCaptureEvent.Invoke(new NoteCaptureEventData(trackIndex, LiveUserActionType.Release, soundManager.CurrentMusicTime));
			State = NoteCapturerState.Neutral;
		}

		public virtual void Release()
		{
			if (State == NoteCapturerState.Neutral)
			{
				return;
			}
			manager.NoteCaptureEvent.Invoke(new NoteCaptureEventData(trackIndex, LiveUserActionType.Release, soundManager.CurrentMusicTime));
			State = NoteCapturerState.Neutral;
		}

		public virtual void PlayEffect(LiveLogicDM.INoteInfo note, LiveTapAccuracy accuracy, bool playSE) { }

		public virtual void PauseEffect() { }

		public virtual void ResumeEffect() { }

		public Vector3 GetAppearanceScale()
		{
			Vector3 scale = transform.localScale;
			// The z component is left unchanged: a localScale of (2, 2, 1) with a ratio of 1.5
			// gives (3, 3, 1).
			scale.x *= appearanceScaleRatio;
			scale.y *= appearanceScaleRatio;

			return scale;
		}

		/// <summary>
		/// Calls to this method are removed at compile time unless PENGUIN_DEBUG_MENU is defined,
		/// and it needs a LineRenderer on this GameObject.
		/// </summary>
		[Conditional("PENGUIN_DEBUG_MENU")]
        public virtual void DrawTapArea(float radiusOnScreen)
        {
            LineRenderer lr = gameObject.GetComponent<LineRenderer>();
            Vector3[] ps = new Vector3[CIRCLE_LINE_POINT_NUM];

            float theta = 0;
            for (int i = 0; i < CIRCLE_LINE_POINT_NUM; i++)
            {
                Vector3 p = camera.ScreenToWorldPoint(this.ScreenPoint + ConvertPolar2Cartesian(radiusOnScreen, theta));
                p.z = 10; // LineRendererがカメラの手前に来るように

                ps[i] = p;
                // The step is 2π/40, so the 41st point comes back to an angle of 2π and closes the
                // circle.
                theta += 2 * Mathf.PI / (CIRCLE_LINE_POINT_NUM - 1);
            }

            lr.SetVertexCount(CIRCLE_LINE_POINT_NUM);
            lr.SetPositions(ps);
        }

        private static Vector2 ConvertPolar2Cartesian(float r, float theta)
        {
            float x = r * Mathf.Cos(theta);
            float y = r * Mathf.Sin(theta);
            return new Vector2(x, y);
        }
	}
}
