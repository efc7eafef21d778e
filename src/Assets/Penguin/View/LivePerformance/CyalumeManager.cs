/*
 * Owns one Cyalume clone: Awake instantiates it from the prefab and subscribes its OnBeat to the
 * shared beat sync, and the public methods forward speed, preset, pause, resume and sound manager
 * to it, so Awake must run before any of them.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
	public class CyalumeManager : MonoBehaviour
	{
		public static readonly string GameObjectId = "CyalumeManager";

		/// <summary>
		/// 作った演出ごとにファイルを用意しておく
		/// </summary>
		[SerializeField]
		private Cyalume cyalumePrefab;

		private Cyalume cyalume;

		public void ChangeSpeed(float speed)
		{
			this.cyalume.SetSpeed(speed);
		}

		/// <summary>
		/// 定義済みのペンライトパターンを再生する
		/// </summary>
		/// <param name="motion">Motion.</param>
		public void PlayPreset(CyalumePresetMotion motion, int beatPerMotion = 2)
		{
			// Motions not listed leave the penlights as they are, and beatPerMotion is used only
			// by DuringLiveNormal.
			switch (motion) {
				case CyalumePresetMotion.BeforeLive:
					this.cyalume.PlayBeforeLiveMotion();
					break;
				case CyalumePresetMotion.DuringLiveNormal:
					this.cyalume.PlayDuringLiveNormalMotion(beatPerMotion);
					break;
				case CyalumePresetMotion.LiveClear:
					this.cyalume.PlayLiveClearMotion();
					break;
				case CyalumePresetMotion.LiveFail:
					this.cyalume.PlayLiveFailMotion();
					break;
			}
		}

		/// <summary>
		/// 再生停止
		/// </summary>
		public void Pause()
		{
			this.cyalume.Pause();
		}

		/// <summary>
		/// 再生開始
		/// </summary>
		public void Resume()
		{
			this.cyalume.Resume();
		}

		public void SetSoundManager(SoundManager soundManager)
		{
			this.cyalume.SoundManager = soundManager;
		}

		private void Awake()
		{
			this.cyalume = Object.Instantiate(this.cyalumePrefab);
			// The subscription is made once, and the clone's OnBeat ignores beats until the normal
			// live motion turns sync on.
			SingletonMonoBehaviour<Sound>.Instance.BeatSyncInstance.AddOnBeat(this.cyalume.OnBeat, 0);
		}
	}
}
