/*
 * Fills a side-story idol selection screen from the idol data list. Setup gives each
 * IdolThumbnailMedium under each child of this object, in order, the next idol in the list. A
 * click plays that idol's selection voice and asks the bound entry point to open the card
 * sub-scene for it. BindEntryPoint must run before Setup, because Setup sets the title through the
 * entry point.
 */
using Jackpot;
using Penguin.DM;
using Penguin.View.Common.Card;

namespace Penguin.View.StorySelect
{
	public class SideStoryIdol : SubSceneBase
	{
		public override string TransitionAssetPath
		{
			get
			{
				return AssetPath.ClearFadeTransitionPath;
			}
		}

		public void BindEntryPoint(EntryPoint e)
		{
			entryPoint = e;
		}

		public override void Setup(object param)
		{
			base.Setup(param);
			Setup();
			entryPoint.SetTitle(LocaleDM.GetText("story", "ui_View_StorySelect_SideStory_SideStoryIdol_1"), LocaleDM.GetText("story", "ui_View_StorySelect_SideStory_SideStoryIdol_2"));
		}

		private void Setup()
		{
			var sideStoryIdolList = StorySelectSideDM.GetSideStoryIdolList();
			int num = 0;
			for (int i = 0; i < base.transform.childCount; i++)
			{
				IdolThumbnailMedium[] componentsInChildren = base.transform.GetChild(i).GetComponentsInChildren<IdolThumbnailMedium>();
				foreach (IdolThumbnailMedium idolThumbnailMedium in componentsInChildren)
				{
					// num keeps counting across all children, so the list needs at least as many
					// idols as there are thumbnails, or the index goes out of range.
					idolThumbnailMedium.Setup(sideStoryIdolList[num++], OnClickIdol);
				}
			}
		}

		private void OnClickIdol(IIdol iidol)
		{
			var idol = iidol as Penguin.DM.Idol;
			SingletonMonoBehaviour<Sound>.Instance.Play(StorySelectSideDM.GetIdolSelectSystemVoiceCueInfo(idol));
			entryPoint.LoadSubScene(SubSceneInfo.SideStoryCard, idol, true);
		}

		private EntryPoint entryPoint;
	}
}
