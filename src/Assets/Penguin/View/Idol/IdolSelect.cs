/*
 * Idol selection sub-scene: each child transform holds the thumbnails of one idol group. Setup
 * fills them with that group's idols. A click sets the entry point's current idol, plays the
 * idol's selection voice and loads the IdolTop sub-scene. LoadAssets loads the selection screen's
 * own background theme rather than an idol's.
 */
using System;
using System.Linq;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common.Card;
using Penguin.View.Common.Scroll;
using UnityEngine;
using DM = Penguin.DM;

namespace Penguin.View.Idol
{
	public class IdolSelect : SubSceneBase
	{
		EntryPoint entryPoint;

		public override string TransitionAssetPath { get { return AssetPath.ClearFadeTransitionPath; } }

		public void BindEntryPoint(EntryPoint e)
		{
			entryPoint = e;
		}

		public override void Setup(object param)
		{
			entryPoint.SetSceneTitle(DM.LocaleDM.GetText("idol", "ui_View_Idol_IdolSelect_1"), DM.LocaleDM.GetText("idol", "ui_View_Idol_IdolSelect_2"));

			// The i-th child is paired with the i-th IdolGroup value in declaration order, so
			// there must be no more children than group values.
			var types = Enum.GetValues(typeof(IdolGroup)).Cast<IdolGroup>().ToArray();
			var idolGroups = IdolTopDM.GetAllGroupIdols();
			for (int i = 0; i < transform.childCount; i++)
			{
				var thumbnails = transform.GetChild(i).GetComponentsInChildren<IdolThumbnailMedium>();
				var idols = idolGroups[types[i]];
				// Each group needs at least as many idols as its child has thumbnails, since
				// idols[j] is indexed directly.
				for (int j = 0; j < thumbnails.Length; j++)
				{
					thumbnails[j].Setup(idols[j], OnClickIdol);
				}
			}
		}

		/// <summary>
		/// 背景のアセットの読み込み
		/// </summary>
		/// <returns>The assets.</returns>
		public override IAsyncOperation LoadAssets()
		{
			// Called without an idol id, giving the theme used on the selection screen.
			var theme = IdolTopDM.GetBackgroundImageAssetTheme();
			return entryPoint.GetBGController().LoadBackground(theme, entryPoint.ChangeBackgroundImage);
		}

		/// <summary>
		/// サムネイルが選択された時
		/// </summary>
		/// <param name="iidol">Iidol.</param>
		private void OnClickIdol(IIdol iidol)
		{
			var idol = iidol as Penguin.DM.Idol;
			// CurrentIdol is set before LoadSubScene so the IdolTop sub-scene starts with the
			// chosen idol.
			entryPoint.UpdateCurrentIdol(idol);

			Sound.Instance.Play(IdolTopDM.GetIdolSelectSystemVoiceCueInfo(idol.IdolId));

			entryPoint.LoadSubScene(SubSceneInfo.IdolTop);
		}
	}
}
