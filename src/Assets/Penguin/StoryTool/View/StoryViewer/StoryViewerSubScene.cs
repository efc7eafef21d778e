using System;
using System.Collections.Generic;
using UnityEngine;

using Jigbox.Components;
using Penguin.Extends;
using Penguin.View;
using Penguin.View.Story;
using ScenarioFile = Penguin.DM.StorySelectDebugDM.ScenarioFile;

namespace Penguin.StoryTool.View.StoryViewer
{
	/// <summary>
	/// シナリオ一覧を表示し、選んだシナリオをストーリーシーンで再生する
	/// </summary>
	public class StoryViewerSubScene : SubSceneBase
	{
		public static readonly string ScriptExtention = ".txt";

		[SerializeField]
		private EditorViewer editorViewer;
		[SerializeField]
		private DeviceViewer deviceViewer;
		[SerializeField]
		private SimpleButton scriptFileButton;
		[SerializeField]
		private RectTransform scriptFileButtonParent;

		private EntryPoint entryPoint;
		private List<SimpleButton> scriptFileButtons = new List<SimpleButton>();

		#region 公開

		public void BindEntryPoint(EntryPoint entryPoint)
		{
			this.entryPoint = entryPoint;
			editorViewer.Initialize(this);
			deviceViewer.Initialize(this);
		}

		public void BindSubSceneParam(Jackpot.Memory memory)
		{
#if UNITY_EDITOR
			deviceViewer.gameObject.SetActive(false);
			editorViewer.Setup(memory);
#else
			editorViewer.gameObject.SetActive(false);
			deviceViewer.Setup(memory);
#endif
		}

		public bool Back()
		{
#if UNITY_EDITOR
			return editorViewer.Back();
#else
			return deviceViewer.Back();
#endif
		}

		/// <summary>
		/// シナリオファイル(またはフォルダ)ごとにボタンを作り直す
		/// </summary>
		public void CreateScriptFileButtons(List<ScenarioFile> scenarioFiles, Action<ScenarioFile> onClick)
		{
			foreach (var button in scriptFileButtons)
			{
				Destroy(button.gameObject);
			}
			scriptFileButtons.Clear();

			scriptFileButton.gameObject.SetActive(false);
			foreach (var scenarioFile in scenarioFiles)
			{
				var file = scenarioFile;
				var button = Instantiate(scriptFileButton, scriptFileButtonParent, false);
				button.name = file.Title;
				button.gameObject.SetActive(true);
				button.SetText(file.Title);
				button.AddEvent(InputEventType.OnClick, () => onClick(file));
				scriptFileButtons.Add(button);
			}
		}

		/// <summary>
		/// 選んだシナリオをストーリーシーンで再生する(終わるとこのシーンに戻る)
		/// </summary>
		public void ChooseScriptFile(ScenarioFile scenarioFile)
		{
			StorySubScene.IsStoryTool = true;
			Transition.LoadScene(SceneInfo.Story, scenarioFile.Path);
		}

		#endregion 公開
	}
}
