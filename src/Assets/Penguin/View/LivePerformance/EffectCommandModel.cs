/*
 * Defines the serialized form of live stage effect commands and turns it into runtime commands.
 * EffectCommandModel is a tagged record: Type says which of its fifteen payload fields counts, and
 * each payload class holds a display name, a Time and the parameters of one command kind.
 * EffectCommandModelMappings pairs each type with its payload class.
 * EffectCommandFactory.CommandFactory reads the matching payload and passes its fields, in order,
 * to the constructor of the matching command.
 */
using System;
using System.Collections.Generic;
using Penguin.Loader;
using UnityEngine;
using Penguin.View.LivePerformance;
using Penguin.DM;

// ライブ画面の部品再生用命令
namespace Penguin.View.LivePerformance
{

	/// <summary>
	/// BGColor payload: background colour and fade time, passed as given to BGColorEffectCommand.
	/// </summary>
	[Serializable]
	public class BGColorEffectCommandModel
	{
		public string VerboseName;
		public int Time;
		public Color BgColor;
		public float FadeTime;
	}

	/// <summary>
	/// CyalumePreset payload; Motion and BeatPerMotion are handed to CyalumePresetEffectCommand.
	/// </summary>
	[Serializable]
	public class CyalumePresetEffectCommandModel
	{
		public string VerboseName;
		public int Time;
		public CyalumePresetMotion Motion;
		public int BeatPerMotion;
	}

	/// <summary>
	/// LaserLightPreset payload naming a laser category and a trigger name.
	/// </summary>
	[Serializable]
	public class LaserLightPresetEffectCommandModel
	{
		public string VerboseName;
		public int Time;
		public LaserLightCategory Category;
		public string TriggerName;
	}

	/// <summary>
	/// LaserLightRandom payload; its Parameter object is passed on as is.
	/// </summary>
	[Serializable]
	public class LaserLightRandomEffectCommandModel
	{
		public string VerboseName;
		public int Time;
		public LaserLightCategory Category;
		public LaserLightRandomParameter Parameter;
	}

	/// <summary>
	/// LaserLightRoundTrip payload, shaped like the random one but with a round-trip parameter.
	/// </summary>
	[Serializable]
	public class LaserLightRoundTripEffectCommandModel
	{
		public string VerboseName;
		public int Time;
		public LaserLightCategory Category;
		public LaserLightRoundTripParameter Parameter;
	}

	/// <summary>
	/// LaserLightStop payload with the fade-out time for its category.
	/// </summary>
	[Serializable]
	public class LaserLightStopEffectCommandModel
	{
		public string VerboseName;
		public int Time;
		public LaserLightCategory Category;
		public float FadeOutTime;
	}

	/// <summary>
	/// Log payload; Tag and Message go to LogEffectCommand.
	/// </summary>
	[Serializable]
	public class LogEffectCommandModel
	{
		public string VerboseName;
		public int Time;
		public string Tag;
		public string Message;
	}

	/// <summary>
	/// MonitorMovie payload; CommandType, MonitorId, PlayMovieName and FadeTime reach
	/// MonitorMovieEffectCommand in that order.
	/// </summary>
	[Serializable]
	public class MonitorMovieEffectCommandModel
	{
		public string VerboseName;
		public int Time;
		public MonitorMovieCommandType CommandType;
		public MonitorId MonitorId;
		public string PlayMovieName;
		public float FadeTime;
	}

	/// <summary>
	/// PARLight payload; the Colors array reference is passed along with Pattern, FadeTime and
	/// DisableFlash.
	/// </summary>
	[Serializable]
	public class PARLightEffectCommandModel
	{
		public string VerboseName;
		public int Time;
		public PARLightColorPattern Pattern;
		public Color[] Colors;
		public float FadeTime;
		public bool DisableFlash;
	}

	/// <summary>
	/// PARLightPreset payload carrying only a preset pattern.
	/// </summary>
	[Serializable]
	public class PARLightPresetEffectCommandModel
	{
		public string VerboseName;
		public int Time;
		public PARLightPresetPattern Pattern;
	}

	// OBJっぽいの
	[Serializable]
	public class SimpleEffectCommandModel
	{
		public string VerboseName;
		public int Time;
		// 識別子とはこのOBJと固有に紐づいているID（エフェクトPrefabを選択出来る）
		public string EffectPrefabId;
		/// <summary>
		/// EffectPrefabId and both trigger names go, in this order, to SimpleEffectCommand.
		/// </summary>
		public string ExecuteTriggerName;
		public string StopTriggerName;
	}


	/// <summary>
	/// SpotLightPreset payload; Color and FadeInTime follow TriggerName in the factory call.
	/// </summary>
	[Serializable]
	public class SpotLightPresetEffectCommandModel
	{
		public string VerboseName;
		public int Time;
		public SpotLightCategory Category;
		public string TriggerName;
		public Color Color;
		public float FadeInTime;
	}

	/// <summary>
	/// SpotLightRandom payload, passed on as its category plus its parameter.
	/// </summary>
	[Serializable]
	public class SpotLightRandomEffectCommandModel
	{
		public string VerboseName;
		public int Time;
		public SpotLightCategory Category;
		public SpotLightRandomParameter Parameter;
	}

	/// <summary>
	/// SpotLightRoundTrip payload, passed on as its category plus its parameter.
	/// </summary>
	[Serializable]
	public class SpotLightRoundTripEffectCommandModel
	{
		public string VerboseName;
		public int Time;
		public SpotLightCategory Category;
		public SpotLightRoundTripParameter Parameter;
	}

	/// <summary>
	/// SpotLightStop payload with the fade-out time for its category.
	/// </summary>
	[Serializable]
	public class SpotLightStopEffectCommandModel
	{
		public string VerboseName;
		public int Time;
		public SpotLightCategory Category;
		public float FadeOutTime;
	}

	/// <summary>
	/// Pairs the same fifteen types the factory handles with their payload classes.
	/// </summary>
	public static class EffectCommandModelMappings
	{

		private static Dictionary<EffectCommandType, Type> mappings = new Dictionary<EffectCommandType, Type> {
			{ EffectCommandType.BGColor, typeof(BGColorEffectCommandModel) },
			{ EffectCommandType.CyalumePreset, typeof(CyalumePresetEffectCommandModel) },
			{ EffectCommandType.LaserLightPreset, typeof(LaserLightPresetEffectCommandModel) },
			{ EffectCommandType.LaserLightRandom, typeof(LaserLightRandomEffectCommandModel) },
			{ EffectCommandType.LaserLightRoundTrip, typeof(LaserLightRoundTripEffectCommandModel) },
			{ EffectCommandType.LaserLightStop, typeof(LaserLightStopEffectCommandModel) },
			{ EffectCommandType.Log, typeof(LogEffectCommandModel) },
			{ EffectCommandType.MonitorMovie, typeof(MonitorMovieEffectCommandModel) },
			{ EffectCommandType.PARLight, typeof(PARLightEffectCommandModel) },
			{ EffectCommandType.PARLightPreset, typeof(PARLightPresetEffectCommandModel) },
			{ EffectCommandType.Simple, typeof(SimpleEffectCommandModel) },
			{ EffectCommandType.SpotLightPreset, typeof(SpotLightPresetEffectCommandModel) },
			{ EffectCommandType.SpotLightRandom, typeof(SpotLightRandomEffectCommandModel) },
			{ EffectCommandType.SpotLightRoundTrip, typeof(SpotLightRoundTripEffectCommandModel) },
			{ EffectCommandType.SpotLightStop, typeof(SpotLightStopEffectCommandModel) },
		};

		public static Type GetModelClass(EffectCommandType type)
		{
			// A type without an entry makes the indexer throw KeyNotFoundException.
			return mappings[type];
		}
	}

	public class EffectCommandFactory
	{
		public static BaseEffectCommand CommandFactory(EffectCommandModel mdl)
		{
			// Only the payload field matching mdl.Type is read, and it must be non-null; every
			// other field is ignored.
			switch (mdl.Type) {

				case EffectCommandType.BGColor:
					var bgColor = mdl.BGColorEffectCommandModel;
					return new BGColorEffectCommand(bgColor.VerboseName, bgColor.Time, bgColor.BgColor, bgColor.FadeTime);
				case EffectCommandType.CyalumePreset:
					var cyalumePreset = mdl.CyalumePresetEffectCommandModel;
					return new CyalumePresetEffectCommand(cyalumePreset.VerboseName, cyalumePreset.Time, cyalumePreset.Motion, cyalumePreset.BeatPerMotion);
				case EffectCommandType.LaserLightPreset:
					var laserLightPreset = mdl.LaserLightPresetEffectCommandModel;
					return new LaserLightPresetEffectCommand(laserLightPreset.VerboseName, laserLightPreset.Time, laserLightPreset.Category, laserLightPreset.TriggerName);
				case EffectCommandType.LaserLightRandom:
					var laserLightRandom = mdl.LaserLightRandomEffectCommandModel;
					return new LaserLightRandomEffectCommand(laserLightRandom.VerboseName, laserLightRandom.Time, laserLightRandom.Category, laserLightRandom.Parameter);
				case EffectCommandType.LaserLightRoundTrip:
					var laserLightRoundTrip = mdl.LaserLightRoundTripEffectCommandModel;
					return new LaserLightRoundTripEffectCommand(laserLightRoundTrip.VerboseName, laserLightRoundTrip.Time, laserLightRoundTrip.Category, laserLightRoundTrip.Parameter);
				case EffectCommandType.LaserLightStop:
					var laserLightStop = mdl.LaserLightStopEffectCommandModel;
					return new LaserLightStopEffectCommand(laserLightStop.VerboseName, laserLightStop.Time, laserLightStop.Category, laserLightStop.FadeOutTime);
				case EffectCommandType.Log:
					var log = mdl.LogEffectCommandModel;
					return new LogEffectCommand(log.VerboseName, log.Time, log.Tag, log.Message);
				case EffectCommandType.MonitorMovie:
					var monitorMovie = mdl.MonitorMovieEffectCommandModel;
					return new MonitorMovieEffectCommand(monitorMovie.VerboseName, monitorMovie.Time, monitorMovie.CommandType, monitorMovie.MonitorId, monitorMovie.PlayMovieName, monitorMovie.FadeTime);
				case EffectCommandType.PARLight:
					var parLight = mdl.PARLightEffectCommandModel;
					return new PARLightEffectCommand(parLight.VerboseName, parLight.Time, parLight.Pattern, parLight.Colors, parLight.FadeTime, parLight.DisableFlash);
				case EffectCommandType.PARLightPreset:
					var parLightPreset = mdl.PARLightPresetEffectCommandModel;
					return new PARLightPresetEffectCommand(parLightPreset.VerboseName, parLightPreset.Time, parLightPreset.Pattern);
				case EffectCommandType.Simple:
					var simple = mdl.SimpleEffectCommandModel;
					return new SimpleEffectCommand(simple.VerboseName, simple.Time, simple.EffectPrefabId, simple.ExecuteTriggerName, simple.StopTriggerName);
				case EffectCommandType.SpotLightPreset:
					var spotLightPreset = mdl.SpotLightPresetEffectCommandModel;
					return new SpotLightPresetEffectCommand(spotLightPreset.VerboseName, spotLightPreset.Time, spotLightPreset.Category, spotLightPreset.TriggerName, spotLightPreset.Color, spotLightPreset.FadeInTime);
				case EffectCommandType.SpotLightRandom:
					var spotLightRandom = mdl.SpotLightRandomEffectCommandModel;
					return new SpotLightRandomEffectCommand(spotLightRandom.VerboseName, spotLightRandom.Time, spotLightRandom.Category, spotLightRandom.Parameter);
				case EffectCommandType.SpotLightRoundTrip:
					var spotLightRoundTrip = mdl.SpotLightRoundTripEffectCommandModel;
					return new SpotLightRoundTripEffectCommand(spotLightRoundTrip.VerboseName, spotLightRoundTrip.Time, spotLightRoundTrip.Category, spotLightRoundTrip.Parameter);
				case EffectCommandType.SpotLightStop:
					var spotLightStop = mdl.SpotLightStopEffectCommandModel;
					return new SpotLightStopEffectCommand(spotLightStop.VerboseName, spotLightStop.Time, spotLightStop.Category, spotLightStop.FadeOutTime);
				default:
					// An unhandled type is logged as fatal and the method falls through to return
					// null, so callers must expect null.
					PeLogger.Fatal("無効な演出コマンドが検出されました！！！: " + mdl.Type);
					break;

			}
			return null;
		}
	}

	/// <summary>
	/// Holds one field per payload kind; a new command type needs a field here, a case in the
	/// factory and an entry in the mappings.
	/// </summary>
	[Serializable]
	public class EffectCommandModel
	{
		/// <summary>
		/// Selects which payload field CommandFactory reads.
		/// </summary>
		public EffectCommandType Type;
		public BGColorEffectCommandModel BGColorEffectCommandModel;
		public CyalumePresetEffectCommandModel CyalumePresetEffectCommandModel;
		public LaserLightPresetEffectCommandModel LaserLightPresetEffectCommandModel;
		public LaserLightRandomEffectCommandModel LaserLightRandomEffectCommandModel;
		public LaserLightRoundTripEffectCommandModel LaserLightRoundTripEffectCommandModel;
		public LaserLightStopEffectCommandModel LaserLightStopEffectCommandModel;
		public LogEffectCommandModel LogEffectCommandModel;
		public MonitorMovieEffectCommandModel MonitorMovieEffectCommandModel;
		public PARLightEffectCommandModel PARLightEffectCommandModel;
		public PARLightPresetEffectCommandModel PARLightPresetEffectCommandModel;
		public SimpleEffectCommandModel SimpleEffectCommandModel;
		public SpotLightPresetEffectCommandModel SpotLightPresetEffectCommandModel;
		public SpotLightRandomEffectCommandModel SpotLightRandomEffectCommandModel;
		public SpotLightRoundTripEffectCommandModel SpotLightRoundTripEffectCommandModel;
		public SpotLightStopEffectCommandModel SpotLightStopEffectCommandModel;
	}
}
