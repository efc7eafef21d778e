/*
 * Browses scenario scripts on disk, starting from a root script directory. Each ChangeDirectory
 * saves the current path in the shared memory, lists subfolders and then script files as buttons,
 * and routes clicks back to OnClickStoryButton. A click on a script opens it and a click on a
 * folder navigates into it. Back moves to the parent folder until the root is reached and then
 * returns false.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using ScenarioFile = Penguin.DM.StorySelectDebugDM.ScenarioFile;

namespace Penguin.StoryTool.View.StoryViewer
{
	public class FileList : IScenarioList
	{
		/// <summary>
		/// Memory key holding the last directory shown, so a reloaded sub-scene can return to it.
		/// </summary>
		public static readonly string FileListRecoveryKey = "FileListRecoveryKey";

		private StoryViewerSubScene storyViewerSubScene;
		private DirectoryInfo currentDirectory;
		private Jackpot.Memory memory;

		public FileList(StoryViewerSubScene storyViewerSubScene, string scenarioScriptDirectoryPath)
		{
			this.storyViewerSubScene = storyViewerSubScene;
			this.ScenarioScriptDirectoryPath = scenarioScriptDirectoryPath;
		}

		private readonly string ScenarioScriptDirectoryPath;

		private string ReplacePath
		{
			get
			{
				return Path.Combine(Application.dataPath, "Products/Resources/");
			}
		}

		public void BindSubSceneParam(Jackpot.Memory memory)
		{
			this.memory = memory;
			// Reopens the saved directory if there is one; otherwise starts at the root.
			if (memory.Contains(FileListRecoveryKey) == true)
			{
				ChangeDirectory(memory.Get<string>(FileListRecoveryKey));
			}
			else
			{
				ChangeDirectory(ScenarioScriptDirectoryPath);
			}
		}

		public void Reload()
		{
			ChangeDirectory(ScenarioScriptDirectoryPath);
		}

		public bool Back()
		{
			// Compared as exact strings, so only a FullName identical to the root path counts as
			// the top level.
			if (currentDirectory.FullName != ScenarioScriptDirectoryPath)
			{
				ChangeDirectory(currentDirectory.Parent.FullName);
				return true;
			}

			return false;
		}

		private void ChangeDirectory(string directoryPath)
		{
			var scenarioFileList = new List<ScenarioFile>();

			// memory is null only if ChangeDirectory runs before BindSubSceneParam; in that case
			// nothing is saved.
			if(memory != null)
			{
				memory.Set<string>(FileListRecoveryKey, directoryPath);
			}

			currentDirectory = new DirectoryInfo(directoryPath);
			var directoryInfos = currentDirectory.GetDirectories();
			foreach (var directoryInfo in directoryInfos)
			{
				// ファイルが入っているフォルダ名を取得
				string txt = Path.GetFileNameWithoutExtension(directoryInfo.Name);
				// Folders keep their full path, which OnClickStoryButton later hands back to
				// ChangeDirectory.
				scenarioFileList.Add(new ScenarioFile(txt, Path.Combine(directoryPath, directoryInfo.Name)));
			}

			// Only files ending in the script extension are listed.
			var scriptFileInfos = currentDirectory.GetFiles("*" + StoryViewerSubScene.ScriptExtention);
			foreach (var scriptFileInfo in scriptFileInfos)
			{
				// .にスクリプトを見失うので拡張子をはずす
				string txt = Path.GetFileNameWithoutExtension(scriptFileInfo.Name);

				// ReplacePathは削除
				string path = Path.Combine(directoryPath.Replace(this.ReplacePath, string.Empty), scriptFileInfo.Name);
				scenarioFileList.Add(new ScenarioFile(txt, path));
			}

			storyViewerSubScene.CreateScriptFileButtons(scenarioFileList, OnClickStoryButton);
		}

		private void OnClickStoryButton(ScenarioFile scenarioFile)
		{
			// Script entries are recognised by their extension; any other entry is treated as a
			// folder.
			if (scenarioFile.Path.EndsWith(StoryViewerSubScene.ScriptExtention))
			{
				storyViewerSubScene.ChooseScriptFile(scenarioFile);
			}
			else
			{
				ChangeDirectory(scenarioFile.Path);
			}
		}
	}
}
