/*
 * Editor-mode story viewer. It switches between a master-data scenario list and a file-system list
 * of scenario scripts, opens the scenario folders through Process.Start, reloads the list, and
 * slides a button menu in and out with a tween. Initialize wires the buttons and builds the tween
 * and must come before Setup. Setup picks the list type from the sub-scene memory. Switching list
 * type clears that memory so the new list starts fresh.
 */
using Penguin.Extends;
using Penguin.View;
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;

namespace Penguin.StoryTool.View.StoryViewer
{
	/// <summary>
	/// 編集モードのビュー
	/// </summary>
	public class EditorViewer : ViewBase
	{
		/// <summary>
		/// Anchored X positions for the button grid. 0 is the open menu and 800 the closed one.
		/// </summary>
		private static readonly float OpenButtonGridPositionX = 0f;
		private static readonly float CloseButtonGridPositionX = 800f;

		private IScenarioList scenarioList;
		private StoryViewerSubScene storyViewerSubScene;
		[SerializeField]
		private SimpleButton openScenarioFolderButton;
		[SerializeField]
		private SimpleButton openScenarioScriptFolderButton;
		[SerializeField]
		private SimpleButton reloadButton;
		[SerializeField]
		private SimpleButton listTypeMasterButton;
		[SerializeField]
		private SimpleButton listTypeFileButton;
		[SerializeField]
		private SimpleButton menuButton;
		[SerializeField]
		private GameObject openImage;
		[SerializeField]
		private GameObject closeImage;
		[SerializeField]
		private RectTransform buttonGrid;

		private Jackpot.Memory memory;
		/// <summary>
		/// Starts false, so the first menu click opens the menu and moves the grid to X = 0.
		/// </summary>
		private bool isOpenMenu;
		private Jigbox.Tween.TweenVector2 menuAnimationTween;

		#region 属性

		private string ScenarioDirectoryPath
		{
			get
			{
				// Both folder paths are built from Application.dataPath.
				return Path.Combine(Application.dataPath, "Products/Default/Texts/Scenario");
			}
		}

		private string ScenarioScriptDirectoryPath
		{
			get
			{
				return Path.Combine(Application.dataPath, "Products/Resources/Default/ScenarioScripts/Scripts");
			}
		}

		#endregion 属性

		#region 公開

		public void Initialize(StoryViewerSubScene storyViewerSubScene)
		{
			this.storyViewerSubScene = storyViewerSubScene;

			this.openScenarioFolderButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickOpenScenarioFolderButton);
			this.openScenarioScriptFolderButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickOpenScenarioScriptFolderButton);
			this.reloadButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnReloadButton);
			this.listTypeMasterButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnListTypeMasterButton);
			this.listTypeFileButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnListTypeFileButton);

			// Built once and reused by every menu click. Each update writes the tweened value into
			// the grid's anchored position.
			menuAnimationTween = new Jigbox.Tween.TweenVector2();
			menuAnimationTween.Duration = 0.5f;
			menuAnimationTween.EasingType = Jigbox.Tween.EasingType.EaseInOut;
			menuAnimationTween.MotionType = Jigbox.Tween.MotionType.Back;
			menuAnimationTween.OnUpdate((Jigbox.Tween.ITween<Vector2> tween) =>
			{
				buttonGrid.anchoredPosition = tween.Value;
			});

			this.menuButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickMenu);
		}

		public void Setup(Jackpot.Memory memory)
		{
			this.memory = memory;
			// If the memory holds the MasterList recovery key, the viewer returns in master mode;
			// otherwise it defaults to the script-folder file list.
			if(memory.ContainsKey(MasterList.MasterListRecoveryKey))
			{
				scenarioList = new MasterList(storyViewerSubScene);
			}
			else
			{
				scenarioList = new FileList(storyViewerSubScene, ScenarioScriptDirectoryPath);
			}
			scenarioList.BindSubSceneParam(memory);
		}

		public bool Back()
		{
			return scenarioList.Back();
		}
		#endregion 公開

		#region 非公開

		/// <summary>
		/// 「シナリオフォルダを開く」ボタンがクリックされた時に呼び出される
		/// </summary>
		private void OnClickOpenScenarioFolderButton()
		{
			// Hands the folder path to Process.Start.
			Process.Start(ScenarioDirectoryPath);
		}

		/// <summary>
		/// 「シナリオスクリプトフォルダを開く」ボタンがクリックされた時に呼び出される
		/// </summary>
		private void OnClickOpenScenarioScriptFolderButton()
		{
			Process.Start(ScenarioScriptDirectoryPath);
		}

		/// <summary>
		/// 「リロード」ボタンがクリックされた時に呼び出される
		/// </summary>
		private void OnReloadButton()
		{
			// Reload behaviour depends on the active list; FileList returns to its root folder.
			scenarioList.Reload();
		}

		/// <summary>
		/// 「マスターデータを使用するのモード」のボタンがクリックされた時に呼び出される
		/// </summary>
		private void OnListTypeMasterButton()
		{
			ChangeListType(true);
		}

		/// <summary>
		/// 「ファイルを使用するモード」のボタンがクリックされた時に呼び出される
		/// </summary>
		private void OnListTypeFileButton()
		{
			ChangeListType(false);
		}

		/// <summary>
		/// リスト形式の変更
		/// </summary>
		/// <param name="isMaster">trueならマスター、falseならFile</param>
		private void ChangeListType(bool isMaster)
		{
			if (isMaster)
			{
				scenarioList = new MasterList(storyViewerSubScene);
			}
			else
			{
				scenarioList = new FileList(storyViewerSubScene, ScenarioScriptDirectoryPath);
			}

			// Clears every stored key before binding, so state saved by the previous list, such as
			// FileList's last folder, is not picked up by the new one.
			memory.RemoveAll();
			scenarioList.BindSubSceneParam(memory);
		}

		protected void OnClickMenu()
		{
			isOpenMenu = !isOpenMenu;

			openImage.SetActive(!isOpenMenu);
			closeImage.SetActive(isOpenMenu);

			// Opening moves the grid to 0 and closing moves it to 800.
			float x = OpenButtonGridPositionX;
			if(!isOpenMenu) { x = CloseButtonGridPositionX; }

			// Starting from the grid's current position lets a click during an animation turn it
			// around smoothly. The Y position is kept.
			menuAnimationTween.Begin = buttonGrid.anchoredPosition;
			menuAnimationTween.Final = new Vector2(x, buttonGrid.anchoredPosition.y);
			menuAnimationTween.Start();
		}


		#endregion 非公開
	}
}
