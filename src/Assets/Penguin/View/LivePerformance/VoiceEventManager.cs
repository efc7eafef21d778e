/*
 * Plays character voice cues during a live. Update must be called every frame: it fires the
 * pre-music voice and then the pre-full-combo voice, once each, as the music clock passes their
 * times. The clear, full-combo and game-over voices play only when their methods are called.
 */
using Penguin.DM;
using Penguin.DM.Dbapi;

namespace Penguin.View.LivePerformance
{
	public class VoiceEventManager
	{
		private bool beforeMusicVoiceEnabled = true;
		private bool preFullComboVoiceEnabled = true;
		private int beforeMusicVoiceTime;
		private int preFullComboTime;
		/// <summary>
		/// uint.MaxValue marks that there is no playback id until the pre-full-combo voice has been
		/// started.
		/// </summary>
		private uint preFullComboVoicePlaybackId = uint.MaxValue;
		private SoundManager soundManager;
		
		public bool PreFullComboVoicePlaying
		{
			get { return Sound.Instance.IsPlaying(preFullComboVoicePlaybackId); }
		}
		
		public VoiceEventManager(SoundManager soundManager, NoteCommand[] noteCommands)
		{
			this.soundManager = soundManager;
			beforeMusicVoiceTime = Constant.LiveMusicStartTime - Constant.LiveBeforeMusicVoiceOffset;
			var firstSpawnTime = LiveLogicDM.GetFirstNoteSpawnTime;
			// If the first note spawns before the music start time, the pre-music voice moves
			// earlier by the same gap. For example, a first spawn 500 before the start moves the
			// voice 500 earlier.
			if (firstSpawnTime < Constant.LiveMusicStartTime)
			{
				beforeMusicVoiceTime -= Constant.LiveMusicStartTime - firstSpawnTime;
			}
			preFullComboTime = LiveLogicDM.PreFullComboVoiceEventTime;
		}

		private uint PlayVoice(SoundCueInfo cueInfo)
		{
			return Sound.Instance.Play(cueInfo);
		}

		public void PlayClearVoice()
		{
			PlayVoice(LiveLogicDM.CueInfoClearVoice);
		}

		public void PlayFullComboVoice()
		{
			PlayVoice(LiveLogicDM.CueInfoFullComboVoice);
		}

		public void PlayGameOverVoice()
		{
			PlayVoice(LiveLogicDM.CueInfoGameOverVoice);
		}
		
		public void Update()
		{
			CheckTimeAndPlayVoice();
		}

		private void CheckTimeAndPlayVoice()
		{
			if (beforeMusicVoiceEnabled && soundManager.CurrentMusicTime >= beforeMusicVoiceTime)
			{
				PlayVoice(LiveLogicDM.CueInfoBeforeMusicVoice);
				beforeMusicVoiceEnabled = false;
			}
			else if (preFullComboVoiceEnabled && soundManager.CurrentMusicTime >= preFullComboTime)
			{
				if (LiveLogicDM.IsFullCombo)
				{
					preFullComboVoicePlaybackId = PlayVoice(LiveLogicDM.CueInfoPreFullComboVoice);
				}
				preFullComboVoiceEnabled = false;
			}
		}
	}
}
