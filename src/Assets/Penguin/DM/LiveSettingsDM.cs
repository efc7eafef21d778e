/*
 * Reads and writes the player's live-play settings (volumes, tap sound type, display toggles, note
 * design, note timing and per-difficulty note acceleration) in PeLocalStorage, and supplies
 * master-data ranges and sample sound cues for a settings screen. GetLiveSettings builds an
 * immutable LiveSettings snapshot and fills each unstored value from a Constant default; note
 * timing instead falls back to the device tap timing. UpdateLiveSettings writes every field back.
 * Booleans are stored as integers, written with Convert.ToInt32 and read back with
 * Convert.ToBoolean, so 0 reads as false and any other stored number as true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Constant = Penguin.DM.Dbapi.Constant;
using PeLocalStorage = SelmeVel.PeLocalStorage;


namespace Penguin.DM
{
	public static class LiveSettingsDM
	{
		/// <summary>
		/// Immutable settings snapshot: every setter is private, so values can only be set through
		/// the constructor, and a changed setting means building a new instance.
		/// </summary>
		public class LiveSettings : ILiveSettings
		{

			/// <summary>
			/// Values are stored exactly as passed with no range checks, so keeping volumes within
			/// VolumeRange and timing or acceleration within their min and max ranges is the
			/// caller's job.
			/// </summary>
			public LiveSettings(int musicVolume, int seVolume, int tapSeVolume, int voxVolume, int tapSeType, bool showCutin,
				bool showEffect, bool showTapButton, int noteDesignType, int noteTiming, int easyNoteAcceleration,
								int normalNoteAcceleration, int hardNoteAcceleration, int proNoteAcceleration)
			{
				this.MusicVolume = musicVolume;
				this.SeVolume = seVolume;
				this.TapSeVolume = tapSeVolume;
				this.VoxVolume = voxVolume;
				this.TapSeType = tapSeType;
				this.ShowCutin = showCutin;
				this.ShowEffect = showEffect;
				this.ShowTapButton = showTapButton;
				this.NoteDesignType = noteDesignType;
				this.NoteTiming = noteTiming;
				this.EasyNoteAcceleration = easyNoteAcceleration;
				this.NormalNoteAcceleration = normalNoteAcceleration;
				this.HardNoteAcceleration = hardNoteAcceleration;
				this.ProNoteAcceleration = proNoteAcceleration;
			}

			public int MusicVolume { get; private set; }

			public int SeVolume { get; private set; }

			public int TapSeVolume { get; private set; }

			public int VoxVolume { get; private set; }

			public int TapSeType { get; private set; }

			public bool ShowCutin { get; private set; }

			public bool ShowEffect { get; private set; }

			public bool ShowTapButton { get; private set; }

			public int NoteDesignType { get; private set; }

			public int NoteTiming { get; private set; }

			public int EasyNoteAcceleration { get; private set; }

			public int NormalNoteAcceleration { get; private set; }

			public int HardNoteAcceleration { get; private set; }

			public int ProNoteAcceleration { get; private set; }

		}

		/// <summary>
		/// One selectable tap sound entry, pairing the display name and detail text with the cue to
		/// play; TapSeTypeList builds these from LiveTapSeMaster rows.
		/// </summary>
		public class TapSeType
		{

			public TapSeType(string name, string detail, SoundCueInfo cueInfo)
			{
				this.Name = name;
				this.Detail = detail;
				this.CueInfo = cueInfo;
			}

			public string Name { get; private set; }

			public string Detail { get; private set; }

			public SoundCueInfo CueInfo { get; private set; }

		}

		public class NoteDesignType
		{

			public NoteDesignType(string name, string detail, string imagePath)
			{
				this.Name = name;
				this.Detail = detail;
				this.ImagePath = imagePath;
			}

			public string Name { get; private set; }

			public string Detail { get; private set; }

			public string ImagePath { get; private set; }

		}

		/// <summary>
		/// Read-only view that the getters return and UpdateLiveSettings accepts, so a caller may
		/// pass its own implementation to be saved.
		/// </summary>
		public interface ILiveSettings
		{
			int MusicVolume { get; }

			int SeVolume { get; }

			int TapSeVolume { get; }

			int VoxVolume { get; }

			/// <summary>
			/// Holds a Dbapi.TapSeType value as an int; GetSampleTapEffect casts it back to look up
			/// the LiveTapSeMaster row.
			/// </summary>
			int TapSeType { get; }

			bool ShowCutin { get; }

			bool ShowEffect { get; }

			bool ShowTapButton { get; }

			int NoteDesignType { get; }

			int NoteTiming { get; }

			int EasyNoteAcceleration { get; }

			int NormalNoteAcceleration { get; }

			int HardNoteAcceleration { get; }

			int ProNoteAcceleration { get; }
		}

    public static string TimingDialogTitle
    {
      get
      {
        // Looked up through LocaleDM on every access rather than cached.
        return LocaleDM.GetText("settings", "ui_View_Settings_DialogItem_LiveSettingsTimingDialogItem_6");
      }
    }

    public static int VolumeRange
    {
      get
      {
        return Penguin.DM.Dbapi.Constant.VolumeMaxRange;
      }
    }

		/// <summary>
		/// Queries LiveTapSeMaster with an empty condition string on every access, so each read
		/// builds new TapSeType objects; ToArray returns a fixed-size array, so adding to or
		/// removing from the returned IList throws NotSupportedException.
		/// </summary>
		public static IList<TapSeType> TapSeTypeList
		{
			get
			{
				return Penguin.DM.Dbapi.LiveTapSeMaster
					.Select(string.Empty)
					.Select(row =>
									new TapSeType(row.Name, row.Detail, SoundCueInfo.SelmeVelCreate(row.PerfectCue)))
					.ToArray();
			}
		}

		public static int NoteTimingMinRange
		{
			get
			{
				return Penguin.DM.Dbapi.Constant.NoteTimingMinRange;
			}
		}

		public static int NoteTimingMaxRange
		{
			get
			{
				return Penguin.DM.Dbapi.Constant.NoteTimingMaxRange;
			}
		}

		public static int NoteAccelerationMinRange
		{
			get
			{
				return Penguin.DM.Dbapi.Constant.NoteAccelerationMixRange;
			}
		}

		public static int NoteAccelerationMaxRange
		{
			get
			{
				return Penguin.DM.Dbapi.Constant.NoteAccelerationMaxRange;
			}
		}

		public static SoundCueInfo GetSampleSoundEffect()
		{
			// Uses the common decision sound event as the sample for the general sound effect
			// volume.
			return SoundDM.GetCueInfo(Penguin.DM.Dbapi.SoundEvent.CommonDecision);
		}

		public static SoundCueInfo GetSampleTapEffect()
		{
			// Reads the tap sound type already saved in storage, not one still being edited on
			// screen, falling back to Constant.TapSeTypeDefault when none is saved.
			var tapSeType = (Dbapi.TapSeType)(SelmeVel.PeLocalStorage.LiveSettingTapSeType ?? Dbapi.Constant.TapSeTypeDefault);
			var row = Dbapi.LiveTapSeMaster.Get(tapSeType);

			// The sample plays the row's PerfectCue.
			return SoundCueInfo.SelmeVelCreate(row.PerfectCue);
		}

		public static SoundCueInfo GetFavoriteIdolComboVoice()
		{
			// Depends on the user data's favorite idol; the voice cue comes from that idol's
			// IdolMaster row.
			var row = DM.Dbapi.IdolMaster.Get(DM.SelmeVelDM.UserDM.FavoriteIdol.IdolId);
			return SoundCueInfo.SelmeVelCreate(row.LiveSettingVoiceCue);
		}

		public static SoundCueInfo GetMusicForTimingAdjustment()
		{
			return SoundCueInfo.SelmeVelCreate(Penguin.DM.Dbapi.Constant.MusicForNoteTimingAdjustment);
		}

		/// <summary>
		/// 端末依存のTapタイミングを返します
		/// </summary>
		/// <returns>端末依存のTiming</returns>
		public static int GetDeviceTapTiming()
		{
			// Used by GetLiveSettings as the note timing when none has been saved.
			return SelmeVel.Sound.DeviceTapTiming;
		}

		public static ILiveSettings GetLiveSettings()
		{
			// Each key is read on its own, so a store holding only some keys yields a mix of saved
			// values and defaults.
			var musicVolume = PeLocalStorage.SoundVolumeLiveMusic ?? Constant.VolumeDefault;
			var seVolume = PeLocalStorage.SoundVolumeLiveSe ?? Constant.VolumeDefault;
			var tapSeVolume = PeLocalStorage.SoundVolumeLiveTapSe ?? Constant.VolumeDefault;
			var voxVolume = PeLocalStorage.SoundVolumeLiveVox ?? Constant.VolumeDefault;
			var tapSeType = PeLocalStorage.LiveSettingTapSeType ?? Constant.TapSeTypeDefault;
			// The stored integer is checked for null first, because it is then passed to
			// Convert.ToBoolean.
			var showCutin = PeLocalStorage.LiveSettingShowCutin != null ? Convert.ToBoolean(PeLocalStorage.LiveSettingShowCutin) : Constant.ShowLiveCutinDefault;
			var showEffect = PeLocalStorage.LiveSettingShowEffect != null ? Convert.ToBoolean(PeLocalStorage.LiveSettingShowEffect) : Constant.ShowLiveEffectDefault;
			var showTapButton = PeLocalStorage.LiveSettingTapButton != null ? Convert.ToBoolean(PeLocalStorage.LiveSettingTapButton) : Constant.ShowLiveTapButtonDefault;
			var noteDesignType = PeLocalStorage.LiveSettingNoteDesignType ?? Constant.NoteDesignTypeDefault;
			// Unlike GetDefaultLiveSettings, which uses Constant.NoteTimingDefault, an unsaved
			// timing takes the device value here, so the two methods can report different timings.
			var noteTiming = PeLocalStorage.LiveSettingNoteTiming ?? GetDeviceTapTiming();
			var easyNoteAcceleration = PeLocalStorage.LiveSettingEasyNoteAcceleration ?? Constant.EasyNoteAccelerationDefault;
			var normalNoteAcceleration = PeLocalStorage.LiveSettingNormalNoteAcceleration ?? Constant.NormalNoteAccelerationDefault;
			var hardNoteAcceleration = PeLocalStorage.LiveSettingHardNoteAcceleration ?? Constant.HardNoteAccelerationDefault;
			var proNoteAcceleration = PeLocalStorage.LiveSettingProNoteAcceleration ?? Constant.ProNoteAccelerationDefault;

			return new LiveSettings(musicVolume, seVolume, tapSeVolume, voxVolume, tapSeType, showCutin,
				showEffect, showTapButton, noteDesignType, noteTiming, easyNoteAcceleration,normalNoteAcceleration, hardNoteAcceleration, proNoteAcceleration);
		}

		public static ILiveSettings GetDefaultLiveSettings()
		{
			// Built purely from Constant values without reading storage; passing the result to
			// UpdateLiveSettings saves the defaults.
			return new LiveSettings(Constant.VolumeDefault, Constant.VolumeDefault, Constant.VolumeDefault, Constant.VolumeDefault, Constant.TapSeTypeDefault,
				Constant.ShowLiveCutinDefault, Constant.ShowLiveEffectDefault, Constant.ShowLiveTapButtonDefault, Constant.NoteDesignTypeDefault,
				Constant.NoteTimingDefault, Constant.EasyNoteAccelerationDefault, Constant.NormalNoteAccelerationDefault, Constant.HardNoteAccelerationDefault, Constant.ProNoteAccelerationDefault);
		}

		public static void UpdateLiveSettings(ILiveSettings liveSettings)
		{
			// Every key is written, so after this call each GetLiveSettings read returns the saved
			// value instead of a fallback; a null argument throws NullReferenceException here.
			PeLocalStorage.SoundVolumeLiveMusic = liveSettings.MusicVolume;
			PeLocalStorage.SoundVolumeLiveSe = liveSettings.SeVolume;
			PeLocalStorage.SoundVolumeLiveTapSe = liveSettings.TapSeVolume;
			PeLocalStorage.SoundVolumeLiveVox = liveSettings.VoxVolume;
			PeLocalStorage.LiveSettingTapSeType = liveSettings.TapSeType;
			// Convert.ToInt32 stores true as 1 and false as 0, which GetLiveSettings turns back
			// into booleans.
			PeLocalStorage.LiveSettingShowCutin = Convert.ToInt32(liveSettings.ShowCutin);
			PeLocalStorage.LiveSettingShowEffect = Convert.ToInt32(liveSettings.ShowEffect);
			PeLocalStorage.LiveSettingTapButton = Convert.ToInt32(liveSettings.ShowTapButton);
			PeLocalStorage.LiveSettingNoteDesignType = liveSettings.NoteDesignType;
			PeLocalStorage.LiveSettingNoteTiming = liveSettings.NoteTiming;
			PeLocalStorage.LiveSettingEasyNoteAcceleration = liveSettings.EasyNoteAcceleration;
			PeLocalStorage.LiveSettingNormalNoteAcceleration = liveSettings.NormalNoteAcceleration;
			PeLocalStorage.LiveSettingHardNoteAcceleration = liveSettings.HardNoteAcceleration;
			PeLocalStorage.LiveSettingProNoteAcceleration = liveSettings.ProNoteAcceleration;
		}
	}
}
