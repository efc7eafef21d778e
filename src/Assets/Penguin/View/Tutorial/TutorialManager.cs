/*
 * Static entry points for the onboarding tutorial. The step state is held in TutorialManagerDM,
 * and these methods map the current step to a scene load or open image dialogs for guide scenes.
 * StepNextTutorialAction advances the step and then dispatches, while NextTutorialAction
 * dispatches on the current step without advancing. IsTutorialJustFinished is set when the
 * Complete step is passed and stays set until DisableJustFinished clears it.
 */
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common;
using UnityEngine;
using Loading = Penguin.View.Common.Loading;
using System;
using System.Collections.Generic;
using Jackpot;

namespace Penguin.View.Tutorial
{
	public class TutorialManager
	{
		public static bool IsTutorialJustFinished { get; private set; }

		public static void DisableJustFinished()
		{
			IsTutorialJustFinished = false;
		}

		public static bool InLiveTutorial
		{
			get { return TutorialManagerDM.Step == TutorialStep.LiveTutorial; }
		}

		public static bool Finished
		{
			get { return TutorialManagerDM.Step == TutorialStep.Finished; }
		}

		/// <summary>
		/// 次のチュートリアル
		/// </summary>
		/// <param name="finishedCallback">Finished callback.</param>
		public static void StepNextTutorialAction(Action finishedCallback = null)
		{
			// The dispatch runs in the NextStep callback, so it reads the step after the advance.
			TutorialManagerDM.NextStep(() => NextTutorialAction(finishedCallback));
		}

		/// <summary>
		/// 現在のステップのチュートリアルを実行する
		/// </summary>
		/// <param name="finishedCallback">チュートリアル対象外のステップで呼ばれる.</param>
		public static void NextTutorialAction(Action finishedCallback)
		{
			//次へ進む前にやっておく処理を入れておく
			TutorialManagerDM.PrepareBeforeTutorialAction();

			Memory memory = new Memory();
			// Steps with no case here invoke finishedCallback, which is how callers learn that no
			// tutorial scene applies.
			switch (TutorialManagerDM.Step)
			{
				case TutorialStep.BeforeEpisode://エピソード開始前のチュートリアル
					memory.Set<StoryPrologueParam>(Story.EntryPoint.StoryKey,
						TutorialManagerDM.GetStoryPrologueParam());
					Transition.LoadScene(SceneInfo.Story, memory);
					break;
				case TutorialStep.LiveTutorial:
					// The song's sound is loaded before the performance scene is loaded.
					TutorialManagerDM.LiveStart(() => {
						//曲のサウンド読み込み
						Sound.Instance.Load(LiveLogicDM.LiveDifficultyCueInfoList);
						Transition.LoadScene(SceneInfo.LivePerformance);
					});
					break;
				case TutorialStep.Complete://最終チュートリアル終了時
					// Complete advances the step once more, then sets the just-finished flag
					// before returning to the first title.
					TutorialManagerDM.NextStep(() => {
						IsTutorialJustFinished = true;
						Transition.LoadScene(SubSceneInfo.FirstTitle);
					});
					break;
				default:
					ActionExtends.NullSafeInvoke(finishedCallback);
					break;
			}
		}

		/// <summary>
		/// ガイドシーンを開始する
		/// </summary>
		public static void OpenGuideScene(GuideScene guide)
		{
			var path = GuideSceneDM.GetGuideScene(guide);

			List<ImageDialogRequest> requests = new List<ImageDialogRequest>();

			foreach (var data in path)
			{
				requests.Add(new ImageDialogRequest(data.Path, data.Caption, data.YesLabel, data.NoLabel, data.ToSubSceneName, GuideSceneDM.GetSubSceneParam(data.Guide), null, true, data.Title));
			}

			// No close callback is passed here, unlike the scene-tutorial dialog below.
			IMemory param = ImageDialogItem.CreateParameter(requests, null);
			Common.Dialog.CommonDialog.Open(AssetPath.ImageDialogItemPath, param);
		}

		public static void StackorOpenSceneTutorialDialog(string subSceneName, GuideScene sceneTutorial = default(GuideScene), Action onClosed = null)
		{
			IList<TutorialImageDialogInfo> tutorialInfo = GuideSceneDM.GetSceneTutorialContents(subSceneName, sceneTutorial);

			// When there is nothing to show, onClosed runs immediately so the caller's flow
			// continues.
			if (tutorialInfo == null || tutorialInfo.Count == 0)
			{
				ActionExtends.NullSafeInvoke(onClosed);
				return;
			}

			List<ImageDialogRequest> requests = new List<ImageDialogRequest>();
			foreach (var data in tutorialInfo)
			{
				requests.Add(new ImageDialogRequest(data.Path, data.Caption, data.YesLabel, data.NoLabel, data.ToSubSceneName, GuideSceneDM.GetSubSceneParam(data.Guide), null, true, data.Title));
			}

			IMemory param = ImageDialogItem.CreateParameter(requests, onClosed);
			Common.Dialog.CommonDialog.SuspendOrOpen(AssetPath.ImageDialogItemPath, param);
		}
	}
}
