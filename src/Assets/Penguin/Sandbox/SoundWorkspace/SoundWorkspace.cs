/*
 * Inspector test bench for sound playback. Ticking play with a cue name set loads and plays that
 * cue, then restarts beat-sync recording on the new playback id. Ticking stopAll stops and unloads
 * every sound, and Awake turns off the sound system's beat-sync instance.
 */
using UnityEngine;
using Penguin.DM;

namespace Penguin.Sandbox.SoundWorkspace
{
	public class SoundWorkspace : MonoBehaviour
	{
		[SerializeField] private string cueName;
		[SerializeField] private bool play = false;
		[SerializeField] private bool stopAll = false;

		[SerializeField] private BeatSyncEditor beatSyncEditor = null;

		private void Update()
		{
			if (play && !string.IsNullOrEmpty(cueName))
			{
				var info = SoundDM.GetSoundCueInfoFromStory(cueName);
				Sound.Instance.Load(info);
				var playbackId = Sound.Instance.Play(info);

				beatSyncEditor.Reset();
				beatSyncEditor.StartRecording(playbackId, info.CueName);

				// Both flags act as one-shot buttons and are cleared after a single run.
				play = false;
			}

			if (stopAll)
			{
				Sound.Instance.StopAll(false);
				Sound.Instance.UnloadAll();
				stopAll = false;
			}
		}

		private void Awake()
		{
			Sound.Instance.BeatSyncInstance.SetEnable(false);
		}
	}
}
