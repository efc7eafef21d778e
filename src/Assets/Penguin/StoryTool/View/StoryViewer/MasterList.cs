using System.Collections.Generic;
using Penguin.DM;
using Penguin.DM.Dbapi;
using ScenarioFile = Penguin.DM.StorySelectDebugDM.ScenarioFile;

namespace Penguin.StoryTool.View.StoryViewer
{
	/// <summary>
	/// マスターデータからシナリオを選ぶリスト(メイン章 / サイドのアイドル・カード / イベント)
	/// </summary>
	public class MasterList : IScenarioList
	{
		public static readonly string MasterListRecoveryKey = "MasterListRecoveryKey";

		private static readonly string MainFolder = "main";
		private static readonly string SideFolder = "side";
		private static readonly string EventFolder = "event";
		private static readonly char Separator = '/';

		private StoryViewerSubScene storyViewerSubScene;
		private Jackpot.Memory memory;
		private string currentFolder = string.Empty;

		public MasterList(StoryViewerSubScene storyViewerSubScene)
		{
			this.storyViewerSubScene = storyViewerSubScene;
		}

		public void BindSubSceneParam(Jackpot.Memory memory)
		{
			this.memory = memory;
			ChangeFolder(memory.Get<string>(MasterListRecoveryKey, string.Empty));
		}

		public void Reload()
		{
			ChangeFolder(string.Empty);
		}

		public bool Back()
		{
			if (string.IsNullOrEmpty(currentFolder))
			{
				return false;
			}

			var index = currentFolder.LastIndexOf(Separator);
			ChangeFolder(index < 0 ? string.Empty : currentFolder.Substring(0, index));
			return true;
		}

		private void ChangeFolder(string folder)
		{
			if (folder == EventFolder)
			{
				StorySelectDebugDM.FetchLiveEventList(() => ShowFolder(folder));
				return;
			}
			ShowFolder(folder);
		}

		private void ShowFolder(string folder)
		{
			currentFolder = folder;
			if (memory != null)
			{
				memory.Set<string>(MasterListRecoveryKey, folder);
			}

			var list = new List<ScenarioFile>();
			var names = folder.Split(Separator);
			if (string.IsNullOrEmpty(folder))
			{
				list.Add(new ScenarioFile(MainFolder, MainFolder));
				list.Add(new ScenarioFile(SideFolder, SideFolder));
				list.Add(new ScenarioFile(EventFolder, EventFolder));
			}
			else if (names[0] == MainFolder && names.Length == 1)
			{
				foreach (var chapterNo in StorySelectDebugDM.GetMainStoryChapterList())
				{
					list.Add(new ScenarioFile(chapterNo + "章", folder + Separator + chapterNo));
				}
			}
			else if (names[0] == MainFolder)
			{
				list.AddRange(StorySelectDebugDM.GetMainStoryEpisodeList(int.Parse(names[1])));
			}
			else if (names[0] == SideFolder && names.Length == 1)
			{
				foreach (var idol in StorySelectDebugDM.GetSideStoryIdolList())
				{
					list.Add(new ScenarioFile(idol.Name, folder + Separator + idol.Id));
				}
			}
			else if (names[0] == SideFolder && names.Length == 2)
			{
				foreach (var card in StorySelectDebugDM.GetSideStoryCardList(int.Parse(names[1])))
				{
					list.Add(new ScenarioFile(card.Item1, folder + Separator + card.Item2));
				}
			}
			else if (names[0] == SideFolder)
			{
				list.AddRange(StorySelectDebugDM.GetSideStoryEpisodeList(int.Parse(names[2])));
			}
			else if (names[0] == EventFolder && names.Length == 1)
			{
				foreach (var liveEvent in StorySelectDebugDM.GetEventStoryEventList())
				{
					list.Add(new ScenarioFile(liveEvent.Title, folder + Separator + liveEvent.EventId));
				}
			}
			else if (names[0] == EventFolder)
			{
				list.AddRange(StorySelectDebugDM.GetEventStoryEpisodeList(int.Parse(names[1])));
			}

			storyViewerSubScene.CreateScriptFileButtons(list, OnClickStoryButton);
		}

		private void OnClickStoryButton(ScenarioFile scenarioFile)
		{
			if (scenarioFile.Path.StartsWith(Constant.ScenarioScriptPathPrefix))
			{
				storyViewerSubScene.ChooseScriptFile(scenarioFile);
			}
			else
			{
				ChangeFolder(scenarioFile.Path);
			}
		}
	}
}
