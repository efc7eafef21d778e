/*
 * Turns a sound script line into one of four actions (play, stop, volume or aisac), choosing a
 * delegate in the constructor and running it from Execute or ExecuteByComplement. Static
 * dictionaries shared by every instance tie a sound id to its playback id, cue info and current
 * aisac values, and track at most one running volume fade and one aisac fade coroutine per
 * category. A play command registers its id while being constructed, so stop and volume commands
 * for that id pass validation only when constructed after it. Volume and aisac changes are eased
 * frame by frame by coroutines started on the engine, and FinishedScenario empties all shared
 * state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Penguin.DM;
using Penguin.DM.Dbapi;
using Jigbox.NovelKit;
using System;

namespace Penguin.View.Story
{
	/// <summary>
	/// サウンドを再生します。
	/// </summary>
	public class AdvCommandSound : AdvCommandBase, IAdvCommandSoundResource, IAdvCommandControlComplement
	{
		#region Constants

		/// <summary>
		/// サウンドを再生するコマンド名。
		/// </summary>
		private const string CommandPlay = "play";
		/// <summary>
		/// サウンドを停止するコマンド名。
		/// </summary>
		private const string CommandStop = "stop";
		/// <summary>
		/// サウンドのボリュームを変更するコマンド名。
		/// </summary>
		private const string CommandVolume = "volume";
		/// <summary>
		/// サウンドのAisacを変更するコマンド名。
		/// </summary>
		private const string CommandAisac = "aisac";
		/// <summary>
		/// AISACのカテゴリ制御:音楽。
		/// </summary>
		private const string AisacCategoryMusic = "music";
		/// <summary>
		/// AISACのカテゴリ制御:SE。
		/// </summary>
		private const string AisacCategorySe = "se";
		/// <summary>
		/// AISACのカテゴリ制御:ボイス。
		/// </summary>
		private const string AisacCategoryVox = "vox";

		/// <summary>
		/// 後処理の中で例外的に遅延実行する、カテゴリのプレフィクス。
		/// 実質的にはBGMのみ対応する。
		/// Musicは再生PlaybackId管理から擬似的なカテゴリ別分類のために拡張情報を取得して生成した名前。
		/// </summary>
		private const string DelayExecuteIgnoreCategoryPrefix = "bgm";

		#endregion

		#region Static Values

		/// <summary>
		/// キューに紐づく<see cref="PlaybackId"/>と、キューに紐づく<see cref="PlaybackId"/>
		/// 再生、停止、ボリューム操作のために必要な値を再生中に横断的に使用する必要があるためスタティックに保持しています。
		/// </summary>
		private static Dictionary<string, uint> playbackIds;

		/// <summary>
		/// キューに紐づく<see cref="SoundCueInfo"/>
		/// 再生、停止、ボリューム操作のために必要な値を再生中に横断的に使用する必要があるためスタティックに保持しています。
		/// </summary>
		private static Dictionary<string, SoundCueInfo> cueInfos;
		/// <summary>
		/// 現在の<see cref="SoundControllId"/>のAisac値を保持するため、同様の理由のためにスタティックデータホルダーとして保持しています。
		/// </summary>
		private static Dictionary<string, float> currentAisacValues;
		/// <summary>
		/// 実行中の各カテゴリの値を変更するコルーチン。
		/// </summary>
		private static Dictionary<SoundCategory, Coroutine> runningVolumeCoroutines;
		/// <summary>
		/// 実行中の各カテゴリの<see cref="SoundControllId"/>を変更するコルーチン。
		/// </summary>
		private static Dictionary<SoundCategory, Coroutine> runningAisacCoroutines;
		#endregion

		/// <summary>
		/// コマンドパース、カテゴリに切り替えた時の<see cref="PlaybackId"/>の生成などを行います。
		/// 具体的なコマンド実行処理はこちらで指定したActionが行います。
		/// </summary>
		/// <param name="command">コマンド</param>
		public AdvCommandSound(AdvCommandBase command) : base(command)
		{
			if (Type == CommandType.ErrorCommand)
			{
				//headコマンドが default:で吸われていた場合はここでリターンする
				return;
			}

			// The shared dictionaries are created lazily by the first valid command;
			// FinishedScenario clears them, so it expects at least one command to have been
			// constructed first.
			if (playbackIds == null)
			{
				playbackIds = new Dictionary<string, uint>();
			}


			if (cueInfos == null)
			{
				cueInfos = new Dictionary<string, SoundCueInfo>();
			}

			if (currentAisacValues == null)
			{
				currentAisacValues = new Dictionary<string, float>();
			}

			if (runningVolumeCoroutines == null)
            {
				runningVolumeCoroutines = new Dictionary<SoundCategory, Coroutine>();
			}

			if (runningAisacCoroutines == null)
            {
				runningAisacCoroutines = new Dictionary<SoundCategory, Coroutine>();
			}

			// Scratch target for the TryParse checks below; the numbers are parsed again at
			// execution time.
			float outValue;

			// On a bad count no action is chosen, so executeAction stays null and Execute logs an
			// error instead of running anything.
			if (!IsValidParameterCount())
			{
				return;
			}

			switch (SoundCommand)
			{
				case CommandPlay:
					if (Param.Length != 4 && Param.Length != 5)
					{
						this.Type = CommandType.ErrorCommand;
						this.ErrorMessage = "AdvCommandSound:sound play のコマンドの引数の個数が無効です \n sound [id] play [cue name]";
						break;
					}

					// Zero is a placeholder so that later stop or volume commands for this id pass
					// their ContainsKey check, and ExecutePlay replaces it with the real playback
					// id; for example, sound a1 play cueX has four parameters and registers a1.
					playbackIds[SoundCommandId] = 0;

					cueInfos[SoundCommandId] = SoundDM.GetSoundCueInfoFromStory(SoundCommandOption1);
					executeAction = ExecutePlay;
					break;

				case CommandStop:
					// Unlike the other cases there is no break here, so the bool and id checks
					// still run and their message can replace this one; with three parameters the
					// optional flag is simply not read.
					if (Param.Length != 3 && Param.Length != 4)
					{
						this.Type = CommandType.ErrorCommand;
						this.ErrorMessage = "AdvCommandSound:sound stop のコマンドの引数の個数が無効です \n sound [id] stop [/is ignore fade time]";
					}

					bool ignoreFade;
					if (Param.Length == 4)
					{
						// The flag is only validated here; ExecuteStop parses it again.
						if (!bool.TryParse(SoundCommandOption1, out ignoreFade))
						{
							this.Type = CommandType.ErrorCommand;
							this.ErrorMessage = "AdvCommandSound:sound stop のコマンドにbool値が指定されていません \n sound [id] stop [/is ignore fade time]";
						}
					}

					if (!playbackIds.ContainsKey(SoundCommandId))
					{
						this.Type = CommandType.ErrorCommand;
						this.ErrorMessage = "AdvCommandSound:sound stop のコマンドに存在するIDが指定されていません \n sound [id] stop [/is ignore fade time]";
					}

					executeAction = ExecuteStop;
					break;

				case CommandVolume:
					if (Param.Length != 4 && Param.Length != 5)
					{
						this.Type = CommandType.ErrorCommand;
						this.ErrorMessage = "AdvCommandSound:sound volume のコマンドの引数の個数が無効です \n sound [id] volume [volume] [/fade time]";
						break;
					}

					if(!float.TryParse(SoundCommandOption1, out outValue))
                    {
						this.Type = CommandType.ErrorCommand;
						this.ErrorMessage = "AdvCommandSound:sound volume のコマンドに数値が指定されていません \n sound [id] volume [volume] [/fade time]";
					}

					// A fifth parameter is the optional fade time in seconds.
					if (Param.Length > 4)
					{
						if (!float.TryParse(SoundCommandOption2, out outValue))
						{
							this.Type = CommandType.ErrorCommand;
							this.ErrorMessage = "AdvCommandSound:sound volume のコマンドに数値が指定されていません \n sound [id] volume [volume] [/fade time]";
						}
					}

					// An id is known only if a play command using it was constructed earlier in
					// the scenario.
					if (!playbackIds.ContainsKey(SoundCommandId))
					{
						this.Type = CommandType.ErrorCommand;
						this.ErrorMessage = "AdvCommandSound:sound volume のコマンドに存在するIDが指定されていません \n sound [id] volume [volume] [/fade time]";
					}

					executeAction = ExecuteVolume;
					break;

				case CommandAisac:
					if (Param.Length != 5 && Param.Length != 6)
					{
						this.Type = CommandType.ErrorCommand;
						this.ErrorMessage = "AdvCommandSound:sound aisac のコマンドの引数の個数が無効です \n sound [id] aisac [control id] [value] [/fade time]";
						break;
					}

					// After the count check the length is at least five, so the value is always
					// checked, and the fade time at index 5 only when six parameters are given.
					if(Param.Length > 4)
					{
						if (!float.TryParse(SoundCommandOption2, out outValue))
						{
							this.Type = CommandType.ErrorCommand;
							this.ErrorMessage = "AdvCommandSound:sound aisac のコマンドに数値が指定されていません \n sound [id] aisac [control id] [value] [/fade time]";
						}
					}

					if(Param.Length > 5)
                    {
						if (!float.TryParse(SoundCommandOption3, out outValue))
						{
							this.Type = CommandType.ErrorCommand;
							this.ErrorMessage = "AdvCommandSound:sound aisac のコマンドに数値が指定されていません \n sound [id] aisac [control id] [value] [/fade time]";
						}
					}

					// Each constructed aisac command resets the stored value for its sound and
					// control pair to 1, which is the start of its fade unless another fade on the
					// same key updates it first.
					currentAisacValues[AisacKey] = 1f;
					executeAction = ExecuteAisac;
					break;

				default:
					this.Type = CommandType.ErrorCommand;
					// Any other verb leaves executeAction null.
					PeLogger.Error("AdvCommandBgm:BGMのコマンドが無効です " + SoundCommandId);
					break;
			}
		}

		public string SoundResource
		{
			get
			{
				// Only play commands expose a cue name as a resource; every other verb reports an
				// empty string.
				return SoundCommand == CommandPlay ? SoundCommandOption1 : string.Empty;
			}
		}

		/// <summary>
		/// パラメーターの最小個数。
		/// </summary>
		protected override int MinParameterCount
		{
			get
			{
				return 3;
			}
		}

		/// <summary>
		/// パラメーターの最大個数。
		/// </summary>
		protected override int MaxParameterCount
		{
			get
			{
				return 6;
			}
		}

		#region パラメーター

		/// <summary>
		/// サウンドのID判定のコマンドパラメーター。
		/// サウンドをなどを操作する際に、同一にする必要があります。
		/// カテゴリ制御の場合は<see cref="AisacCategoryMusic"/>もしくは<see cref="AisacCategorySe"/>もしくは<see cref="AisacCategoryVox"/>にすることで
		/// PlaybackIdを使わずにカテゴリを制御できるようになります。
		/// </summary>
		protected string SoundCommandId
		{
			get
			{
				return Param [1];
			}
		}

		/// <summary>
		/// サウンドの再生、停止、ボリュームを識別するコマンドパラメーター。
		/// </summary>
		protected string SoundCommand
		{
			get
			{
				return Param[2];
			}
		}

		/// <summary>
		/// サウンドの再生、停止、ボリュームを変更する対象を指定するコマンドパラメーター。
		/// </summary>
		protected string SoundCommandOption1
		{
			get
			{
				return Param[3];
			}
		}

		/// <summary>
		/// サウンドの再生、停止、ボリュームを変更する対象を指定するコマンドパラメーター。
		/// </summary>
		protected string SoundCommandOption2
		{
			get
			{
				return Param[4];
			}
		}
		
		/// <summary>
		/// サウンドの再生、停止、ボリュームを変更する対象を指定するコマンドパラメーター。
		/// </summary>
		protected string SoundCommandOption3
		{
			get
			{
				return Param[5];
			}
		}

        #endregion パラメーター
		
		/// <summary>
		/// AISACのキー。
		/// </summary>
		private string AisacKey
        {
            get
            {
				// Combines sound id and control id, so sound m1 aisac c2 0.5 gives the key m1:c2
				// and the same control on different sounds keeps separate values.
				return string.Format("{0}:{1}", SoundCommandId, SoundCommandOption1);
			}
		}
		
		/// <summary>
		/// 操作対象のカテゴリ。
		/// </summary>
		private SoundCategory Category
		{
			get
			{
				// The reserved ids music, se and vox name a category directly; any other id takes
				// the category of the cue registered by its play command, falling back to Music
				// for an id that was never played.
				switch (SoundCommandId)
				{
					case AisacCategoryMusic:
						return SoundCategory.Music;
					case AisacCategorySe:
						return SoundCategory.Se;
					case AisacCategoryVox:
						return SoundCategory.Vox;
				}

				return cueInfos.ContainsKey(SoundCommandId) ? cueInfos[this.SoundCommandId].Category : SoundCategory.Music;
			}
        }

        /// <summary>
        /// 各コマンドの処理。
        /// </summary>
        private Action<AdvMainEngine> executeAction;
		
		/// <summary>
		/// シナリオが終了した時に呼び出すメソッド。
		/// </summary>
		public static void FinishedScenario()
		{
			// Every shared dictionary is emptied so ids, playback ids and aisac values do not
			// carry into the next scenario; running coroutines are not stopped here, only
			// forgotten.
			AdvCommandSound.playbackIds.Clear();
			AdvCommandSound.cueInfos.Clear();
			AdvCommandSound.currentAisacValues.Clear();
			AdvCommandSound.runningVolumeCoroutines.Clear();
			AdvCommandSound.runningAisacCoroutines.Clear();
		}

		/// <summary>
		/// コマンド実行。
		/// </summary>
		/// <param name="engine">コマンドを実行したエンジン</param>
		public override bool Execute(AdvMainEngine engine)
		{
			// A command with no chosen action is logged rather than thrown, and the result is true
			// either way.
			if (!executeAction.NullSafeInvoke(engine))
			{
				PeLogger.Error("Bgmコマンドにエラーが発生しているため実行できませんでした。");
			}
            
			return true;
		}
		
		/// <summary>
		/// 一括実行処理用。
		/// </summary>
		/// <returns>falseならコマンド終了、trueならtextコマンドまで継続。</returns>
		public virtual bool ExecuteByComplement(AdvMainEngine engine)
		{
			switch(SoundCommand)
			{
				// Play commands whose cue name does not start with bgm are skipped and report
				// true, so batch processing continues; bgm plays and every other verb fall through
				// to Execute.
				case CommandPlay:
					//これらのBGMコマンドの再生遅延を一括で行わない
					if(!SoundCommandOption1.StartsWith(DelayExecuteIgnoreCategoryPrefix))
					{
						return true;
					}
					break;
				case CommandStop:
				case CommandVolume:
				case CommandAisac:
					//チェックしたいので指定するだけ
					break;
				default:
					//無効なら無視すればいい
					break;
			}
			// Execute always returns true, so this method does too.
			return Execute(engine);
		}

		/// <summary>
		/// 再生処理。
		/// </summary>
		/// <param name="engine">エンジン。</param>
		private void ExecutePlay(AdvMainEngine engine)
		{
			// Overwrites the constructor's placeholder with the id returned by the player, which
			// stop uses later.
			playbackIds[SoundCommandId] = Sound.Instance.Play(cueInfos[SoundCommandId]);
		}

		/// <summary>
		/// サウンドの停止。
		/// </summary>
		/// <param name="engine">エンジン。</param>
		private void ExecuteStop(AdvMainEngine engine)
		{
			bool ignoreFade = false;
			if (this.Param.Length == 4)
			{
				// A fourth parameter carries the ignore-fade flag validated in the constructor.
				ignoreFade = bool.Parse(this.SoundCommandOption1);
			}
            
            
			Sound.Instance.Stop(playbackIds[this.SoundCommandId], ignoreFade);
		}

		/// <summary>
		/// サウンドボリューム変更。
		/// </summary>
		/// <param name="engine">エンジン。</param>
		private void ExecuteVolume(AdvMainEngine engine)
		{
			//コルーチンが実行されていたら止める
			if(runningVolumeCoroutines.ContainsKey(Category))
            {
				// Only one volume fade per category runs at a time, so a new command cancels the
				// previous one and starts from whatever volume it left behind.
				engine.StopCoroutine(runningVolumeCoroutines[Category]);
				runningVolumeCoroutines.Remove(Category);
			}

			float startValue = Sound.Instance.GetDefaultVolume(Category);
			float currentValue = Sound.Instance.GetVolume(Category);
			// The given value scales the category's default volume: with a default of 0.8 and a
			// value of 0.5, the fade goes from the current volume to 0.4.
			float endValue = float.Parse(SoundCommandOption1);
			//必須ではないので、オプションパラメーターの数+1の要素番号を参照する
			float time = Param.Length > 4 ? float.Parse(SoundCommandOption2) : 0;

			//実行中のコルーチンとして登録
			runningVolumeCoroutines.Add(Category, engine.StartCoroutine(ExecuteVolumeRoutine(time, currentValue, startValue * endValue)));
		}

        /// <summary>
        /// ボリューム変更の処理を行うコルーチン。
        /// </summary>
        /// <param name="endValue">クロスフェード終了位置。</param>
        private IEnumerator ExecuteVolumeRoutine(float time, float startValue, float endValue)
		{
			// With a time of zero the loop never runs, so the end value is applied at once and the
			// division by time is never reached.
			var startTime = Time.timeSinceLevelLoad;
			var endTime = startTime + time;
			while (Time.timeSinceLevelLoad < endTime)
			{
				// Progress is elapsed time over total time, so 1 second into a 2 second fade gives
				// 0.5, the midpoint; Mathf.Lerp clamps it to the range 0 to 1.
				float progress = (Time.timeSinceLevelLoad - startTime) / time;
				SingletonMonoBehaviour<AdvPenguinSoundManager>.Instance.SafetySetVolume(Category, Mathf.Lerp(startValue, endValue, progress));
				yield return new WaitForEndOfFrame();
			}

			SingletonMonoBehaviour<AdvPenguinSoundManager>.Instance.SafetySetVolume(Category, endValue);

			yield return new WaitForEndOfFrame();
			// The entry is removed here only after a normal finish; a cancelled coroutine is
			// removed by the command that stopped it.
			runningVolumeCoroutines.Remove(Category);
		}

		/// <summary>
		/// Aisac変更処理。
		/// </summary>
		/// <param name="engine">エンジン。</param>
		private void ExecuteAisac(AdvMainEngine engine)
		{
			//コルーチンが実行されていたら止める
			if (runningAisacCoroutines.ContainsKey(Category))
            {
				// Aisac fades are tracked per category, not per control, so a fade on any control
				// in the same category cancels one already running.
				engine.StopCoroutine(runningAisacCoroutines[Category]);
				runningAisacCoroutines.Remove(Category);
			}

			//Aisac値は0～1に収める
			float endValue = Mathf.Clamp01(float.Parse(SoundCommandOption2));
			// The optional sixth parameter is the fade time; without it the value is applied at
			// once.
			float time = Param.Length > 5 ? float.Parse(SoundCommandOption3) : 0;
			//実行中のコルーチンとして登録
			runningAisacCoroutines.Add(Category, engine.StartCoroutine(ExecuteAisacRoutine(SoundCommandOption1, time, currentAisacValues[AisacKey], endValue)));
		}

        /// <summary>
        /// Aisac変更の処理を行うコルーチン。
        /// </summary>
        /// <param name="endValue">クロスフェード終了位置。</param>
        private IEnumerator ExecuteAisacRoutine(string controllId, float time, float startValue, float endValue)
		{
			var startTime = Time.timeSinceLevelLoad;
			var endTime = startTime + time;
			// True when the id names a category directly, in which case values go to the whole
			// category rather than through SafetySetAisac.
			var isCategoryControll = SoundCommandId == AisacCategoryMusic || SoundCommandId == AisacCategorySe || SoundCommandId == AisacCategoryVox;
			// The control is registered with the category before any value is set.
			SingletonMonoBehaviour<AdvPenguinSoundManager>.Instance.AddCategoryAisac(Category, SoundCommandOption1);
			while (Time.timeSinceLevelLoad < endTime)
			{
				float progress = (Time.timeSinceLevelLoad - startTime) / time;
				// The stored value is updated every frame, so a fade cancelled midway leaves its
				// last applied value as the start of the next fade on that key.
				currentAisacValues[AisacKey] = Mathf.Lerp(startValue, endValue, progress);

				if(isCategoryControll)
				{
					SingletonMonoBehaviour<AdvPenguinSoundManager>.Instance.SafetySetAisacForCategory(Category, controllId, currentAisacValues[AisacKey]);
				}
				else
                {
					SingletonMonoBehaviour<AdvPenguinSoundManager>.Instance.SafetySetAisac(Category, controllId, currentAisacValues[AisacKey]);
				}

				yield return new WaitForEndOfFrame();
			}

			// Setting the exact end value after the loop covers a final frame whose progress fell
			// short of 1, and zero-length fades.
			currentAisacValues[AisacKey] = endValue;

			if (isCategoryControll)
			{
				SingletonMonoBehaviour<AdvPenguinSoundManager>.Instance.SafetySetAisacForCategory(Category, controllId, currentAisacValues[AisacKey]);
			}
			else
			{
				SingletonMonoBehaviour<AdvPenguinSoundManager>.Instance.SafetySetAisac(Category, controllId, currentAisacValues[AisacKey]);
			}

			yield return new WaitForEndOfFrame();
			// As with volume, only a fade that finishes normally removes its own entry.
			runningAisacCoroutines.Remove(Category);
		}
	}
}
