/*
 * Connects the tutorial flow to the server. It reads the current step from the user status,
 * resends the step when the prepared before-step calls for it, and sets up the scripted tutorial
 * live from notes the server supplies. PrepareBeforeTutorialAction passes Step into the shared
 * tutorial state, and NextStep branches on the BeforeTutorialStep held in that state.
 */
using System;
using Penguin.DM.Dbapi;
using SelmeVel;
using SelmeVel.Structure;
using SelmeVel.SVAPI;
using System.Linq;

namespace Penguin.DM
{
	public static class TutorialManagerDM
	{
		public static TutorialStep Step
		{
			get { return State.Inst.UserModel.UserStatus.TutorialStep; }
		}
		public static void PrepareBeforeTutorialAction()
		{
			State.Inst.Tutorial.PrepareBeforeTutorialAction(Step);
		}

		public class LiveTutorialImageDialogInfo
		{
			public LiveTutorialImageDialogInfo(string movieAssetPath, string movieCaption)
			{
				AssetPath = movieAssetPath;
				Caption = movieCaption;
			}

			/// <summary>
			/// 動画のアセットパス
			/// </summary>
			public string AssetPath { get; private set; }

			/// <summary>
			/// 動画キャプション
			/// </summary>
			public string Caption { get; private set; }
		}

		public static void NextStep(Action callback)
		{
			// 開始前ステップを行う必要がある場合は行う
			switch (State.Inst.Tutorial.BeforeTutorialStep)
			{
				// BeforeImageEpisodeからの移行処理
				case TutorialStep.BeforeEpisode:
				// 前回のステップを登録せずクリアしていた場合のために登録し直す
				case TutorialStep.Complete:
					// Only these two before-steps send a request. The returned user model is
					// applied before callback runs, so the callback sees the updated data.
					new TutorialNextStep().Send((TutorialNextStepResponse res) =>
					{
						SelmeVelDM.UserModelDiffDM.UpdateUserModel(res.UserModel);

						callback();
					});
					break;
				default:
					// Any other before-step skips the server and continues at once.
					callback();
					break;
			}
		}

		public static StoryPrologueParam GetStoryPrologueParam()
		{
			return new StoryPrologueParam();
		}

		/// <summary>
		/// ライブ開始時に行う
		/// tutorialMainPlayStepとは直接関係のない状態遷移を行う
		/// </summary>
		public static void LiveStart(Action callback)
		{
			var liveId = Constant.TutorialLiveId;
			var difficulty = (LiveDifficulty)Constant.TutorialLiveDifficulty;

			var liveRow = LiveMaster.Get(liveId);
			var liveDifficultyRow = LiveDifficultyMaster.Get(liveId, difficulty);

			// The live and difficulty rows are loaded before the request and captured. On
			// response, each server note becomes a NoteInfo, and the performance state is replaced
			// before callback runs.
			new TutorialStartLive().Send((TutorialStartLiveResponse res) =>
			{
				var noteInfoList = res.NoteInfoList
					.Select(n => (LiveLogicDM.INoteInfo)new LiveLogicDM.NoteInfo(n.TapTime,
						n.TrackIndex,
						n.LongDuration,
						n.IsLongHead,
						n.IsLongTail,
						n.IsSynchro,
						n.IsSlide,
						n.SlideNoteIconType,
						n.SkillNoteType,
						n.NoteEffect)).ToList();
				State.Inst.LivePerformanceState = new LivePerformanceState(new LivePerformanceTutorial(liveRow, liveDifficultyRow, noteInfoList));
				callback();
			});
		}
	}
}
