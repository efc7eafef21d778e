/*
 * Groups the lasers of one randomized emitter. The constructor creates laserCount lasers sharing
 * the mirror flag, the zero angle and a reference back to this emitter. Play starts the first
 * MaxNumber lasers with staggered delays and stops the rest. Pause, Resume and UpdateAllLasers
 * pass through to every laser.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
  public class RandomizedEmitter
  {
    public RandomizedEmitter( int laserCount, bool mirror, float zeroAngle)
		{
			this.mirror = mirror;
			Lasers = new RandomizedLaser[laserCount];
			for (int i = 0; i < laserCount; i++)
			{
				Lasers[i] = new RandomizedLaser(mirror, zeroAngle, this);
			}
		}

		public RandomizedLaser[] Lasers
		{
			get;
			set;
		}
		public int ColorIndex
		{
			get;
			set;
		}
	
		public void Play(LaserLightRandomParameter param, SeparateLaserLightRandomParameter separateParam)
		{
			// ColorIndex is reset on every Play.
			ColorIndex = 0;
			for (int i = 0; i < separateParam.MaxNumber; i++)
			{
				var laser = Lasers[i];
				// The start delay grows with the index. With a 100 ms delay, laser 2 waits 200 ms.
				// MaxNumber must not exceed Lasers.Length.
				laser.Play(separateParam.AngleOffset, param.Angle, param.Speed, separateParam.ColorTable, param.GetLifetimeInMsec(), param.GetDelayInMsec() * i, param.BlinkSpeed);
			}

			// Lasers beyond MaxNumber are stopped, so a smaller MaxNumber turns off lasers left
			// over from an earlier Play.
			for (int i = separateParam.MaxNumber; i < Lasers.Length; ++i)
			{
				var laser = Lasers[i];
				laser.Stop();
			}
		}

		public void Pause()
		{
			for (int i = 0; i < Lasers.Length; ++i)
			{
				var laser = Lasers[i];
				laser.Pause();
			}
		}

		public void Resume()
		{
			for (int i = 0; i < Lasers.Length; ++i)
			{
				var laser = Lasers[i];
				laser.Resume();
			}
		}

		public void UpdateAllLasers()
		{
			for (int i = 0; i < Lasers.Length; i++)
			{
				Lasers[i].Update();
			}
		}

		/// <summary>
		/// True when any laser is playing; false when there are no lasers.
		/// </summary>
		public bool IsPlaying()
		{
			for (int i = 0; i < Lasers.Length; ++i)
			{
				if (Lasers[i].IsPlaying())
				{
					return true;
				}
			}
			return false;
		}

		private bool mirror;
  }
}
