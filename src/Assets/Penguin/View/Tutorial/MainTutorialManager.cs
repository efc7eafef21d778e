/*
 * Drives the step-by-step main-play tutorial inside a subscene. StartMissionGuide fetches the
 * guides for the subscene and loads the barrier overlay once; NextMissionGuide then starts
 * ShowGuideAnimation for the guide at guideIndex. That coroutine waits for Live2D, open dialogs
 * and target objects, then hands NextMissionGuide to the barrier as the continuation, so guides
 * are chained through the barrier rather than by a loop. Target paths use '/' segments, an
 * optional leading ForefrontCanvas root and '(A|B)' alternatives.
 */
using System.Collections;
using System.Collections.Generic;
using Jackpot;
using Jigbox.Components;
using Jigbox.Delegatable;
using Jigbox.Tween;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Canvas;
using Penguin.View.Common.Dialog;
using UnityEngine;
using UnityEngine.UI;
using System;
using Penguin.View.Story;

namespace Penguin.View.Tutorial
{
	public class MainTutorialManager : SingletonMonoBehaviour<MainTutorialManager>
	{
		public bool IsPlaying { get; private set; }

		public bool IsDialogWaiting { get; private set; }

		private TutorialBarrier barrier;
		private TutorialMainPlayGuide tutorialMainPlayGuide = new TutorialMainPlayGuide();
		private IList<Guide> guides;
		/// <summary>
		/// Index of the next guide to start; it is incremented right after a guide starts, so while
		/// a guide is shown it is one past that guide.
		/// </summary>
		private int guideIndex;
		private Transform currentRootObject;
		private SubSceneInfo subScene;
		/// <summary>
		/// Non-null while a guide is still waiting for its targets; it is cleared once focus
		/// begins, and ClickFocusButton uses it as a gate.
		/// </summary>
		private Coroutine currentCoroutine;
		private bool isSuspend;

		/// <summary>
		/// サブシーン内でのチュートリアル開始.
		/// </summary>
		/// <param name="subScene">サブシーン情報.</param>
		/// <param name="rootObject">サブシーンのルートオブジェクト.</param>
		public void StartMissionGuide(SubSceneInfo subScene, Transform rootObject)
		{
			this.subScene = subScene;

			guides = tutorialMainPlayGuide.GetCurrentGuides(subScene);
			guideIndex = 0;

			// The subscene has no guides, so any waiting coroutine is stopped and the tutorial is
			// marked as not playing, but the barrier is kept.
			if (guides == null)
			{
				if (currentCoroutine != null)
				{
					StopCoroutine(currentCoroutine);
					currentCoroutine = null;
				}

				IsPlaying = false;
				currentRootObject = null;
				return;
			}

			IsPlaying = true;
			currentRootObject = rootObject;

			// The barrier is created only once and reused by later subscenes.
			if(barrier != null)
			{
				NextMissionGuide();
				return;
			}

			// The guarded loading screen covers the asynchronous prefab load and is hidden in its
			// callback.
			Loading.Show(Loading.LoadingType.Guarded);

			AssetLoader.LoadAsync<GameObject>(TutorialMainPlayDM.GetGuideBarrierPath(), prefab =>
			{
				Loading.Hide(Loading.LoadingType.Guarded);
				barrier = Instantiate(prefab).GetComponent<TutorialBarrier>();
				barrier.Setup(this);
				NextMissionGuide();
			});
		}

		/// <summary>
		/// チュートリアル中のシーン遷移チェック
		/// </summary>
		/// <param name="sceneTransitionAction">元の遷移動作.</param>
		public void TutorialSceneTransitionCheck(Action sceneTransitionAction)
		{
			// For MainStory2, Live and Gacha the requested transition is replaced by a fixed
			// scene; every other progress value runs the original action.
			switch (TutorialMainPlayDM.GetCurrentGuideProgress())
			{
				case TutorialMainPlay.MainStory:
					sceneTransitionAction.NullSafeInvoke();
					break;
				case TutorialMainPlay.MainStory2:
					Transition.LoadScene(SceneInfo.StorySelect);
					break;
				case TutorialMainPlay.Live:
					Transition.LoadScene(SceneInfo.LivePrepare);
					break;
				case TutorialMainPlay.Gacha:
					Transition.LoadScene(SceneInfo.Gacha);
					break;
				case TutorialMainPlay.Lesson:
					sceneTransitionAction.NullSafeInvoke();
					break;
				default:
					sceneTransitionAction.NullSafeInvoke();
					break;
			}
		}

		public void ClickFocusButton()
		{
			// Clicks are ignored while a guide is still being prepared.
			if(currentCoroutine == null && barrier != null)
				barrier.OnClickFocusButton(NextMissionGuide);
		}

		public void SuspendTutorial()
		{
			if (barrier != null && IsPlaying)
			{
				isSuspend = true;
				// Steps back so that ResumeTutorial shows the current guide again. For example,
				// while guide 2 is shown the index is 3; suspending sets it to 2.
				guideIndex--;
				barrier.SuspendTutorial();
			}
		}

		public void ResumeTutorial()
		{
			if(!isSuspend)
				return;

			isSuspend = false;
			NextMissionGuide();
		}

		protected override void OnFinish()
		{
			if(barrier != null)
				Destroy(barrier.gameObject);
		}

		private void NextMissionGuide()
		{
			// Past the last guide the tutorial stops playing. For example, with 3 guides and
			// guideIndex 3, 2 < 3 ends it.
			if (guides.Count - 1 < guideIndex)
			{
				IsPlaying = false;
				return;
			}

			currentCoroutine = StartCoroutine(ShowGuideAnimation(guides[guideIndex]));
			guideIndex++;
		}

		private IEnumerator ShowGuideAnimation(Guide guide)
		{
			// On a Live2D entry point the screen stays locked until that entry point stops asking
			// the guide to wait.
			var live2dEntryPoint = ViewUtility.GetCurrentEntryPoint().GetComponent<ILive2DEntryPoint>();
			if (live2dEntryPoint != null)
			{
				barrier.ScreenLock();
				while (live2dEntryPoint.IsTutorialGuideWait)
				{
					yield return new WaitForEndOfFrame();
				}
				barrier.ScreenUnLock();
			}

			// Guides that are not dialogs wait, polling every 0.1 s, until no dialog is open;
			// IsDialogWaiting exposes this wait.
			while (!guide.IsDialog && Base.ExistAnyDialog())
			{
				IsDialogWaiting = true;
				yield return new WaitForSeconds(0.1f);
			}

			IsDialogWaiting = false;
			// Guides that are not dialogs lock the screen before their target is searched, and
			// dialog guides lock only after it is found.
			if (guide.IsDialog == false)
			{
				barrier.ScreenLock();
			}
			
			Transform maskTarget;
			// Polls until the path resolves, with no timeout.
			while ((maskTarget = GetGameObjectFromPath(currentRootObject, guide.CursorTrackObjectPath)) == null)
			{
				yield return new WaitForSeconds(0.1f);
			}

			if (guide.IsDialog)
			{
				barrier.ScreenLock();
			}

			while (!maskTarget.gameObject.activeInHierarchy)
			{
				yield return new WaitForSeconds(0.1f);
			}

			Transform buttonObject;
			while ((buttonObject = GetGameObjectFromPath(currentRootObject, guide.NextButtonPath)) == null)
			{
				yield return new WaitForSeconds(0.1f);
			}

			// The mask target is passed as a RectTransform, and NextMissionGuide is passed as the
			// continuation to the next guide.
			barrier.StartFocus(buttonObject.GetComponent<ButtonBase>(), maskTarget as RectTransform, guide, NextMissionGuide);
			
			// Cleared so that ClickFocusButton is accepted from now on.
			currentCoroutine = null;
		}

		private Transform GetGameObjectFromPath(Transform currentObject, string path)
		{
			string[] pathObjects = path.Split('/');

			// 強制移動用処理
			if (pathObjects.Length != 0 && pathObjects[0] == "ForefrontCanvas")
			{
				// A leading ForefrontCanvas segment moves the search root to the forefront canvas
				// instance, whatever root was passed in.
				currentObject = ForefrontCanvas.Instance.transform;
			}

			List<string> cutPathObjects = new List<string>();
			cutPathObjects.AddRange(pathObjects);

			Transform targetObject = FindObjectByNames (currentObject, cutPathObjects);

			return targetObject;
		}

		/// <summary>
		/// (A|B|~)のように"|"区切りで指定されているとありえそうなパス全てを確認する<br/>
		/// (A|B|~)は一つのパス名でのみ使用可能<br/>
		/// 以下パスでは、"MainCanvas/BottomNavigationArea/GachaButton"と"MainCanvas/BottomNavigationArea/SubInGachaButton/GachaButton"を確認する.<br/>
		/// MainCanvas/BottomNavigationArea/(GachaButton|SubInGachaButton/GachaButton)
		/// </summary>
		/// <returns>The object by names.</returns>
		/// <param name="currentObject">Current object.</param>
		/// <param name="pathObjects">Path objects.</param>
		private Transform FindObjectByNames(Transform currentObject, List<string> pathObjects)
		{
			// Walks the segments with Transform.Find. For a parenthesised segment, each
			// alternative plus the remaining segments is searched recursively from the current
			// object, and the first hit is returned.
			for (int index = 0; index < pathObjects.Count; ++index)
			{
				if (pathObjects[index].StartsWith("(") && pathObjects[index].EndsWith(")"))
				{
					string[] back = pathObjects[index]
						.Trim(new[] {'(', ')'}) // かっこを取り除く
						.Split('|'); // |で分解する

					foreach (string t in back)
					{
						List<string> searchPathSet = new List<string>();
						searchPathSet.Add(t);
						searchPathSet.AddRange(pathObjects.GetRange(index + 1, pathObjects.Count - index - 1));
						Transform findObject = FindObjectByNames(currentObject, searchPathSet);
						if (findObject == null)
						{
							continue;
						}
						return findObject; // 良さそうなのが見つかったので返す
					}
					// None of the alternatives resolved, so the search fails rather than going on
					// to later segments.
					return null;
				}
				else
				{
					Transform findObject = FindObject(currentObject, pathObjects[index]);
					if (findObject == null)
					{
						// Any missing segment ends the search with null.
						return null;
					}
					currentObject = findObject;
				}
			}

			// An empty segment list returns the starting transform unchanged.
			return currentObject;
		}

		/// <summary>
		/// 指定されたオブジェクトを検索する.
		/// </summary>
		/// <returns>Found objectなければnull.</returns>
		private Transform FindObject(Transform currentObject, string name)
		{
			// Transform.Find looks up a child by name, and the name may itself be a '/' path.
			Transform t = currentObject.Find(name);
			if (t != null)
			{
				currentObject = t;
			}
			else
			{
				return null;
			}

			return currentObject;
		}
	}
}
