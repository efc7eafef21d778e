/*
 * Entry point for the story viewer scene. On awake it binds the story viewer sub-scene. When a
 * sub-scene loads, it makes sure the sub-scene's parameter is a Jackpot.Memory, creating an empty
 * one if none is set, and passes it on so the lists can restore their state.
 */
using UnityEngine;

using Penguin.DM;
using Penguin.View;

namespace Penguin.StoryTool.View.StoryViewer
{
    public class EntryPoint : EntryPointBase
    {
		[SerializeField]
		private StoryViewerSubScene storyViewerSubScene;

        #region Protected Methods

        protected override void OnAwake()
        {
			storyViewerSubScene.BindEntryPoint(this);
		}

		protected override void OnLoadSubScene(Penguin.View.SubScene subScene)
		{
			if(subScene.Param == null)
			{
				subScene.UpdateParam(new Jackpot.Memory());
			}

			// The as cast yields null if Param holds a different type.
			Jackpot.Memory memory = subScene.Param as Jackpot.Memory;
			storyViewerSubScene.BindSubSceneParam(memory);
		}
		#endregion
    }
}
