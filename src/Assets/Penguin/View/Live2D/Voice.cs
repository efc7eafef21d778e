/*
 * Plays an idol's voice cue and drives the model's mouth-open parameter from either the voice's
 * audio level or motion values. Play looks up the cue, raises the start and end events, and stores
 * the lip sizes and threshold overrides for that voice. UpdateLipSync reads the playing voice's
 * spectrum level, compares it with the two previous samples and sends open commands to a
 * LipSyncStateMachine that is given this instance. SetLipSyncParameter writes the final mouth
 * value, scaled by the mouth size ratio and, when mouth motion is on, by the latest animation
 * value.
 */
using System;
using Penguin.DM;

namespace Penguin.View.Live2D
{
	public class Voice
    {
		private static readonly string MouthParameter = "Parameter/PARAM_MOUTH_OPEN_Y";

		/// <summary>
		/// Derived from the current cue; when empty, UpdateLipSync stops before reading any audio.
		/// </summary>
		private string idolName;
		private IdolVoicePlayer player;
		private IdolModel idolModel;
		private LipSyncStateMachine lipSyncMachine;
		private LipSyncConfig lipSyncConfig;
		/// <summary>
		/// Set from the last played voice; while null, the thresholds come from lipSyncConfig.
		/// </summary>
		private LipSyncParam overrideParam;
		private bool mouthMotionEnabled = false;
		private float animationValue = 0;
		private bool lipSyncEnabled = false;
		private float mouthSizeRatio = 0;


		private float lipFullSize;
		private float lipHalfSize;

		/// <summary>
		/// The two previous amplitudes, older first, used to tell whether the level is rising or
		/// falling.
		/// </summary>
		private float spectrumSample01;
		private float spectrumSample02;

		/// <summary>
		/// ボイス開始時に呼ばれる.
		/// </summary>
		public event Action<SoundCueInfo> OnVoiceStart;

		/// <summary>
		/// ボイス開終了時に呼ばれる.
		/// </summary>
		public event Action<SoundCueInfo> OnVoiceEnd;

		public float LipFullSize
        {
            get { return lipFullSize; }
        }

        public float LipHalfSize
        {
            get { return lipHalfSize; }
        }

		/// <summary>
		/// ボイス再生を有効にするかどうか.
		/// </summary>
		public bool EnableVoice
        {
            get; set;
        }

        private float SilenceThreshold
        {
            get { return this.overrideParam != null ? this.overrideParam.SilenceThreshold : this.lipSyncConfig.Parameter.SilenceThreshold; }
        }

        private float SamplingThreshold
        {
            get { return this.overrideParam != null ? this.overrideParam.SamplingThreshold : this.lipSyncConfig.Parameter.SamplingThreshold; }
        }

        private float FullOpenAmplitudeLine
        {
            get { return this.overrideParam != null ? this.overrideParam.FullOpenAmplitudeLine : this.lipSyncConfig.Parameter.FullOpenAmplitudeLine; }
        }

        public Voice(IdolModel idolModel, LipSyncConfig config)
        {
			this.EnableVoice = true;
			this.idolModel = idolModel;
			// Takes the shared player of the voice category; the as cast gives null if that player
			// is not an IdolVoicePlayer.
			this.player = Sound.Instance.GetPlayer(DM.Dbapi.SoundCategory.Vox) as IdolVoicePlayer;
			this.lipSyncMachine = new LipSyncStateMachine( this );
			this.lipSyncConfig = config;
		}
		
		/// <summary>
		/// ボイスを再生する.
		/// </summary>
		/// <param name="voiceEvent">ボイスイベント.</param>
		public void Play(VoiceEvent voiceEvent)
        {
			var soundCue = SoundDM.GetSoundCueInfoFromLive2D( voiceEvent.VoiceMotion);
			// The start event fires even when voice is disabled.
			OnVoiceStart.NullSafeInvoke(soundCue);

			// ミュートなら終了したかのようにイベントを返す
			if( !this.EnableVoice )
			{
				// While muted, the end event follows at once, and the lip sizes, overrides and
				// idolName keep their previous values.
				OnVoiceEnd.NullSafeInvoke(soundCue);
				return;
			}

			var ratio = voiceEvent.VoiceMotion.LipSizeRatio;
            // Lip sizes scale with the per-voice ratio: a full base size of 1 and a ratio of 0.8
            // give 0.8.
            this.lipFullSize = lipSyncConfig.LipFullOpenBaseSize * ratio;
            this.lipHalfSize = lipSyncConfig.LipHalfOpenBaseSize * ratio;
			this.overrideParam = voiceEvent.VoiceMotion.OverrideParam;
			// Reset after overrideParam is set, so the second sample takes this voice's silence
			// threshold.
			this.ResetSpectrumSamples();
			Sound.Instance.Play(soundCue, (cueInfo) =>
            {
                // The end event gets the cue info handed to the playback completion callback.
                OnVoiceEnd.NullSafeInvoke(cueInfo);
            } );

            if( soundCue == null ) this.idolName = string.Empty;
            else this.idolName = IdolVoicePlayer.GetIdolName(soundCue.CueName);
        }

        public void Reset()
        {
            this.EnableVoice = true;
        }

        /// <summary>
        /// モーションにかける口のサイズ.
        /// </summary>
        /// <param name="ratio">Ratio.</param>
        public void SetMouthSizeRatio(float ratio)
        {
            this.mouthSizeRatio = ratio;
        }

        /// <summary>
        /// 口形状のアニメーション有り無し
        /// </summary>
        /// <param name="lipSync">LipSync</param>
        /// <param name="motion">Motion</param>
        public void SetMouthAnimationEnabled(bool lipSync, bool motion = false)
        {
            // Turning lip sync off stops the state machine; turning it on needs no extra step.
            if( this.lipSyncEnabled && !lipSync )
            {
                this.lipSyncMachine.StopLipSync();
            }

            this.lipSyncEnabled = lipSync;
            this.mouthMotionEnabled = motion;
        }

        /// <summary>
        /// モーションの値を口に適用する場合、ここでセットされた値が掛けられる.
        /// </summary>
        /// <param name="value">Value.</param>
        public void ApplyAnimationValue(float value)
        {
            this.animationValue = value;
        }

        public void UpdateLipSync()
        {
            if ( !this.lipSyncEnabled )
            {
                // Without lip sync the mouth follows motion: passing 1 makes SetLipSyncParameter
                // write mouthSizeRatio times the animation value, and passing 0 closes it when
                // mouth motion is off.
                SetLipSyncParameter(this.mouthMotionEnabled ? 1.0f : 0);
                return;
            }

            if(string.IsNullOrEmpty(this.idolName)) return;

			if( player.IsPlaying(this.idolName) )
			{
				// Level from the spectrum, scaled by the config; below the silence threshold the
				// state machine exits and sampling restarts.
				float amplitude = player.GetSpectureLevel0(this.idolName) * lipSyncConfig.AmplitudeScale;
                if( amplitude < this.SilenceThreshold )
				{
					lipSyncMachine.Exit();
					ResetSpectrumSamples();
					return;
				}

                bool isHalfOpen = amplitude < this.FullOpenAmplitudeLine;
                bool isChanged = true;

                if( spectrumSample01 < spectrumSample02 && spectrumSample02 < amplitude )
				{
					if(isHalfOpen) lipSyncMachine.MoveNext( LipCommand.ToHalf, false );
					else lipSyncMachine.MoveNext( LipCommand.ToFull, false );
				}
                else if (spectrumSample01 > spectrumSample02 && spectrumSample02 > amplitude)
				{
					if(isHalfOpen) lipSyncMachine.MoveNext( LipCommand.ToHalf, false );
				}
				else if( spectrumSample01 > spectrumSample02 && spectrumSample02 < amplitude )
				{
                    if ( UnityEngine.Mathf.Abs( spectrumSample02 - amplitude ) > this.SamplingThreshold )
					{
						if(isHalfOpen) lipSyncMachine.MoveNext( LipCommand.ToHalf );
						else lipSyncMachine.MoveNext( LipCommand.ToFull );
					}
					else isChanged = false;
				}

                // A small rebound keeps the old samples, so the next frame still compares against
                // the dip; other patterns, such as a peak, send no command but still shift the
                // samples.
                if ( isChanged )
				{
					spectrumSample01 = spectrumSample02;
					spectrumSample02 = amplitude;
				}
            }
			else
			{
				// Voice not playing: the state machine exits and the samples reset.
				lipSyncMachine.Exit();
				ResetSpectrumSamples();
            }
        }

        /// <summary>
        /// LipSyncに適用するパラメータを変更する.
        /// </summary>
        /// <param name="value">適応する値.</param>
        public void SetLipSyncParameter(float value)
        {
            // Models without the mouth parameter are left untouched.
            if (!this.idolModel.ParametersDict.ContainsKey(MouthParameter)) return;

            value *= this.mouthSizeRatio;

            // Value 1, mouthSizeRatio 0.5 and animationValue 0.6 with mouth motion on give 0.3.
            var result = (this.mouthMotionEnabled) ? value * animationValue : value;

            this.idolModel.ParametersDict[MouthParameter].Value = result;
            // The clamped animation value reaches the state machine only while lip sync is off.
            if( this.lipSyncEnabled ) return;

            // ここで口パク以外の時のサイズを再生しているだけ.
            this.lipSyncMachine.SyncLipSize(UnityEngine.Mathf.Clamp01(animationValue));
        }

        private void ResetSpectrumSamples()
        {
            this.spectrumSample01 = 0;
            // With the first sample at 0 and the second at the silence threshold, any first
            // amplitude above the threshold reads as rising and opens the mouth.
            this.spectrumSample02 = this.SilenceThreshold;
        }
    }
}
