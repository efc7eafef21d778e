/*
 * Drives one laser beam that swings back and forth at a steady speed between the two edges of a
 * fan around a base direction. Its color fades and blinks by the same rules as the randomized
 * laser. Play fixes the edges and derives the time for one full out-and-back cycle, and Update
 * maps the scaled elapsed milliseconds onto a position in that cycle. When lifeTime runs out, the
 * laser restarts itself with no delay and takes the next color from the emitter's ColorIndex.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
	public class RoundTrip
  {

		public RoundTrip(bool mirror, float zeroAngle, RoundTripEmitter emitter)
		{
			this.mirror = mirror;
			this.zeroAngle = zeroAngle;
			this.emitter = emitter;
			pauseTimeScale = 1;
		}

		/// <summary>
		/// angularSpeed is in degrees per second, lifeTime and delay are in milliseconds, and
		/// blinkTime is in seconds.
		/// </summary>
		public void Play(float offset, float range, float angularSpeed, Color[] colorTable, int lifeTime, int delay, float blinkTime)
		{
			angleOffset = offset;
			angleRange = range;
			this.angularSpeed = angularSpeed;
			this.delay = delay;
			this.lifeTime = lifeTime;
			this.blinkTime = (int)(blinkTime * 1000.0f);
			this.colorTable = colorTable;

			DecideLightColor();
			// The sweep starts at the lower edge, which matches the cycle position 0 used by
			// UpdateCurrentAngle.
			currentAngle = zeroAngle + angleOffset - angleRange * 0.5f;
			if (angularSpeed == 0)
			{
				roundTripTime = 0;
			}
			else
			{
				// The time is for one direction, doubled for the return. For example, a range of
				// 60 at 30 deg/s takes 2000 ms each way, giving 4000 ms. If the one-way time
				// truncates below 1 ms, it becomes 0 and the beam stays still.
				roundTripTime = (int)((angleRange / angularSpeed) * 1000.0f);
				roundTripTime *= 2;
			}


			active = true;
			passedTimeCount = 0;
			prePassedTimeCount = 0;

			lowerAngle = zeroAngle + angleOffset - angleRange * 0.5f;
			upperAngle = zeroAngle + angleOffset + angleRange * 0.5f;
		}

		public void Stop()
		{
			active = false;
		}

		public void Pause()
		{
			pauseTimeScale = 0;
		}

		public void Resume()
		{
			pauseTimeScale = 1;
		}

		public bool IsPlaying()
		{
			return active;
		}

		public void Update()
		{
			if (IsPlaying() == false) return;
			if (delay > 0)
			{
				UpdateCurrentColor();
				// Unlike the elapsed counter, the delay countdown does not move the beam, so the
				// sweep starts at the lower edge once the delay ends.
				delay -= (int)(Time.deltaTime * 1000 * pauseTimeScale);
				return;
			}
			UpdateCurrentAngle();
			UpdateCurrentColor();
			UpdatePassedTime();
			ReplayByLifeTime();
		}

		public float GetRandomizedCurrentAngle()
		{
			float angle = currentAngle;
			if (mirror)
			{
				// Same reflection about 90° as MirrorAngle.
				angle = 180.0f - angle;
			}
			return angle;
		}

		public Color GetCurrentColor()
		{
			return currentColor;
		}

		public float MirrorAngle(float angle)
		{
			return (180.0f - angle);
		}


		private void UpdateCurrentAngle()
		{
			// A zero cycle time holds the beam at the centre of the fan and avoids the modulo by
			// zero below.
			if (roundTripTime == 0)
			{
				currentAngle = zeroAngle + angleOffset;
				return;
			}
			int repeatTime = passedTimeCount % roundTripTime;
			// Elapsed time is folded into one cycle and then turned into a fraction from 0 up to
			// 1.
			float percentage = repeatTime / (float)roundTripTime;
			// 0~0.5のリピートなので2倍して０から1にへ変化させる
			percentage = 1.0f - 2 * Mathf.Abs(0.5f - percentage);

			// The triangle fold gives 0 → lower edge, 0.25 → middle, 0.5 → upper edge and 0.75 →
			// middle again.
			float newAngle = Mathf.Lerp(lowerAngle, upperAngle, percentage);
			currentAngle = newAngle;
		}

		private void UpdateCurrentColor()
		{
			Color color = lightColor;
			if (IsPlaying() == false || 0 < delay)
			{
				color.a = 0.0f;
			}
			if (0 < lifeTime)
			{
				// The fade covers a quarter of the lifetime, capped at 500 ms. With a 4000 ms
				// life, the 1000 ms quarter is capped to 500, so alpha reaches 0.5 with 250 ms
				// left.
				float disappearTime = lifeTime * DisappearTimePerLifeTime;
				disappearTime = Mathf.Min(disappearTime, DisappearTimeLimit);

				float leftTime = (lifeTime - passedTimeCount);
				float alpha = (leftTime / disappearTime);
				alpha = Mathf.Clamp01(alpha);
				color.a *= alpha;
			}
			// The beam is blanked on each update where elapsed time crosses a multiple of
			// blinkTime, as in the randomized laser.
			if (0 < blinkTime && passedTimeCount / blinkTime != prePassedTimeCount / blinkTime)
			{
				color.a *= BlinkAlpha;
			}
			currentColor = color;
		}

		private void UpdatePassedTime()
		{
			prePassedTimeCount = passedTimeCount;
			passedTimeCount += (int)(Time.deltaTime * 1000 * pauseTimeScale);
		}

		private void ReplayByLifeTime()
		{
			// After a replay, passedTimeCount is back to 0, so the sweep starts again from the
			// lower edge.
			if (0 < lifeTime && lifeTime < passedTimeCount)
			{
				Stop();
				Replay();
			}
		}

		private void Replay()
		{
			Play(angleOffset, angleRange, angularSpeed, colorTable, lifeTime, 0, blinkTime / 1000.0f);
		}

		private void DecideLightColor()
		{
			if (0 < colorTable.Length)
			{
				// Wraps the shared counter onto the table, so index 7 with 3 colors picks entry 1.
				int index = emitter.ColorIndex % colorTable.Length;
				lightColor = colorTable[index];
				emitter.ColorIndex++;
				return;
			}
			lightColor = Color.clear;
		}


		private const float CompareThreshold = 1.0f;
		private const float ApproachCoefficient = 0.08f;
		private const int DisappearTimeLimit = 500;
		private const float DisappearTimePerLifeTime = 0.25f;
		private const float BlinkAlpha = 0.0f;

		private float currentAngle;

		private bool mirror;
		private float zeroAngle;
		private float angleRange;
		private float angleOffset;
		private Color[] colorTable;
		private Color lightColor;
		private Color currentColor;

		private float angularSpeed;
		private bool active;
		private int delay;
		private int lifeTime;
		private int blinkTime;
		private int passedTimeCount;
		private int prePassedTimeCount;
		private int disappearTime;

		private int roundTripTime;
		private float lowerAngle;
		private float upperAngle;

		private float pauseTimeScale;


		private RoundTripEmitter emitter;
  }
}
