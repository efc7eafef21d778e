using System.Collections.Generic;
using System.Linq;
using Penguin.DM;
using Penguin.DM.Dbapi;

namespace Penguin.View.Tutorial
{
	/// <summary>
	/// メインプレイチュートリアルの進捗ごとに、サブシーンで出すガイド.
	/// </summary>
	public class TutorialMainPlayGuide
	{
		private const string GlobalMenuPath = "Home/GlobalMenu/";

		private readonly Dictionary<TutorialMainPlay, Dictionary<string, IList<Guide>>> guides = new Dictionary<TutorialMainPlay, Dictionary<string, IList<Guide>>>()
		{
			{ TutorialMainPlay.MainStory, HomeGuide("StoryButton") },
			{ TutorialMainPlay.MainStory2, HomeGuide("StoryButton") },
			{ TutorialMainPlay.Live, HomeGuide("LiveButton") },
			{ TutorialMainPlay.Gacha, HomeGuide("GachaButton") },
			{ TutorialMainPlay.Lesson, HomeGuide("CardButton") },
		};

		/// <summary>
		/// 今の進捗でこのサブシーンに出すガイド. 無ければ null.
		/// </summary>
		public IList<Guide> GetCurrentGuides(SubSceneInfo subScene)
		{
			if (subScene == null || !guides.Values.Any(g => g.ContainsKey(subScene.SubSceneName)) || !TutorialMainPlayDM.IsTutorial())
			{
				return null;
			}

			Dictionary<string, IList<Guide>> bySubScene;
			IList<Guide> result;
			if (!guides.TryGetValue(TutorialMainPlayDM.GetCurrentGuideProgress(), out bySubScene)
				|| !bySubScene.TryGetValue(subScene.SubSceneName, out result))
			{
				return null;
			}
			return result;
		}

		private static Dictionary<string, IList<Guide>> HomeGuide(string globalMenuButton)
		{
			var path = GlobalMenuPath + globalMenuButton;
			return new Dictionary<string, IList<Guide>>()
			{
				{ SubSceneInfo.Home.SubSceneName, new List<Guide>() { new Guide(path, path) } },
			};
		}
	}
}
