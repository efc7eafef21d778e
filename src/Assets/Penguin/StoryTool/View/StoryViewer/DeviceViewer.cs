/*
 * Device-mode story viewer that always browses scenarios from master data. Initialize must run
 * before Setup, because Setup hands the stored sub-scene to a new MasterList, and Back relies on
 * Setup having created that list.
 */
using UnityEngine;
using UnityEngine.UI;

using Jigbox.Components;
using Penguin.View;
using Penguin.Extends;

namespace Penguin.StoryTool.View.StoryViewer
{
    public class DeviceViewer : ViewBase
    {
		IScenarioList scenarioList;
		StoryViewerSubScene storyViewerSubScene;
		public void Initialize (StoryViewerSubScene storyViewerSubScene)
		{
			this.storyViewerSubScene = storyViewerSubScene;
		}

		public void Setup(Jackpot.Memory memory)
		{
			scenarioList = new MasterList(storyViewerSubScene);
			scenarioList.BindSubSceneParam(memory);
		}

		public bool Back()
		{
			// Returns the list's answer, which tells the caller whether the back step was handled
			// inside the list.
			return scenarioList.Back();
		}
    }
}
