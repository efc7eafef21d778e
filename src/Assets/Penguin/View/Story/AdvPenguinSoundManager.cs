/*
 * Connects the NovelKit sound interface to the game's `Sound` singleton. Cue names are turned into
 * cue info through `SoundDM`, and names starting with "VM:" are looked up as voice-motion ids.
 * Callbacks are stored by key and run once, either when `EndLive2dVoice` reports that cue or when
 * `StopVoice` flushes them all. Category AISAC changes are recorded so `ResetCategoryAisac` can
 * put them back later. The `SafetySet` methods only pass volume and AISAC commands through while
 * `IsCommandControllable` is true.
 */
using Jackpot;
using System;
using System.Collections.Generic;

namespace Penguin.View.Story
{
	/// <summary>
	/// NovelKit用Sound制御マネージャー
	/// </summary>
	public class AdvPenguinSoundManager : SingletonMonoBehaviour<AdvPenguinSoundManager>, Jigbox.NovelKit.IAdvSoundManager
	{
		/// <summary>
		/// サウンド再生終了時のコールバック。これはLive2Dの描画用。
		/// </summary>
		private Dictionary<string, System.Action> voiceEndCallbacks = new Dictionary<string, Action>();

		/// <summary>
		/// localでカテゴリの音量を小さくしている設定されたカテゴリたち
		/// </summary>
		private List<Jackpot.Tuple<Penguin.DM.Dbapi.SoundCategory, string>> aisacCategoryChanges = new List<Jackpot.Tuple<Penguin.DM.Dbapi.SoundCategory, string>>();

		/// <summary>
		/// This field has no initializer, so it is 0f, and `ResetCategoryAisac` writes 0 to every
		/// recorded category AISAC.
		/// </summary>
		private static readonly float DefaultCategoryAisacValue;

		/// <summary>
		/// 生声のキュー名の接頭語定義
		/// </summary>
		public static readonly string VoiceMotionPrefix = "VM:";

		/// <summary>
		/// トーク後のサウンド再生を抑制するかどうか
		/// 会話の途中に呼び出されるvoice再生への対応
		/// </summary>
		public bool EnableRepeatVoice { get; set; }

		/// <summary>
		/// The getter is private and the value starts false, so the `SafetySet` methods do nothing
		/// until a caller sets it to true.
		/// </summary>
		public bool IsCommandControllable { private get; set; }

        protected override void OnAwake()
	    {
			// Cross-fade is turned on only for the Music category.
			SingletonMonoBehaviour<Sound>.Instance.SetCrossFadeOn(Penguin.DM.Dbapi.SoundCategory.Music);
			EnableRepeatVoice = true;
		}

	    /// <summary>
	    /// 音の再生
	    /// </summary>
	    /// <param name="sound"></param>
	    public void Post(string sound)
	    {
		    // For example, "VM:abc" has its three prefix characters removed, and "abc" is resolved
		    // as a voice-motion id; any other name is resolved as a story cue.
		    if (sound.StartsWith (VoiceMotionPrefix))
		    {
				SingletonMonoBehaviour<Sound>.Instance.Play (Penguin.DM.SoundDM.GetSoundCueInfoFromVoiceMotionId(sound.Remove (0, VoiceMotionPrefix.Length)));
		    }
		    else
		    {
				SingletonMonoBehaviour<Sound>.Instance.Play(Penguin.DM.SoundDM.GetSoundCueInfoFromStory(sound));
		    }
	    }

		/// <summary>
		/// サウンド再生。再生中は外部からStopされることはなく、再生終了後またはForceStopの際に終了を知らせるエンドコールバックを登録できる
		/// </summary>
		/// <param name="sound">Sound.</param>
		/// <param name="endCallback">End callback. 再生終了後またはForceStopの際に終了を知らせるコールバック</param>
		public void Post (string sound, System.Action endCallback, System.Action markerCallback)
		{
			// `endCallback` is called directly when the cue ends, so it must be non-null here,
			// unlike the keyed callbacks, which go through `NullSafeInvoke`.
			SingletonMonoBehaviour<Penguin.Sound>.Instance.Play (
				Penguin.DM.SoundDM.GetSoundCueInfoFromStory (sound),
				(cueName) => 
				{
					endCallback ();
				});
		}

	    /// <summary>
	    /// Voice停止
	    /// </summary>
	    public void StopVoice()
	    {
		    // After stopping the Vox category, every pending keyed callback fires and the
		    // dictionary is emptied, so a callback never runs twice through `StopVoice` and
		    // `EndLive2dVoice`.
		    SingletonMonoBehaviour<Sound>.Instance.Stop(Penguin.DM.Dbapi.SoundCategory.Vox, false);
			foreach (var callback in this.voiceEndCallbacks.Values)
			{
				callback.NullSafeInvoke ();
			}
			voiceEndCallbacks.Clear ();
		}

		/// <summary>
		/// 通常のSound再生終了時のコールバックを登録
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="endCallback">End callback.</param>
		public void AddEndCallback(string key, System.Action endCallback)
		{
			// `Dictionary.Add` throws on a duplicate key, so one key cannot be registered twice
			// until its callback has fired. The key is later matched against a cue name.
			this.voiceEndCallbacks.Add (key, endCallback);
		}

		/// <summary>
		/// Voiceの再生終了を受け取る
		/// </summary>
		/// <param name="cueName"></param>
	    public void EndLive2dVoice(string cueName)
	    {
		    // Cue names with no registered callback are ignored; a matching callback is removed
		    // right after it runs.
		    if (voiceEndCallbacks.ContainsKey (cueName))
		    {
				voiceEndCallbacks[cueName].NullSafeInvoke ();
				voiceEndCallbacks.Remove (cueName);
		    }
	    }

	    /// <summary>
		/// CategoryにaisacIdを記録
		/// </summary>
		/// <param name="category"></param>
		/// <param name="aisacId"></param>
	    public void AddCategoryAisac(Penguin.DM.Dbapi.SoundCategory category, string aisacId)
	    {
		    // Duplicate pairs are kept; each one is reset again in `ResetCategoryAisac`.
		    aisacCategoryChanges.Add(new Jackpot.Tuple<Penguin.DM.Dbapi.SoundCategory, string>(category, aisacId));
	    }
		 
 	   /// <summary>
 	   /// 対象カテゴリの音量の挙動を安全に設定を実行する
 	   /// </summary>
 	   /// <param name="category"></param>
 	   /// <param name="volume"></param>
 	   public void SafetySetVolume(Penguin.DM.Dbapi.SoundCategory category, float volume)
 	   {
			// The command is silently dropped while commands are not controllable.
			if (IsCommandControllable)
			{
				SingletonMonoBehaviour<Penguin.Sound>.Instance.SetVolume (category, volume);
			}
 	   }
		 
 	   /// <summary>
 	   /// 対象カテゴリのAisacを安全に設定する
 	   /// </summary>
 	   /// <param name="category"></param>
 	   /// <param name="name"></param>
 	   /// <param name="value"></param>
 	   public void SafetySetAisac(Penguin.DM.Dbapi.SoundCategory category, string name, float value)
 	   {
			if (IsCommandControllable)
			{
				SingletonMonoBehaviour<Penguin.Sound>.Instance.SetAisac (category, name, value);
			}
 	   }
		 
 	   /// <summary>
 	   /// 対象カテゴリの指定したAisacの値を再設定する
 	   /// </summary>
 	   /// <param name="category"></param>
 	   /// <param name="name"></param>
 	   /// <param name="value"></param>
 	   public void SafetySetAisacForCategory(Penguin.DM.Dbapi.SoundCategory category, string name, float value)
 	   {
			if (IsCommandControllable)
			{
				SingletonMonoBehaviour<Penguin.Sound>.Instance.SetAisacForCategory(category, name, value);
			}
 	   }

		/// <summary>
		/// 登録済みのキャテゴリAisacをすべてデフォルトの値に再設定する
		/// </summary>
		public void ResetCategoryAisac()
		{
			foreach (var change in aisacCategoryChanges)
			{
				// Each recorded category and AISAC name gets the default value, then the list is
				// cleared so a second reset does nothing.
				SingletonMonoBehaviour<Sound>.Instance.SetAisacForCategory(change.Item1, change.Item2, DefaultCategoryAisacValue);
			}
			aisacCategoryChanges.Clear();
		}
	}

}
