/*
 * Four IStoryParam types that each resolve, at construction, the scenario script path a story
 * scene loads. The prologue uses the fixed tutorial script, main and side stories look the file
 * name up in their master tables, and event stories search the live event list held in State.Inst.
 */
using System.Linq;
using SelmeVel;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM {
	/// <summary>
	/// プロローグシーンのパラメータ
	/// </summary>
	public class StoryPrologueParam : IStoryParam {

		/// <summary>
		/// ストーリープロローグシーンのパラメータを初期化する
		/// </summary>
		public StoryPrologueParam() {
			ScenarioPath = Constant.ScenarioScriptPathPrefix + Constant.TutorialScenarioScriptFileName;
			// Only the prologue also exposes a download key, formed from the same tutorial script
			// file name.
			DownloadKey = "story:" + Constant.TutorialScenarioScriptFileName;
		}

		public string ScenarioPath { get; private set; }
		public string DownloadKey { get; private set; }
	}

	/// <summary>
	/// メインストーリーのパラメータ
	/// </summary>
	public class StoryMainParam : IStoryParam {

		/// <summary>
		/// ストーリーパラメータを初期化する
		/// </summary>
		/// <param name="chapterNo">章No</param>
		/// <param name="partNo">パートNo</param>
		/// <param name="episodeNo">エピソードNo</param>
		public StoryMainParam(int chapterNo, int partNo, int episodeNo) {
			ChapterNo = chapterNo;
			PartNo = partNo;
			EpisodeNo = episodeNo;
			// The path is built once here from the master row for the chapter, part and episode;
			// the property has no public setter.
			ScenarioPath = Constant.ScenarioScriptPathPrefix + StoryMainMaster.Get(chapterNo, partNo, episodeNo).FileName;
		}

		#region プロパティ
		/// <summary>章No</summary>
		public int ChapterNo { get; private set; }

		/// <summary>パートNo</summary>
		public int PartNo { get; private set; }

		/// <summary>エピソードNo</summary>
		public int EpisodeNo { get; private set; }

		/// <summary>シナリオファイルのパス</summary>
		public string ScenarioPath { get; private set; }
		#endregion

	}

	/// <summary>
	/// サイドストーリーのパラメータ
	/// </summary>
	public class StorySideParam : IStoryParam {

		/// <summary>
		/// サイドストーリーのパラメーターを初期化する
		/// </summary>
		/// <param name="cardId">カードID</param>
		/// <param name="episodeNo">エピソードNo</param>
		public StorySideParam(int cardId, int episodeNo) {
			CardId = cardId;
			EpisodeNo = episodeNo;
			// The card ID and episode number together select the side story row whose file name is
			// used.
			ScenarioPath = Constant.ScenarioScriptPathPrefix + StorySideMaster.Get(cardId, episodeNo).FileName;
		}

		#region プロパティ
		/// <summary>カードID</summary>
		public int CardId { get; private set; }

		/// <summary>エピソードNo</summary>
		public int EpisodeNo { get; private set; }

		/// <summary>シナリオファイルのパス</summary>
		public string ScenarioPath { get; private set; }
		#endregion

	}

	/// <summary>
	/// ストーリーイベントのパラメーター
	/// </summary>
	public class StoryEventParam : IStoryParam {

		/// <summary>
		/// ストーリーイベントパラメーターを初期化する
		/// </summary>
		/// <param name="chapterId">ストーリーイベントID</param>
		/// <param name="episodeNo">指定エピソード</param>
		public StoryEventParam(int chapterId, int episodeNo) {
			ChapterId = chapterId;
			EpisodeNo = episodeNo;
			// Finds the event by EventId, then its episode by EpisodeNo; First throws
			// InvalidOperationException when either is missing, so the event list must already
			// hold this event and episode.
			ScenarioPath = Constant.ScenarioScriptPathPrefix + State.Inst.LiveEventList
				.First(m => chapterId == m.EventId).StoryEventEpisodeList
					.First(m => episodeNo == m.EpisodeNo).FileName;
		}

		#region プロパティ

		/// <summary>
		/// イベントID
		/// </summary>
		public int ChapterId { get; private set; }

		/// <summary>
		/// エピソードNo
		/// </summary>
		public int EpisodeNo { get; private set; }

		/// <summary>
		/// シナリオファイルのパス
		/// </summary>
		public string ScenarioPath { get; private set; }

		#endregion

	}
}
