/*
 * Blends laser colours and rotations from one laser animation to another over 500 ms. Run records
 * the two animations and, per emitter, how many lasers must be driven; Update then recomputes
 * every blended value and advances the clock until the time is used up, when the old animation is
 * stopped. Callers read results through GetColor, GetRotation and GetRunningLaserCount while
 * IsRunning is true, and Pause and Resume scale the clock instead of stopping Update.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
	public class LaserLightInterpolation 
	{
		private const int TimeLength = 500; // ms

		/// <summary>
		/// Elapsed blend time in milliseconds; it is reset by Run and compared against TimeLength.
		/// </summary>
		private int passedTimeCount;
		private bool active;
		private int emitterCount;

		private ILaserLightAnimation prev;
		private ILaserLightAnimation next;

		/// <summary>
		/// Per emitter, the arrays are sized by the constructor's laserCount, so neither animation
		/// may report more lasers than that.
		/// </summary>
		private InterpolationEmitter[] emitters;

		private float pauseTimeScale;

		public struct InterpolationEmitter
		{
			public UnityEngine.Color[] Color;
			public Quaternion[] Rotation;

			/// <summary>
			/// The larger of the two animations' laser counts, so lasers present in only one of
			/// them are still blended.
			/// </summary>
			public int RunningLaserCount;
		}

		public LaserLightInterpolation(int emitterCount, int laserCount)
		{
			this.emitterCount = emitterCount;
			emitters = new InterpolationEmitter[emitterCount];
			for (int i = 0; i < emitterCount; ++i)
			{
				emitters[i].Color = new Color[laserCount];
				emitters[i].Rotation = new Quaternion[laserCount];
			}
			pauseTimeScale = 1f;
		}

		public void Update()
		{
			if (!active)
			{
				return;
			}
			UpdateColorAndRotation();
			UpdatePassedTime();
		}

		public void Run(ILaserLightAnimation prev, ILaserLightAnimation next)
		{
			passedTimeCount = 0;
			active = true;
			this.prev = prev;
			this.next = next;

			for (int i = 0; i < emitterCount; ++i)
			{
				int prevCount = prev.GetLaserCount(i);
				int nextCount = next.GetLaserCount(i);

				// E.g. 3 lasers before and 5 after gives 5 running lasers; the extra two fade in.
				emitters[i].RunningLaserCount = Mathf.Max(prevCount, nextCount);
			}
		}

		/// <summary>
		/// To match with audio timing, we should control time scale
		/// cannot use Unity pause function
		/// </summary>
		public void Pause()
		{
			// With a zero scale the clock stops advancing while Update keeps writing the same
			// blend.
			pauseTimeScale = 0f;
		}
		
		/// <summary>
		/// Resume by setup timescale factor
		/// </summary>
		public void Resume()
		{
			pauseTimeScale = 1f;
		}

		#region LaserLightController access methods
		public bool IsRunning()
		{
			return active;
		}

		public int GetRunningLaserCount(int emitterIndex)
		{
			return emitters[emitterIndex].RunningLaserCount;
		}

		public Color GetColor(int  emitterIndex, int laserIndex)
		{
			return emitters[emitterIndex].Color[laserIndex];
		}

		public Quaternion GetRotation(int emitterIndex, int laserIndex)
		{
			return emitters[emitterIndex].Rotation[laserIndex];
		}
		#endregion

		private void OnFinished()
		{
			active = false;
			// When the same animation is passed as both ends, stopping it would end the animation
			// being faded to.
			if (prev != next)
			{
				prev.Stop();
			}
		}

		private void UpdateColorAndRotation()
		{
			// E.g. 250 ms gives t = 0.5; clamping keeps t at 1 once time passes the end.
			float t = ((float)passedTimeCount) / ((float)TimeLength);
			t = Mathf.Clamp01(t);
			for (int emitterIndex = 0; emitterIndex < emitterCount; ++emitterIndex)
			{
				int prevCount = prev.GetLaserCount(emitterIndex);
				int nextCount = next.GetLaserCount(emitterIndex);
				int runningCount = emitters[emitterIndex].RunningLaserCount;

				for (int laserIndex = 0; laserIndex < runningCount; ++laserIndex)
				{
					Color nowColor, nextColor;
					// A laser only in the next animation fades in from alpha 0 at its own colour;
					// one only in the previous animation fades out to alpha 0.
					if (laserIndex >= prevCount)
					{
						nextColor = nowColor = next.GetLaserColor(emitterIndex, laserIndex);
						nowColor.a = 0f;
					}
					else if (laserIndex >= nextCount)
					{
						nextColor = nowColor = prev.GetLaserColor(emitterIndex, laserIndex);
						nextColor.a = 0f;
					}
					else
					{
						nowColor = prev.GetLaserColor(emitterIndex, laserIndex);
						nextColor = next.GetLaserColor(emitterIndex, laserIndex);
					}
					emitters[emitterIndex].Color[laserIndex] = Color.Lerp(nowColor, nextColor, t);
					
					Quaternion beginRotation, endRotation;
					// Lasers present on one side only keep a fixed rotation while their alpha
					// changes.
					if (laserIndex >= prevCount)
					{
						endRotation = beginRotation = next.GetLaserRotation(emitterIndex, laserIndex);
					}
					else if (laserIndex >= nextCount)
					{
						endRotation = beginRotation = prev.GetLaserRotation(emitterIndex, laserIndex);
					}
					else
					{
						beginRotation = prev.GetLaserRotation(emitterIndex, laserIndex);
						endRotation = next.GetLaserRotation(emitterIndex, laserIndex);
					}
					emitters[emitterIndex].Rotation[laserIndex] = Quaternion.Slerp(beginRotation, endRotation, t);
				}
			}
		}

		private void UpdatePassedTime()
		{
			// Milliseconds are truncated to int, so a 16.7 ms frame adds 16; a zero pauseTimeScale
			// adds nothing.
			passedTimeCount += (int)(Time.deltaTime * 1000f * pauseTimeScale);
			if (passedTimeCount > TimeLength)
			{
				OnFinished();
			}
		}

	}
}
