/*
 * Builds a formation of note capturers from note loci, feeds screen touches to them as press,
 * release and slide calls, and plays their hit effects. After BindEngine, each change to the
 * engine's loci calls ChangeFormation. ChangeFormation swaps new capturers and spawners into the
 * lists shared with the caller. It draws the guide arc one frame later and recomputes the tap-area
 * sizes. Update polls touches every frame. Unless the manager is paused, input is disabled or
 * debug auto play is on, it tests each touch against each capturer with TapAreaInside, which
 * depends on the sizes computed in ChangeFormation.
 */
using System;
using System.Collections.Generic;

using Jackpot;

using Penguin.DM;
using Penguin.DM.Dbapi;

using UnityEngine;

namespace Penguin.View.LivePerformance
{
	public class NoteCapturerManager
	{
		/// <summary>
		/// Number of vertices in the arc drawn by DrawLine.
		/// </summary>
		private const int LINE_POINT_NUM = 60;

		private static readonly float DefaultTapCircleRadius = 150f;
		/// <summary>
		/// A tap's sound effect is muted only when it is both within 4 frames and within 10 ms of
		/// the last tap that played one.
		/// </summary>
		private static readonly int DoubleTapFrameThreshold = 4;
		private static readonly int DoubleTapMsecThreshold = 10;

		/// <summary>
		/// Ratio of the radial half-length of the tap area to its radius; with the default radius
		/// 150 it gives 180.
		/// </summary>
		private static readonly float TapRectAspect = 1.2f;

		/// <summary>
		/// The lists are kept by reference, so the Clear and AddRange calls in ChangeFormation
		/// refill the caller's own lists.
		/// </summary>
		public NoteCapturerManager(Player player, Camera camera, List<GameObject> spawners, 
			BindableList<NoteCapturer> capturers, Vector2 capturersCenter, LineRenderer line,
			NoteCaptureButton buttonPrefab, TransparentNoteCapturer transparentCapturerPrefab, HiddenNoteCapturer hiddenCapturerPrefab)
        {
            this.player = player;
            this.spawners = spawners;
            this.capturers = capturers;
            this.capturersCenter = capturersCenter;
			this.camera = camera;
			this.buttonPrefab = buttonPrefab;
			this.transparentCapturerPrefab = transparentCapturerPrefab;
			this.hiddenCapturerPrefab = hiddenCapturerPrefab;

			this.tapCircleRadius = DefaultTapCircleRadius;
			this.tapRectHalfHeight = this.tapCircleRadius * TapRectAspect;

			this.NoteCaptureEvent = new NoteCaptureEvent();

			// Parent for the spawners; SetParent moves it, and it is passed to each capturer's
			// Initialize.
			gameObject = new GameObject("NoteCapturerManager");
			this.line = line;
			this.line.sortingLayerName = "LiveCapturer";
			this.line.sortingOrder = 0;

			this.EnableUserInput = true;
		}

		~NoteCapturerManager()
		{
			// Runs on garbage collection and drops every listener on NoteCaptureEvent.
			NoteCaptureEvent.RemoveAllListeners();
		}

		public NoteCaptureEvent NoteCaptureEvent { get; private set; }
		public bool EnableUserInput { get; set; }

		public bool Pausing { get; private set; }

		/// <summary>
		/// Without this call the formation never follows the engine; every change to NoteLoci
		/// rebuilds from an array snapshot.
		/// </summary>
		public void BindEngine(Engine engine)
		{
			this.engine = engine;
			engine.NoteLoci.Bind(NoteLociChangedEventHandler);
		}

		#region public methods
		public void ChangeFormation(IList<NoteLocus> noteLoci)
        {
			// New objects are built in temporary arrays and swapped in only after the loop, so the
			// shared lists are cleared and refilled in one step.
			var tempCapturers = new NoteCapturer[noteLoci.Count];
			var tempSpawners = new GameObject[noteLoci.Count];

			foreach (var capturer in capturers)
			{
				UnityEngine.Object.Destroy(capturer.gameObject);
			}

			for (int i = 0; i < noteLoci.Count; ++i)
			{
				Vector2 position = noteLoci[i].Target;
				// 本番用Capturer生成
                tempCapturers[i] = this.NoteCapturerFactory(i, position);

                // 非表示のSpawner生成
                GameObject temp = new GameObject("Spawner");
                temp.transform.SetParent(gameObject.transform, false);
                temp.transform.localPosition = noteLoci[i].Source;
				tempSpawners[i] = temp;
			}

			capturers.Clear();
			capturers.AddRange(tempCapturers);
			spawners.Clear();
			spawners.AddRange(tempSpawners);

			// DrawLine runs one frame later and reads the capturers' world positions at that time.
			Jackpot.Scheduler.DelayFrame(1, DrawLine);

			// With no second button there is no spacing to measure, so the defaults are restored
			// and dotThreshold keeps its previous value.
			if (capturers.Count <= player.NumCapturersPerButton)
			{
				this.tapCircleRadius = DefaultTapCircleRadius;
				this.tapRectHalfHeight = this.tapCircleRadius * TapRectAspect;
				return;
			}

			var before = capturers[0];
			var current = capturers[player.NumCapturersPerButton];

			// The radius becomes half the smallest screen distance between consecutive button
			// capturers (indices 0, N, 2N…). For example, with N=2, six capturers and gaps of 200
			// and 180, the radius is 90 and the half-height is 108.
			this.tapCircleRadius = Vector2.Distance(before.ScreenPoint, current.ScreenPoint) / 2;

			for (int i = player.NumCapturersPerButton * 2; i < capturers.Count; i += player.NumCapturersPerButton)
			{
				before = current;
				current = capturers[i];

				this.tapCircleRadius = Math.Min(this.tapCircleRadius, Vector2.Distance(before.ScreenPoint, current.ScreenPoint) / 2);
			}

			this.tapRectHalfHeight = this.tapCircleRadius * TapRectAspect;

			// capturers[N] exists here because the count exceeds N.
			CalculateDotThreshold();
		}

		public void Press(int trackIndex)
        {
			// Indices at or past the count are ignored.
			if (trackIndex >= capturers.Count) return;

            // タッチスクリーン
            capturers[trackIndex].Press();
        }

		public void SlideIn(int trackIndex)
		{
			if (trackIndex >= capturers.Count) return;
			capturers[trackIndex].SlideIn();
		}

		public void SlideOut(int trackIndex)
		{
			if (trackIndex >= capturers.Count) return;
			capturers[trackIndex].SlideOut();
		}

		public void Release(int trackIndex)
        {
			if (trackIndex >= capturers.Count) return;

			var capturer = capturers[trackIndex];
			capturer.Release();
        }

		public void PostNoteProcessHandler(NoteCommand command, NoteResult result)
        {
			PlayTapEffect(command, result);
		}

		public void SeekEventHandler(int time)
		{
			// After a seek, every capturer is released.
			foreach (var capturer in capturers)
			{
				capturer.Release();
			}
        }

		public void PlayTapEffect(NoteCommand cmd, NoteResult result)
        {
            UpdateButtonEffect(cmd, result.Accuracy);
        }

		public void Pause()
		{
			// The flag is set before effects pause, and Resume clears it only after they resume;
			// Update skips touch dispatch while it is set.
			Pausing = true;
			for (int i = 0; i < capturers.Count; i++)
			{
				NoteCapturer capturer = capturers[i];
				capturer.PauseEffect();
			}
		}

		public void Resume()
		{
			for (int i = 0; i < capturers.Count; i++)
			{
				NoteCapturer capturer = capturers[i];
				capturer.ResumeEffect();
			}
			Pausing = false;
		}

		#endregion

		#region MonoBehaviour methods
		public void Update()
        {
			// Touches are fetched against the current music time even while paused.
			TouchInfo[] touches = this.player.UserInputWatcher.GetTouches(this.player.SoundManager.CurrentMusicTime);

			if (!Pausing)
			{
				// 打球に変更があれば伝播する
				InvokeNoteCaptureEvents(touches);
			}
		}
		#endregion

		public void SetParent(Transform parent)
		{
			gameObject.transform.SetParent(parent);
		}

		private void InvokeNoteCaptureEvents(TouchInfo[] touches)
		{
			if (!EnableUserInput) return;

			if (Pausing) return;

			if (LiveLogicDM.IsDebugAuto)
			{
				return; // debug時は専用の自動処理を行う
			}

			// For each capturer, the hold event fires first. Then only the first touch inside its
			// area counts. Stationary or cancelled touches still mark the capturer as touched
			// without calling it. An untouched capturer that is not Neutral gets SlideOut.
			for (int i = 0; i < capturers.Count; ++i)
			{
				var capturer = capturers[i];

				capturer.InvokeHoldNoteCaptureEvent();

				bool isTouched = false;
				foreach (var touch in touches)
                {
					if (TapAreaInside(capturer.ScreenPoint, touch.ScreenPoint))
                    {
						switch (touch.Phase)
						{
							case TouchPhase.Began:
								capturer.Press();
								break;
							case TouchPhase.Ended:
								capturer.Release();
								break;
							case TouchPhase.Moved:
								capturer.SlideIn();
								break;
						}
						isTouched = true;
						break;
                    }
                }
				if (isTouched) continue;

				if (capturer.State != NoteCapturer.NoteCapturerState.Neutral)
				{
					capturer.SlideOut();
				}
			}
		}

		/// <summary>
		/// Draws an arc from the first capturer to the last around capturersCenter. Each point's
		/// direction is interpolated and normalized, and its length is interpolated separately.
		/// Point 0 therefore lands on the first capturer and point 59 on the last, bending around
		/// the center instead of cutting straight across.
		/// </summary>
		private void DrawLine()
		{
			if (!LiveLogicDM.ShowTapButton)
			{
				line.gameObject.SetActive(false);
				return;
			}

			if (capturers.Count <= 1)
			{
				line.gameObject.SetActive(false);
				return;
			}

			// Taking z from the first capturer keeps the arc in the capturers' plane.
			var origin = new Vector3(capturersCenter.x, capturersCenter.y, capturers[0].transform.position.z);

			line.gameObject.SetActive(true);

			var capturerVectorBegin = capturers[0].gameObject.transform.position;
			var capturerVectorEnd = capturers[capturers.Count - 1].gameObject.transform.position;
			var lineDistanceBegin = Vector3.Distance(origin, capturerVectorBegin);
			var lineDistanceEnd = Vector3.Distance(origin, capturerVectorEnd);

			line.SetVertexCount(LINE_POINT_NUM);

			for (int i = 0; i < LINE_POINT_NUM; ++i)
			{
				float step = (float)i / (LINE_POINT_NUM - 1);
				var capturerVector = Vector3.Lerp(capturerVectorBegin - origin, capturerVectorEnd - origin, step);
				var lineDistance = Mathf.Lerp(lineDistanceBegin, lineDistanceEnd, step);
				line.SetPosition(i, origin + (capturerVector.normalized * lineDistance));
			}
		}

		/// <summary>
		/// With buttons hidden, every capturer is hidden. Otherwise indices 0, N, 2N… get a visible
		/// button and the rest are transparent. For N=3, indices 0 and 3 are buttons and 1, 2, 4
		/// and 5 are transparent. The last argument is false under debug auto play.
		/// </summary>
		private NoteCapturer NoteCapturerFactory(int index, Vector2 position)
		{
			NoteCapturer capturer = null;

			if (!LiveLogicDM.ShowTapButton)
			{
				capturer = UnityEngine.Object.Instantiate(this.hiddenCapturerPrefab);
			}
			else if (index % this.player.NumCapturersPerButton == 0)
			{
				capturer = UnityEngine.Object.Instantiate(this.buttonPrefab);
			}
			else
            {
				capturer = UnityEngine.Object.Instantiate(this.transparentCapturerPrefab);
			}

			capturer.Initialize(this, this.player.SoundManager, this.camera, index, position, this.gameObject.transform, !LiveLogicDM.IsDebugAuto);
			return capturer;
		}

		private void UpdateButtonEffect(NoteCommand note, LiveTapAccuracy accuracy)
        {
            var capturer = capturers[note.TrackIndex];

			bool playSE = true;
			// A muted tap does not move the reference point, so the window counts from the last
			// tap that played. A tap at frame 100 and 5000 ms plays; one at frame 102 and 5005 ms
			// is muted; one at frame 106 plays again.
			bool tapInSameFrame = Time.frameCount - tapSEFrameCount <= DoubleTapFrameThreshold;
			tapInSameFrame &= Mathf.Abs(note.TapTime - tapSEMsec) <= DoubleTapMsecThreshold;

			if (tapInSameFrame)
			{
				playSE = false; // 連打でなり続けないように。
			}
			else
			{
				tapSEFrameCount = Time.frameCount;
				tapSEMsec = note.TapTime;
			}

			capturer.PlayEffect(note, accuracy, playSE);
        }

		void NoteLociChangedEventHandler(object s, ListChangedEventArgs<NoteLocus> evt)
		{
			ChangeFormation(engine.NoteLoci.ToArray());
		}

		/// <summary>
		/// Works in screen space relative to the projected center. Both the angle test and the
		/// radial test must pass, which gives an annular sector around the button's direction.
		/// </summary>
		private bool TapAreaInside(Vector2 buttonCenter, Vector2 touchedPoint)
		{
			// 内積による領域判定
			Vector3 v = this.camera.WorldToScreenPoint(new Vector3(this.capturersCenter.x, this.capturersCenter.y, 0));
			Vector2 touchedToCenter = touchedPoint - new Vector2(v.x, v.y);
			touchedToCenter.Normalize(); // これ呼ばないと大きさによって内積の結果変わっちゃうので呼んで何ベクトルにしてます

			Vector2 buttonToCenter = buttonCenter - new Vector2(v.x, v.y);
			buttonToCenter.Normalize(); // 同じく

			// This compares the cosine of the angle between the button direction and the touch
			// direction with the threshold.
			bool isNearEnough = Vector2.Dot(buttonToCenter, touchedToCenter) > dotThreshold;

			// カプセル状の判定
			float lengthOnLine1 = Vector2.Dot(buttonCenter - new Vector2(v.x, v.y), buttonToCenter);
			float lengthOnLine2 = Vector2.Dot(touchedPoint - new Vector2(v.x, v.y), buttonToCenter);

			// The distances from the center, measured along the button direction, must differ by
			// less than the half-height.
			bool isOk = Mathf.Abs(lengthOnLine1 - lengthOnLine2) < this.tapRectHalfHeight;

			return isNearEnough && isOk;
		}

		/// <summary>
		/// Sets the threshold to the cosine of the angle between the first capturer and the
		/// midpoint toward the next button. A touch then passes the angle test only within that
		/// angle of a capturer's direction.
		/// </summary>
		private void CalculateDotThreshold()
		{
			var v = this.capturers[0].ScreenPoint;
			Vector3 c = this.camera.WorldToScreenPoint(new Vector3(this.capturersCenter.x, this.capturersCenter.y, 0));

			var centerToFirst = v - new Vector2(c.x, c.y);
			centerToFirst.Normalize();

			var v2 = (v + this.capturers[player.NumCapturersPerButton].ScreenPoint) * 0.5f;
			var centerToLine = v2 - new Vector2(c.x, c.y);
			centerToLine.Normalize();

			dotThreshold = Vector2.Dot(centerToFirst, centerToLine);
		}

		private Player player;
		private Camera camera;
		private List<GameObject> spawners;
		private BindableList<NoteCapturer> capturers;

		private Vector2 capturersCenter;

		/// <summary>
		/// Frame and tap time of the last tap that played a sound effect; both start at 0.
		/// </summary>
		private int tapSEFrameCount;
		private int tapSEMsec;

		/// <summary>
		/// Stays 0 until first computed, so the angle test accepts anything within 90 degrees.
		/// </summary>
		private float dotThreshold;

		private NoteCaptureButton buttonPrefab;
		private TransparentNoteCapturer transparentCapturerPrefab;
		private HiddenNoteCapturer hiddenCapturerPrefab;

		private LineRenderer line;
		private GameObject gameObject;
		private Engine engine;

		private float tapCircleRadius = 98f;
		private float tapRectHalfHeight = 300f;
    }
}
