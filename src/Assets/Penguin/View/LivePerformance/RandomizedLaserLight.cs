/*
 * Drives one laser beam whose angle wanders between random targets inside a fan around a base
 * direction, and whose color is faded and blinked over time. Play stores the timing and range
 * settings, picks a color from the table using the emitter's running ColorIndex, and sets a first
 * target. The caller then invokes Update once per frame and reads GetRandomizedCurrentAngle and
 * GetCurrentColor. Elapsed time is counted in whole milliseconds and scaled by pauseTimeScale, so
 * Pause freezes the delay, the motion and the lifetime together. Once the lifetime runs out the
 * laser replays itself with no delay and the next color.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
	public class RandomizedLaser
  {
		/// <summary>
		/// The base angle and mirroring are fixed per instance; Play can later change only the
		/// offset and range around that base.
		/// </summary>
		public RandomizedLaser(bool mirror, float zeroAngle, RandomizedEmitter emitter)
		{
			this.mirror = mirror;
			this.zeroAngle = zeroAngle;
			this.emitter = emitter;
			pauseTimeScale = 1;
		}

		/// <summary>
		/// lifeTime and delay are in milliseconds, while blinkTime comes in seconds and is stored
		/// as milliseconds. Because currentAngle starts equal to targetAngle, the first moving
		/// Update at once picks a fresh target.
		/// </summary>
		public void Play(float offset, float range, float speedLimit, Color[] colorTable, int lifeTime, int delay, float blinkTime)
		{
			angleOffset = offset;
			angleRange = range;
			angularSpeedLimit = speedLimit;
			this.delay = delay;
			this.lifeTime = lifeTime;
			this.blinkTime = (int)(blinkTime * 1000.0f);
			this.colorTable = colorTable;

			DecideLightColor();
			RandomizeTargetAngle();
			currentAngle = targetAngle;
			active = true;
			passedTimeCount = 0;
			prePassedTimeCount = 0;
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
				// During the delay the beam stays fully transparent. The countdown uses the same
				// scaled millisecond step as the elapsed-time counter.
				delay -= (int)(Time.deltaTime * 1000 * pauseTimeScale);
				return;
			}
			// Targets are only re-rolled once the beam is within 1 degree of the current one, so
			// the beam keeps sweeping from target to target.
			if (NearEnough (currentAngle, targetAngle)) 
			{
				RandomizeTargetAngle ();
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
				angle = MirrorAngle(angle);
			}
			return angle;
		}

		public Color GetCurrentColor()
		{
			return currentColor;
		}

		/// <summary>
		/// Reflects about the 90° line, for example 30 becomes 150.
		/// </summary>
		public float MirrorAngle(float angle)
		{
			return (180.0f - angle);
		}

		private bool NearEnough( float f0 , float f1 )
		{
			return Mathf.Abs( f0 - f1 ) < 1.0f;
		}

		private void RandomizeTargetAngle()
		{
			float zero = zeroAngle + angleOffset;
			// With zeroAngle 90, offset 0 and range 60, the target is drawn from [60, 120] and
			// then wrapped into [0, 360).
			float randAngle = Random.Range(zero - angleRange * 0.5f, zero + angleRange * 0.5f);
			targetAngle = Mathf.Repeat(randAngle, 360);
		}

		private void UpdateCurrentAngle()
		{
			// DeltaAngle takes the shorter way round, so a move from 350 to 10 goes +20 rather
			// than -340.
			float diff = Mathf.DeltaAngle(currentAngle, targetAngle);
			float deltaAngle = diff * 0.08f;

			float limitDegreePerFrame = angularSpeedLimit / 60.0f;
			// The easing step of 8% is capped at angularSpeedLimit/60 degrees per call. For
			// example, a difference of 50 gives a step of 4, and a limit of 120 caps it at 2.
			deltaAngle = Mathf.Clamp(deltaAngle, -limitDegreePerFrame, limitDegreePerFrame);
			deltaAngle *= pauseTimeScale;
			currentAngle += deltaAngle;
			currentAngle = Mathf.Repeat(currentAngle, 360);
		}

		private void UpdateCurrentColor()
		{
			Color color = lightColor;
			if (IsPlaying() == false || 0 < delay)
			{
				color.a = 0.0f;
			}
			// The fade lasts a quarter of the lifetime, capped at 500 ms. A 1000 ms life fades
			// over 250 ms, so with 100 ms left alpha is 0.4.
			if (0 < lifeTime)
			{
				float disappearTime = lifeTime * DisappearTimePerLifeTime;
				disappearTime = Mathf.Min(disappearTime, DisappearTimeLimit);

				float leftTime = (lifeTime - passedTimeCount);
				float alpha = (leftTime / disappearTime);
				alpha = Mathf.Clamp01(alpha);
				color.a *= alpha;
			}
			// The alpha drops to BlinkAlpha only on the update whose elapsed time crosses a
			// multiple of blinkTime. With 200 ms, going from 190 to 206 crosses one.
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
			// Replay calls Play with delay 0, which restarts the timers and takes the next color.
			if (0 < lifeTime && lifeTime < passedTimeCount)
			{
				Stop();
				Replay();
			}
		}

		private void Replay()
		{
			Play(angleOffset, angleRange, angularSpeedLimit, colorTable, lifeTime, 0, blinkTime / 1000.0f);
		}

		private void DecideLightColor()
		{
			if (0 < colorTable.Length)
			{
				// Each Play call advances the emitter's counter, so lasers sharing an emitter step
				// through the table in turn. An empty table yields Color.clear.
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

		private float targetAngle;
		private float currentAngle;

		private bool mirror;
		private float zeroAngle;
		private float angleRange;
		private float angularSpeedLimit;
		private float angleOffset;
		private Color[] colorTable;
		private Color lightColor;
		private Color currentColor;

		private bool active;
		private int delay;
		private int lifeTime;
		private int blinkTime;
		private int passedTimeCount;
		private int prePassedTimeCount;
		private int disappearTime;

		private float pauseTimeScale;

		private RandomizedEmitter emitter;
  }
}
