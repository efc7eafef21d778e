/*
 * Builds the data behind the main story select screen from master tables and the user's current
 * state in UserDM, and returns the localized texts that screen shows. GetMainStoryChapterList
 * yields chapters, each holding parts; a part passed to GetMainStoryEpisodeList yields its
 * episodes with lock, unlock and new flags. GetDefultSelectMainStoryChapterIndex picks the
 * starting chapter from that list, and GetStoryMainParam turns a chosen episode into display
 * parameters. UnlockMainStoryEpisode checks story points locally, sends the unlock request and
 * refreshes the local user model. The class keeps no fields, so every call reads the masters and
 * UserDM afresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SelmeVel;
using SelmeVel.Structure;
using SelmeVel.SVAPI;

using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
	/// <summary>
	/// ストーリー選択画面データマーネージャ
	/// </summary>
	public static class StorySelectMainDM
	{
		/// <summary>
		/// メインストーリーのタイトルテキストを取得する
		/// </summary>
		/// <returns></returns>
		public static string GetStorySelectTitle()
		{
			return LocaleDM.GetText("story", "ui_View_StorySelect_MainStory_MainStoryChapter_1");
		}

		/// <summary>
		/// メインストーリーの詳細テキストを取得する
		/// </summary>
		/// <returns></returns>
		public static string GetStorySelectDetail()
		{
			return LocaleDM.GetText("story", "ui_View_StorySelect_MainStory_MainStoryChapter_7");
		}


		/// <summary>
		/// メインストーリーの章情報を取得する
		/// </summary>
		/// <returns></returns>
		public static List<MainStoryChapter> GetMainStoryChapterList()
		{
			// All part rows are read once here and then filtered in memory for every chapter,
			// rather than queried per chapter.
			List<StoryMainPartMaster.Row> mainStoryPartRows = StoryMainPartMaster.Select().ToList();

			// Both dictionaries get an entry for every chapter number in the loop below, so the
			// lookups while building the result never miss a key.
			Dictionary<int, IList<StoryUnlockCondition>> unlockConditionsByChapter =
				new Dictionary<int, IList<StoryUnlockCondition>>();
			Dictionary<int, bool> isLockByChapter = new Dictionary<int, bool>();

			// Ascending order matters because each chapter is gated by the chapter before it in
			// this list, not by number minus one: with chapters 1, 2 and 4, chapter 4 checks the
			// parts of chapter 2.
			List<int> chapterNos =
				mainStoryPartRows.Select(p => p.ChapterNo).Distinct().OrderBy(x => x).ToList(); // 昇順

			// Live and difficulty masters are loaded in full once so the nested loops below search
			// arrays instead of issuing a query per part.
			LiveMaster.Row[] liveRows = LiveMaster.Select().ToArray();
			LiveDifficultyMaster.Row[] liveDifficultyRows = LiveDifficultyMaster.Select().ToArray(); // 全部取る

			// Pairs each chapter number with its position so the previous chapter can be found by
			// index.
			foreach (var x in chapterNos.Select((c, i) => new { ChapterNo = c, Index = i }))
			{
				unlockConditionsByChapter[x.ChapterNo] = new List<StoryUnlockCondition>();
				// Every chapter starts locked with an empty condition list; it is opened only by
				// the first-chapter rule or by a full clear of the previous chapter.
				isLockByChapter[x.ChapterNo] = true;

				// The lowest chapter is always open and keeps an empty condition list, since it
				// has no previous chapter to check.
				if (x.Index == 0)
				{
					// 第一部の場合はアンロックして終了
					isLockByChapter[x.ChapterNo] = false;
					continue;
				}

				// 前の章を取得
				int prevChapterNo = chapterNos[x.Index - 1];

				// This is a deferred query; it is enumerated once in the loop and again by Count()
				// in the final comparison.
				IEnumerable<StoryMainPartMaster.Row> prevChapterRows = mainStoryPartRows.Where(p => p.ChapterNo == prevChapterNo);

				// Counts cleared parts of the previous chapter; the chapter unlocks only when this
				// equals that chapter's part count. For example, with 3 parts of which 2 are
				// cleared, the count is 2 of 3 and the chapter stays locked.
				int clearCount = 0;

				foreach (StoryMainPartMaster.Row p in prevChapterRows)
				{
					// liveIdから曲名を引く
					LiveMaster.Row liveRow = liveRows.Where(L => L.Id == p.LiveId).First();

					// 解除条件を取る
					string musicConditionText = LocaleDM.GetText("story", "mainstory_condition", liveRow.Name, GeDifficultStr(p.ClearDifficulty));

					// 指定難易度以上でクリア済みかどうかを判定する
					bool isClear = false;
					// A part counts as cleared if any difficulty of its live at or above the
					// required one has at least one clear, so a Pro clear satisfies a Hard
					// requirement; this relies on the LiveDifficulty values being ordered by
					// difficulty.
					foreach (LiveDifficultyMaster.Row difficultyRow in liveDifficultyRows.Where(d => d.LiveId == p.LiveId))
					{
						UserLiveDifficulty userLiveDifficulty = null;
						// Difficulties with no user record are skipped, and the loop stops at the
						// first qualifying clear.
						if (UserDM.UserLiveDifficultyById.TryGetValue(difficultyRow.Id, out userLiveDifficulty)
							&& difficultyRow.Difficulty >= p.ClearDifficulty
							&& userLiveDifficulty.ClearCount >= 1)
						{
							isClear = true;
							break;
						}
					}

					// unlockConditionsに解放条件を追加(条件表示用)
					unlockConditionsByChapter[x.ChapterNo].Add(new StoryUnlockCondition(isClear, musicConditionText, p.LiveId, p.ClearDifficulty));

					// The condition is recorded whether or not it is met, so the dialog can show
					// both cleared and uncleared requirements.
					if (isClear)
					{
						clearCount++;
					}
				}

				// 次章のロック判定
				if (clearCount == prevChapterRows.Count())
				{
					// 前章が全てクリア済みだった場合はこの章をアンロックにする
					isLockByChapter[x.ChapterNo] = false;
				}
			}

			// Result layout: index 0 is the prologue chapter, then one entry per chapter in
			// ascending order, then possibly an undelivered placeholder. Positions are therefore
			// one higher than in chapterNos.
			List<MainStoryChapter> ret = new List<MainStoryChapter>();

			// 先頭は第0部
			ret.Add(new MainStoryChapter());

			// Each chapter's row list is non-empty because chapterNos came from these same rows,
			// which the chapter constructor needs since it reads the first row.
			foreach (int chapterNo in chapterNos)
			{
				ret.Add(new MainStoryChapter(
					mainStoryPartRows.Where(y => y.ChapterNo == chapterNo).ToList(),
					isLockByChapter[chapterNo],
					unlockConditionsByChapter[chapterNo]
				)); // 指定された章のリストを検索して渡してやる
			}

			// ロックされた章がなければ未配信の章を追加する
			if (isLockByChapter.Where(d => d.Value).Count() == 0)
			{
				// The placeholder is added only when no master chapter is locked; the prologue is
				// not in isLockByChapter. With no part rows at all the check also passes, giving
				// just the prologue and the placeholder.
				ret.Add(new MainStoryChapter(LocaleDM.GetText("story", "ui_View_Story_Undelivered")));
			}

			return ret;
		}

		/// <summary>
		/// 難易度設定に対応する文言を取得する
		/// </summary>
		/// <param name="difficult">難易度</param>
		/// <returns>難易度設定に対応した文言</returns>
		public static string GeDifficultStr(LiveDifficulty difficult)
		{
			// A difficulty not listed in the switch returns an empty string, which then appears as
			// an empty difficulty inside the condition text.
			string ret = string.Empty;
			switch (difficult)
			{
				case LiveDifficulty.Easy:
					ret = LocaleDM.GetText("dummy", "m_live_difficulty_setting_easy");
					break;
				case LiveDifficulty.Normal:
					ret = LocaleDM.GetText("dummy", "m_live_difficulty_setting_normal");
					break;
				case LiveDifficulty.Hard:
					ret = LocaleDM.GetText("dummy", "m_live_difficulty_setting_hard");
					break;
				case LiveDifficulty.Pro:
					// Pro maps to the key named expert.
					ret = LocaleDM.GetText("dummy", "m_live_difficulty_setting_expert");
					break;
			}

			return ret;
		}

		/// <summary>
		/// メインストーリーの話情報を取得する
		/// </summary>
		/// <param name="part">選択されている部</param>
		/// <returns></returns>
		public static List<MainStoryEpisode> GetMainStoryEpisodeList(MainStoryPart part)
		{

			// The prologue has no episode master rows, so it gets a single hand-built episode with
			// an empty title.
			if (part.StoryType == StoryType.Prologue)
			{
				List<MainStoryEpisode> rets = new List<MainStoryEpisode>();
				
				// 0部
				rets.Add(new MainStoryEpisode(part, string.Empty));
				return rets;
			}

			// The full list of the part's episodes is passed to every episode so each one can
			// check which episodes come before it.
			var episodes = StoryMainMaster.Select("WHERE chapter_no = ? AND part_no = ? order by episode_no", part.ChapterNo, part.PartNo).ToList();

			return episodes
				.OrderBy(e => e.EpisodeNo)
				.Select(e => new MainStoryEpisode(e, part, episodes))
				.ToList();
		}

		/// <summary>
		/// ユーザが所持しているストーリー何セットかの数を取得する
		/// </summary>
		/// <returns>最大表示件数に収まる数</returns>
		public static int GetMainStoryKeyCount()
		{
			// Clamped only for display; the unlock check uses the real, unclamped StoryMainPoint.
			return UserDM.StoryMainPoint > Constant.DisplayMaxStoryMainPoint ? Constant.DisplayMaxStoryMainPoint : UserDM.StoryMainPoint;
		}

		/// <summary>
		/// ストーリー（メイン）をアンロックする
		/// </summary>
		/// <param name="episode">アンロックするストーリー話情報</param>
		/// <param name="onSuccess">アンロック成功時に実行するコールバック</param>
		/// <param name="onError">アンロック失敗時に実行するコールバック</param>
		public static void UnlockMainStoryEpisode(MainStoryEpisode episode, Action onSuccess, Action onError)
		{
			// 話をアンロックできるストーリーセット数を超えているかどうかをチェック
			if (UserDM.StoryMainPoint < episode.UnlockKeyCount)
			{
				// Too few points ends here with onError and no request is sent.
				onError();
				return;
			}

			// アンロック用のAPIたたく
			UnlockStoryMain api = new UnlockStoryMain();
			// The user model is updated before onSuccess runs, so code in the callback reads the
			// refreshed UserDM values. Only a success handler is given to Send.
			api.Send(
				new StoryUnlockMainRequest(episode.ChapterNo, episode.PartNo, episode.EpisodeNo),
				(SelmeVel.Structure.UserModelResponse res) =>
				{
					// ローカルのユーザModelとUserModelDiff内のユーザModel更新
					UserModelDiffDM.UpdateUserModel(res.UserModel);

					// 成功時コールバック
					if (onSuccess != null)
						onSuccess();
				}
			);
		}


		/// <summary>
		/// デフォルト選択しているストーリー章の位置を取得する
		/// </summary>
		/// <param name="chapterList">ストーリー章リスト</param>
		/// <returns>デフォルト選択しているストーリー章の位置</returns>
		public static int GetDefultSelectMainStoryChapterIndex(List<MainStoryChapter> chapterList)
		{
			// ロックされていない最大の章位置を返す
			return chapterList.Select((MainStoryChapter c, int index) =>
				{
					// Locked entries map to 0, so Max gives the highest unlocked position, falling
					// back to the prologue at 0. For example, flags [open, open, locked, locked]
					// give [0, 1, 0, 0], so 1 is selected. An empty list makes Max throw.
					return c.IsLocked ? 0 : index; // ロックされていなければ位置を返す
				}
			).Max();
		}

		/// <summary>
		/// ストーリー表示画面への引数を作成して取得する
		/// </summary>
		/// <param name="episode">話情報</param>
		/// <returns>IStoryPatam スクリプト表示のパラメータ</returns>
		public static IStoryParam GetStoryMainParam(MainStoryEpisode episode)
		{
			IStoryParam param;
			// Only the prologue and main types have a parameter class; any other type throws.
			if (episode.StoryType == StoryType.Prologue)
			{
				param = new StoryPrologueParam();
			}
			else if (episode.StoryType == StoryType.Main)
			{
				param = new StoryMainParam(episode.ChapterNo, episode.PartNo, episode.EpisodeNo);
			}
			else
			{
				throw new Exception();
			}
			return param;
		}

		/// <summary>
		/// プロローグ、メインストーリーの第1部をプレイするためのLiveIdと難易度をセットする
		/// </summary>
		/// <param name="liveId">装着する LiveId</param>
		/// <param name="difficulty">ストーリーの難易度</param>
		public static void SetLiveIdAndDifficulty(int liveId, LiveDifficulty difficulty)
		{
			// The live is saved under the Permanent category together with the given difficulty.
			LiveSelectDM.SaveLiveSelectState(
				liveId,
				LiveCategory.Permanent,
				 difficulty
			);
		}

		/// <summary>
		/// 解放音情報を取得する
		/// </summary>
		/// <returns>解放音情報</returns>
		public static SoundCueInfo GetUnlockSeCue()
		{
			return SoundDM.GetCueInfo(SoundEvent.StoryContentUnlockEffect); // 効果音：ストーリーアイテムアンロック
		}

		/// <summary>
		/// 章ダイアログのタイトルを取得
		/// </summary>
		/// <returns>章ダイアログのタイトル</returns>
		public static string GetChapterListDialogTitle()
		{
			return LocaleDM.GetText("story", "ui_View_Story_ChapterListDialog_Title");
		}

		/// <summary>
		/// キー数のテキストを取得する
		/// </summary>
		/// <param name="count">キー数</param>
		/// <returns>キー数のテキスト</returns>
		public static string GetKeyCountText(int count)
		{
			// The count is passed as a format argument of the localized text.
			return LocaleDM.GetText("story", "ui_View_StorySelect_MainStory_MainStoryChapter_2", new object[]{count});
		}

		/// <summary>
		/// 利用可能なストーリーがない場合の表示
		/// </summary>
		/// <returns>利用可能なストーリーがありません</returns>
		public static string GetUnavailableText()
		{
			return LocaleDM.GetText("story", "ui_View_StorySelect_MainStory_MainStoryChapter_3");
		}

		/// <summary>
		/// 解放に必要なストーリーセットを使う旨を確認するメッセージの作成
		/// </summary>
		/// <param name="count">一部を見るのに必要なキー数</param>
		/// <param name="total">所持しているキー数</param>
		/// <returns>確認文章</returns>
		public static string GetUseKeyConfirm(int count, int total)
		{
			// The text is formatted with the number of keys needed and the number held.
			return LocaleDM.GetText("story", "ui_View_StorySelect_MainStory_MainStoryChapter_4", new object[]{count, total});
		}

		/// <summary>
		/// 確認ダイアログのタイトル
		/// </summary>
		/// <returns>ストーリーセットを使用しますかの部分</returns>
		public static string GetDilogTitleText()
		{
			return LocaleDM.GetText("story", "ui_View_StorySelect_MainStory_MainStoryChapter_6");
		}

		/// <summary>
		/// YESボタンの文言を取得する
		/// </summary>
		/// <returns>YESボタンの文言</returns>
		public static string GetChapterCondtionYes()
		{
			return LocaleDM.GetText("story", "ui_View_StorySelect_MainStory_MainStoryChapterConditionDialogItem_1");
		}

		/// <summary>
		/// NOボタンの文言を取得する
		/// </summary>
		/// <returns>NOボタンの文言</returns>
		public static string GetChapterCondtionNo()
		{
			return LocaleDM.GetText("story", "ui_View_StorySelect_MainStory_MainStoryChapterConditionDialogItem_2");
		}

		/// <summary>
		/// 章解放条件のメッセージを取得する
		/// </summary>
		/// <param name="condition">条件</param>
		/// <returns>章解放条件のメッセージ</returns>
		public static string GetChapterCondtionMessage(string condition)
		{
			return LocaleDM.GetText("story", "ui_View_StorySelect_MainStory_MainStoryChapterConditionDialogItem_3", new object[]{condition});
		}

		/// <summary>
		/// ストーリーセットセル表示条件メッセージ
		/// </summary>
		/// <param name="count">ストーリーセット消費</param>
		/// <returns></returns>
		public static string GetCondition(int count)
		{
			return LocaleDM.GetText("story", "ui_View_StorySelect_MainStory_MainStoryEpisodeCell_1", new object[]{count});
		}

		/// <summary>
		/// ストーリーセット不足エラーのタイトルを取得する
		/// </summary>
		/// <returns>ストーリーセット不足エラーのタイトル</returns>
		public static string GetStoryErrorNotEnoughStoryMainPointTitle()
		{
			return LocaleDM.GetText("story", "story_error_not_enough_story_main_point_title");
		}

		/// <summary>
		/// ストーリーセット不足エラーのメッセージを取得する
		/// </summary>
		/// <returns>ストーリーセット不足エラーのメッセージ</returns>
		public static string GetStoryErrorNotEnoughStoryMainPointMessage()
		{
			return LocaleDM.GetText("story", "story_error_not_enough_story_main_point");
		}

		/// <summary>
		/// ストーリーセット不足エラーのYESボタンの文言を取得する
		/// </summary>
		/// <returns>YESボタンの文言</returns>
		public static string GetStoryErrorNotEnoughStoryMainPointYesButtonText()
		{
			return LocaleDM.GetText("story", "ui_View_Story_NotEnoughStoryMainPoint_YesButtonText");
		}

		/// <summary>
		/// ストーリーセット不足エラーのNOボタンの文言を取得する
		/// </summary>
		/// <returns>NOボタンの文言</returns>
		public static string GetStoryErrorNotEnoughStorymainPointNoButtonText()
		{
			return LocaleDM.GetText("story", "ui_View_Story_NotEnoughStoryMainPoint_NoButtonText");
		}

		/// <summary>
		/// 章選択ダイアログ表示
		/// </summary>
		public class MainStoryChapter
		{
			/// <summary>
			/// プロローグ章の情報を設定
			/// </summary>
			public MainStoryChapter()
			{
				// Builds the fixed prologue chapter, which has no master rows. It is always
				// unlocked and holds one prologue part.
				this.StorySummary = LocaleDM.GetText("story", "mainstory_chapter_summary_prologue");
				this.Title = LocaleDM.GetText("story", "mainstory_chapter_name_prologue");
				// The background path is a fixed constant because no part row exists to supply it.
				this.BackgroundAssetPath = Constant.TutorialBackgroundName; // DIVeの場合、DBにないのでベタで第0部の背景を設定してやる

				this.MainStoryParts = new List<MainStoryPart>() { new MainStoryPart() };

				this.ChapterNo = 0;
				this.ChapterName = LocaleDM.GetText("story", "mainstory_part_0");

				this.IsUndelivered = false;
				this.IsLocked = false; // プロローグはアンロックしておく
			}

			/// <summary>
			/// 未配信かどうかで使う
			/// </summary>
			/// <param name="chapterName">章名</param>
			public MainStoryChapter(string chapterName)
			{
				// Builds the undelivered placeholder, always locked, with the prologue summary and
				// title and a fixed background path. ChapterNo is 0 as for the prologue, so
				// IsUndelivered is what tells the two apart. UnlockConditions stays null here and
				// in the prologue constructor.
				this.ChapterName = chapterName;
				this.IsUndelivered = true;
				this.IsLocked = true;
				this.StorySummary = LocaleDM.GetText("story", "mainstory_chapter_summary_prologue");
				this.Title = LocaleDM.GetText("story", "mainstory_chapter_name_prologue");
				this.BackgroundAssetPath = "Textures/BackgroundThumbnail/Story/story_bg_thumb_0026_01";

				this.MainStoryParts = new List<MainStoryPart>() { new MainStoryPart() };

				this.ChapterNo = 0;
			}
			/// <summary>
			/// 第1部以後の章選択ダイアログ表示
			/// </summary>
			/// <param name="parts">ストーリーの部</param>
			/// <param name="isLocked">ロックされているかどうか</param>
			/// <param name="unlockConditions">ロックされている場合は条件</param>
			public MainStoryChapter(List<StoryMainPartMaster.Row> parts, Boolean isLocked, IList<StoryUnlockCondition> unlockConditions)
			{
				// チャプターに値をセット
				this.StorySummary = parts[0].Summary;
				// Chapter-level title, summary, background and number all come from the first row,
				// so the list must not be empty.
				this.Title = parts[0].StoryName;
				// Each part constructor runs its own master and user lookups, so this costs
				// queries for every part.
				this.MainStoryParts = parts.Select(x => new MainStoryPart(x)).ToList();
				this.BackgroundAssetPath = parts[0].BackgroundAssetPath;
				this.ChapterNo = parts[0].ChapterNo;
				// The chapter name is the localized text formatted with the chapter number.
				this.ChapterName = LocaleDM.GetText("story", "story_part", this.ChapterNo);

				this.IsLocked = isLocked;
				this.UnlockConditions = unlockConditions;

				this.IsUndelivered = false; // 未配信は除外
			}

			/// <summary>
			/// チャプターがロックされているか
			/// </summary>
			/// <value>チャプターロック判定</value>
			public bool IsLocked { get; private set; } // チャプターがロックされているかどうか

			/// <summary>
			/// チャプターが未配信かどうか
			/// </summary>
			/// <value>チャプター未配信判定</value>
			public bool IsUndelivered { get; private set; } // 未実装エリアかどうか

			/// <summary>
			/// 解放条件を取得
			/// </summary>
			/// <value>解除条件</value>
			public IList<StoryUnlockCondition> UnlockConditions { get; private set; } // 解放条件（1つでもクリアされてなかったらアンロックできない）

			/// <summary>
			/// 章番号
			/// </summary>
			/// <value>章番号</value>
			public int ChapterNo { get; private set; }

			/// <summary>
			/// 章名
			/// </summary>
			/// <value>章名</value>
			public string ChapterName { get; private set; }

			/// <summary>
			/// タイトル
			/// </summary>
			/// <value>タイトル</value>
			public string Title { get; private set; }

			/// <summary>
			/// 背景画像パス
			/// </summary>
			/// <value>背景画像パス</value>
			public string BackgroundAssetPath { get; private set; }

			/// <summary>
			/// 章に含まれる部
			/// </summary>
			/// <value>章に含まれる部</value>
			public List<MainStoryPart> MainStoryParts { get; private set; }

			/// <summary>
			/// 作品説明
			/// </summary>
			/// <value>作品説明</value>
			public string StorySummary { get; private set; }

		}

		/// <summary>
		/// 話選択用の部情報
		/// プロローグは全部含んでひとつのパートとして扱う
		/// </summary>
		public class MainStoryPart
		{
			/// <summary>
			/// ストーリー一覧用の話情報を作成して取得する
			/// </summary>
			/// <param name="part">パート情報マスタRow</param>
			public MainStoryPart(StoryMainPartMaster.Row part)
			{
				// Builds a part from its master row; IsNew combines the user's read progress with
				// the part's episode count and the user's points.
				this.PartId = part.Id;
				this.PartNo = part.PartNo;
				this.ChapterNo = part.ChapterNo;
				this.StoryType = StoryType.Main;
				this.StoryIdol = part.Actor;
				// unlocked music data
				LiveMaster.Row liveRow = LiveMaster.Get(part.LiveId);
				// The part's live name is looked up from LiveMaster by the row's LiveId.
				this.UnlockMusicName = liveRow.Name;

				// 部に含まれる話数
				int episodeCnt = StoryMainMaster.Select("WHERE chapter_no = ? AND part_no = ?", part.ChapterNo, part.PartNo).Count();

				UserStoryMainPart userStoryMainPart = null;
				// Defaults to new, so a part with no user record, or one whose newest unlocked
				// episode differs from the last read, is shown as new.
				bool isNew = true;
				// Userが部の情報を持っている場合
				if (UserDM.UserStoryMainPartById.TryGetValue(part.Id, out userStoryMainPart))
				{
					// When the newest unlocked episode is already read, the part is new only if
					// episodes remain and at least one point is held. For example, 3 read of 5
					// with 1 point gives new, while 5 read of 5 does not.
					if (userStoryMainPart.NewEpisodeNo == userStoryMainPart.ReadEpisodeNo)
					{
						// 既読の場合、未読の話が残っていてアンロック可能なら新規
						isNew = userStoryMainPart.ReadEpisodeNo.HasValue
							&& userStoryMainPart.ReadEpisodeNo.Value < episodeCnt
							&& UserDM.StoryMainPoint >= 1;
					}
				}

				this.IsNew = isNew;
			}

			/// <summary>
			/// 0部用のStoryMainPartを作成する
			/// </summary>
			public MainStoryPart()
			{
				// Prologue part with IDs 0, never new, and the initial live as its unlock music.
				this.ChapterNo = 0;
				this.PartId = 0;
				this.PartNo = 0;
				this.StoryIdol = LocaleDM.GetText("story", "mainstory_chapter_actor_prologue");
				this.IsNew = false;
				this.StoryType = StoryType.Prologue;
				LiveMaster.Row liveRow = LiveMaster.Get(Constant.InitialLiveId);
				this.UnlockMusicName = liveRow.Name;
			}

			/// <summary>
			/// 部ID
			/// </summary>
			/// <value>部ID</value>
			public int PartId { get; private set; }

			/// <summary>
			/// 章番号
			/// </summary>
			/// <value>章番号</value>
			public int ChapterNo { get; private set; }
			/// <summary>
			/// 部番号
			/// </summary>
			/// <value>部番号</value>
			public int PartNo { get; private set; }

			/// <summary>
			/// 部内に含まれるストーリーが新しいかどうか
			/// </summary>
			/// <value>新しいストーリー判定</value>
			public bool IsNew { get; private set; }

			/// <summary>
			/// ストーリータイプ
			/// </summary>
			/// <value>タイプ</value>
			public StoryType StoryType { get; private set; }

			/// <summary>
			/// 出演アイドル名
			/// </summary>
			/// <value>アイドル名</value>
			public string StoryIdol { get; private set; }

			/// <summary>
			/// この部を終了して解放された曲名
			/// </summary>
			/// <value>解放された曲名</value>
			public string UnlockMusicName { get; private set; }
		}

		/// <summary>
		/// 話選択用の情報
		/// </summary>
		public class MainStoryEpisode
		{
			/// <summary>
			/// ストーリー一覧用の話情報を作成して取得する
			/// </summary>
			/// <param name="episode">話情報マスタRow</param>
			/// <param name="part">部情報</param>
			/// <param name="episodes">部内の話のリスト</param>
			public MainStoryEpisode(StoryMainMaster.Row episode, MainStoryPart part, List<StoryMainMaster.Row> episodes)
			{
				// Starts locked, not unlockable and not new; the branches below open it according
				// to the user's part record, and the first matching branch wins.
				UnlockDialogTitleText = LocaleDM.GetText("story", "mainstory_info_unlock_condition_2");

				ChapterNo = episode.ChapterNo;
				PartNo = episode.PartNo;
				EpisodeNo = episode.EpisodeNo;
				EpisodeName = LocaleDM.GetText("story", "story_episode", episode.EpisodeNo);
				Title = episode.Title;
				UnlockKeyCount = episode.StoryMainPoint;

				StoryType = part.StoryType;

				IsNew = false;
				IsLock = true;
				IsUnlockable = false;

				UnlockCondition = LocaleDM.GetText("story", "mainstory_info_unlock_condition");

				UserStoryMainPart info = null;
				if (UserDM.UserStoryMainPartById.TryGetValue(part.PartId, out info))
				{
					// Case: the newest unlocked episode is still unread, so it is open and new.
					// For example, with read 2 and new 3, episode 3 lands here, episodes 1 and 2
					// fall to the read-or-earlier branch, and episode 4 stays locked.
					if (info.NewEpisodeNo == episode.EpisodeNo && info.NewEpisodeNo != info.ReadEpisodeNo)
					{
						// newで表示し、解放済み
						IsNew = true;
						IsLock = false;
						IsUnlockable = false;
					}
					else if (episode.EpisodeNo == 1 && info.ReadEpisodeNo == null)
					{
						// 1話目が未読の場合はアンロック可能
						IsNew = UserDM.StoryMainPoint >= 1 ? true : false;
						// Episode 1 of a part with nothing read can be bought; it shows as new
						// only if the user holds at least one point.
						IsLock = false;
						IsUnlockable = true;
					}
					else if (info.ReadEpisodeNo != null && episode.EpisodeNo <= info.ReadEpisodeNo)
					{
						// 閲覧済み含めてアンロック済みの場合
						IsNew = false;
						// Episodes up to the last read one are open with no further action needed.
						IsLock = false;
						IsUnlockable = false;
					}
					else if (episode.EpisodeNo == info.ReadEpisodeNo + 1)
					{
						// まだ買ってないけどアンロック出来る話
						IsNew = UserDM.StoryMainPoint >= 1 ? true : false;
						// The next episode after the last read one can be bought. With
						// ReadEpisodeNo null, the lifted sum is null and never matches, so
						// episodes other than the first stay locked.
						IsLock = false;
						IsUnlockable = true;
					}
				}
				else
				{
					// Without a user record for the part, only the lowest-numbered episode can be
					// unlocked; with episodes 1 to 4, only episode 1 has no earlier episodes, and
					// 2 to 4 stay locked.
					IEnumerable<StoryMainMaster.Row> prevEpisodes = episodes.Where(e => e.EpisodeNo < episode.EpisodeNo);
					// 1話も読んでいない
					if (prevEpisodes.Count() == 0)
					{
						IsNew = UserDM.StoryMainPoint >= 1 ? true : false;
						IsLock = false;
						IsUnlockable = true;
					}
				}

			}

			/// <summary>
			/// DIVeの場合、prologueにはDBに何も入っていないので、パラメータを直接渡して作らせるコンストラクタ
			/// </summary>
			/// <param name="part">プロローグの部分</param>
			/// <param name="title">タイトル</param>
			public MainStoryEpisode(MainStoryPart part, string title)
			{
				// Prologue episode: always open, never new and never unlockable. ChapterNo, PartNo
				// and UnlockKeyCount keep 0, and the unlock texts stay null.
				this.EpisodeNo = 1;
				this.EpisodeName = LocaleDM.GetText("story", "story_episode", this.EpisodeNo);
				this.Title = title;
				this.IsNew = false;
				this.IsLock = false; // 初期状態で解放されているはず
				this.IsUnlockable = false;
				this.StoryType = StoryType.Prologue; // プロローグが入れられているはず
			}

			/// <summary>
			/// 話番号
			/// </summary>
			/// <value>話番号</value>
			public int EpisodeNo { get; private set; }

			/// <summary>
			/// 章番号
			/// </summary>
			/// <value>章番号</value>
			public int ChapterNo { get; private set; }
			/// <summary>
			/// 部番号
			/// </summary>
			/// <value>部番号</value>
			public int PartNo { get; private set; }

			/// <summary>
			/// 話名
			/// </summary>
			/// <value>話度名</value>
			public string EpisodeName { get; private set; }

			/// <summary>
			/// タイトル
			/// </summary>
			/// <value>タイトル</value>
			public string Title { get; private set; }

			/// <summary>
			/// 新しいストーリーかどうか
			/// </summary>
			/// <value>新しいストーリー判定</value>
			public bool IsNew { get; private set; }


			/// <summary>
			/// アンロック可能か
			/// </summary>
			/// <value>アンロック可能判定</value>
			public bool IsUnlockable { get; private set; }


			/// <summary>
			/// 話がロックされているかどうか
			/// </summary>
			/// <value>話のロック判定</value>
			public bool IsLock { get; private set; }

			/// <summary>
			/// ストーリータイプ
			/// </summary>
			/// <value>タイプ</value>
			public StoryType StoryType { get; private set; }

			/// <summary>
			/// 解放に消費するキーの数
			/// </summary>
			/// <value>解放に消費するキーの数</value>
			public int UnlockKeyCount { get; private set; }

			/// <summary>
			/// 解放条件
			/// </summary>
			/// <value>解放条件</value>
			public string UnlockCondition { get; private set; }

			/// <summary>
			/// ストーリー確認ダイアログのタイトル
			/// </summary>
			/// <value>ストーリー確認ダイアログのタイトル</value>
			public string UnlockDialogTitleText { get; private set; }
		}

		/// <summary>
		/// 解放条件
		/// </summary>
		public class StoryUnlockCondition
		{
			/// <summary>
			/// アンロック条件のコンストラクタ
			/// </summary>
			/// <param name="isUnlocked">クリア済みかどうか</param>
			/// <param name="condition">解除条件</param>
			/// <param name="liveId">ライブID</param>
			/// <param name="difficulty">難易度</param>
			public StoryUnlockCondition(Boolean isUnlocked, String condition, int liveId, LiveDifficulty difficulty)
			{
				// One requirement of the previous chapter: the live to clear, the minimum
				// difficulty, its display text, and whether the user has already met it.
				IsUnlocked = isUnlocked;
				Condition = condition;
				LiveId = liveId;
				Difficulty = difficulty;
			}

			/// <summary>
			/// 解放されているかどうか
			/// </summary>
			/// <value>解放されているかどうか</value>
			public Boolean IsUnlocked { get; private set; } // アンロックしていいかどうか（前章のところがすべてクリアされてなければNG）

			/// <summary>
			/// アンロック条件
			/// </summary>
			/// <value>アンロック条件</value>
			public String Condition { get; private set; } // 解放条件（曲名）

			/// <summary>
			/// 曲ID
			/// </summary>
			/// <value>曲ID</value>
			public int LiveId { get; private set; }

			/// <summary>
			/// アンロック条件の難易度
			/// </summary>
			/// <value>アンロック条件の難易度</value>
			public LiveDifficulty Difficulty { get; private set; }
		}
	}
}
