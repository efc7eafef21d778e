using System;
using System.Collections.Generic;
using System.Linq;

namespace Penguin.DM
{
  public static class SoundDM
  {
    /// <summary>
    /// The stored setting is in NoteTimingScale units. When nothing is stored, the device tap
    /// timing is scaled the same way.
    /// </summary>
    public static int TimeCorrection
    {
      get
      {
        int? noteTiming = SelmeVel.PeLocalStorage.LiveSettingNoteTiming;
        int? scaledTiming;
        if (noteTiming.HasValue)
        {
          scaledTiming = Penguin.DM.Dbapi.Constant.NoteTimingScale * noteTiming.GetValueOrDefault();
        }
        else
        {
          scaledTiming = default(int?);
        }
        int? timeCorrection = scaledTiming;
        return timeCorrection.HasValue ? timeCorrection.Value : Penguin.DM.Dbapi.Constant.NoteTimingScale * SelmeVel.Sound.DeviceTapTiming;
      }
      set
      {
        // Integer division truncates toward zero. With a scale of 10, setting 25 stores 2 and
        // reads back as 20, so only multiples of the scale round-trip.
        SelmeVel.PeLocalStorage.LiveSettingNoteTiming = (int?) (value / Penguin.DM.Dbapi.Constant.NoteTimingScale);
      }
    }

    public static string GetSheetName(SoundCueInfo cueInfo)
    {
      string cueName = cueInfo.CueName;
      // Both suffixes drop the last five characters, e.g. "bgm_0001_SABI" becomes "bgm_0001".
      if (cueName.EndsWith("_SABI") || cueName.EndsWith("_"))
        return cueName.Substring(0, cueName.Length - 5);
      if (cueName.StartsWith("vox_") || cueName.StartsWith("fullvox_"))
      {
        // Names with fewer than three underscore-separated segments throw an
        // IndexOutOfRangeException on parts[2].
        string[] parts = cueName.Split(new char[1] { '_' });
        string number = parts[2];
        // For vox_ cues whose number starts with 2, 3 or 5, a sheet master row takes precedence.
        // Without a row, only 3-prefixed numbers are cut to three characters.
        if (cueName.StartsWith("vox_") && (number.StartsWith("2") || number.StartsWith("3") || number.StartsWith("5")))
        {
          Penguin.DM.Dbapi.AssetSoundSheetMaster.Row sheetRow = Penguin.DM.Dbapi.AssetSoundSheetMaster.Get(cueName);
          if (sheetRow != null)
            return sheetRow.SheetName;
          if (number.StartsWith("3"))
            number = parts[2].Substring(0, 3);
        }
        else if (!cueName.StartsWith("vox_") || !number.StartsWith("5"))
          number = parts[2].Substring(0, 3);
        // Segments after the third are dropped, e.g. "fullvox_01_12345_b" becomes
        // "fullvox_01_123". A third segment shorter than three characters throws earlier in
        // Substring.
        return string.Format("{0}_{1}_{2}", (object) parts[0], (object) parts[1], (object) number);
      }
      return cueName;
    }

    public static SoundCueInfo GetCueInfo(Penguin.DM.Dbapi.SoundEvent soundEvent)
    {
      Penguin.DM.Dbapi.SoundEventCueMappingMaster.Row mapping = Penguin.DM.Dbapi.SoundEventCueMappingMaster.Get(soundEvent);
      // Events with no mapping row fall back to the "se_0000" cue rather than failing.
      if (mapping == null)
        return SoundCueInfo.SelmeVelCreate("se_0000");
      return SoundCueInfo.SelmeVelCreate(mapping.Cue);
    }

    public static SoundCueInfo GetSoundCueInfoFromStory(string cueName)
    {
      // Names are checked only when both the state and the validation list exist. Otherwise any
      // name is accepted.
      if (SelmeVel.State.Inst != null && SelmeVel.State.Inst.StorySoundListForValidation != null && !SelmeVel.State.Inst.StorySoundListForValidation.Contains(cueName))
      {
        throw new Exception(cueName + " not found in StorySoundListForValidation");
      }
      return SoundCueInfo.SelmeVelCreate(cueName);
    }

    public static SoundCueInfo GetSoundCueInfoFromVoiceMotionId(string voiceMotionId)
    {
      return SoundDM.GetSoundCueInfoFromLive2D(StoryLive2DDM.GetVoiceMotion(voiceMotionId));
    }

    public static SoundCueInfo GetSoundCueInfoFromLive2D(VoiceMotion voiceMotion)
    {
      // Callers must handle a null result for motions without a sound path.
      if (voiceMotion.Path == null)
        return (SoundCueInfo) null;
      return SoundCueInfo.SelmeVelCreate(voiceMotion.Path);
    }

    public static float GetVolume(Penguin.DM.Dbapi.SoundCategory category)
    {
      int? nullable = new int?();
      switch (category)
      {
        case Penguin.DM.Dbapi.SoundCategory.Music:
          nullable = SelmeVel.PeLocalStorage.SoundVolumeMusic;
          break;
        case Penguin.DM.Dbapi.SoundCategory.Se:
          nullable = SelmeVel.PeLocalStorage.SoundVolumeSe;
          break;
        case Penguin.DM.Dbapi.SoundCategory.Vox:
          nullable = SelmeVel.PeLocalStorage.SoundVolumeVox;
          break;
        case Penguin.DM.Dbapi.SoundCategory.LiveMusic:
          nullable = SelmeVel.PeLocalStorage.SoundVolumeLiveMusic;
          break;
        case Penguin.DM.Dbapi.SoundCategory.LiveSe:
          nullable = SelmeVel.PeLocalStorage.SoundVolumeLiveSe;
          break;
        case Penguin.DM.Dbapi.SoundCategory.LiveTapSe:
          nullable = SelmeVel.PeLocalStorage.SoundVolumeLiveTapSe;
          break;
        case Penguin.DM.Dbapi.SoundCategory.LiveVox:
          nullable = SelmeVel.PeLocalStorage.SoundVolumeLiveVox;
          break;
        default:
          // Every new category needs its own case here, or reading its volume throws.
          throw new NotImplementedException();
      }
      // Yields the stored volume, or VolumeDefault when unset, as a fraction of VolumeMaxRange,
      // e.g. 50 of 100 gives 0.5.
      return (float) (nullable.HasValue ? nullable.Value : Penguin.DM.Dbapi.Constant.VolumeDefault) / (float) Penguin.DM.Dbapi.Constant.VolumeMaxRange;
    }

    public static IList<string> GetIdolNameList()
    {
      // A new array is built on each call. The returned IList is fixed-size, so Add and Remove
      // throw NotSupportedException.
      return new string[]
      {
        "otoya",
        "masato",
        "natsuki",
        "tokiya",
        "ren",
        "syo",
        "cecil",
        "reiji",
        "ranmaru",
        "ai",
        "camus"
      };
    }

    /// <summary>
    /// Each row except the last is split into BeatCount evenly spaced beats up to the next row's
    /// time. The last row adds only its own time. For example, times 0 and 1000 with count 4 give
    /// 0, 250, 500, 750, 1000. No rows gives an empty array.
    /// </summary>
    public static int[] GetBeatList(SoundCueInfo cueInfo)
    {
      int[] emptyBeats = new int[0];
      Penguin.DM.Dbapi.SoundBeatSyncMaster.Row[] rows = Enumerable.ToArray<Penguin.DM.Dbapi.SoundBeatSyncMaster.Row>(Penguin.DM.Dbapi.SoundBeatSyncMaster.Select("WHERE cue_name = ? order by beat_time", cueInfo.CueName));
      int[] beatTimes = Enumerable.ToArray<int>(Enumerable.Select<Penguin.DM.Dbapi.SoundBeatSyncMaster.Row,int>((IEnumerable<Penguin.DM.Dbapi.SoundBeatSyncMaster.Row>) rows, (Func<Penguin.DM.Dbapi.SoundBeatSyncMaster.Row,int>) (s => s.BeatTime)));
      int[] beatCounts = Enumerable.ToArray<int>(Enumerable.Select<Penguin.DM.Dbapi.SoundBeatSyncMaster.Row,int>((IEnumerable<Penguin.DM.Dbapi.SoundBeatSyncMaster.Row>) rows, (Func<Penguin.DM.Dbapi.SoundBeatSyncMaster.Row,int>) (s => s.BeatCount)));
      if (beatTimes.Length == 0)
        return emptyBeats;
      List<int> beats = new List<int>();
      for (int i = 0; i < beatCounts.Length - 1; ++i)
      {
        int interval = beatTimes[i + 1] - beatTimes[i];
        for (int j = 0; j < beatCounts[i]; ++j)
          beats.Add(beatTimes[i] + interval * j / beatCounts[i]);
      }
      beats.Add(beatTimes[beatTimes.Length - 1]);
      // Sorting guarantees callers always get ascending times.
      beats.Sort();
      return beats.ToArray();
    }
  }
}
