/*
 * A single banner cell that loads its image and, when clicked, plays the decision sound and acts
 * on the banner's transition type by opening a URL, opening a notice or shop dialog, or loading a
 * scene. ButtonClick sends each type to ShowDialog or TransitionTargetScene, which maps the type
 * to a scene through GetSceneInfo and passes the banner's parameter along. Setup has to run before
 * any click, because every path reads the stored banner.
 */
using SelmeVel;
using Penguin.DM;
using Penguin.Extends;
using Jigbox.Components;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Penguin.View.Gacha;
using Penguin.View.Notice;
using Penguin.View.StorySelect;
using UnityEngine;
using Penguin.DM.Dbapi;
using Object = UnityEngine.Object;
using Structure = SelmeVel.Structure;
using System;
using UnityEngine.UI;
using Penguin;
using Penguin.AsyncRunner;
using Penguin.View;
using Penguin.View.Common.Button;
using Penguin.View.Common.Bullets;
using Jigbox.Delegatable;

namespace Penguin.View.Home
{
	public class BannerItem : AsyncImage
	{
		[SerializeField]
		private SimpleButton button = null;

		/// <summary>
		/// Set by Setup and read by every click path.
		/// </summary>
		private HomeDM.Banner banner = null;

		public void BindEntryPoint(EntryPoint e)
		{
			// Only wires ButtonClick to the button's click event.
			button.AddEvent(Jigbox.Components.InputEventType.OnClick, ButtonClick);
		}

		public void Setup(HomeDM.Banner banner)
		{
			this.banner = banner;

			LoadImage(banner.ImagePath);
		}

		private void ButtonClick()
		{
			//カーソル
			SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonDecision));

			// Types not listed here only play the sound.
			switch (banner.TransitionType)
			{
			case BannerTransitionType.Url:
				Application.OpenURL(((string)banner.TransitionParameter));
				break;
			case BannerTransitionType.NoticeDialog:
			case BannerTransitionType.ShopDialog:
				ShowDialog();
				break;
			case BannerTransitionType.LiveSelect:
			case BannerTransitionType.EventTop:
			case BannerTransitionType.Gacha:
			case BannerTransitionType.CardTop:
			case BannerTransitionType.StoryTop:
			case BannerTransitionType.LiveCampaign:
				TransitionTargetScene();
				break;
			}
		}
			
		void ShowDialog()
		{
			if (banner.TransitionType == BannerTransitionType.NoticeDialog)
			{
				if (banner.TransitionParameter == null)
				{
					return;
				}

				// The parameter is a notice id as text: "42" fetches notice 42 and opens its
				// detail dialog when the fetch returns, while non-numeric text does nothing.
				string parameter = ((string)banner.TransitionParameter);

				int id;
				if (Int32.TryParse(parameter, out id))
				{
					NoticeDM.FetchNotice(id, (Penguin.DM.NoticeDM.Notice notice) =>
						{
							//対象のお知らせを表示
							CommonDialog.Open(AssetPath.NoticeDetailDialogItemPath, NoticeDetailDialogItem.CreateDialogParameter(notice));
						});
				}
			}
			else if (banner.TransitionType == BannerTransitionType.ShopDialog)
			{
				// Fallback category when the parameter does not select one.
				var category = ProductCategory.VirtualMoney;
				int num;
				var arr = Enum.GetValues(typeof(ProductCategory));
				// The parameter is an index into ProductCategory values in declaration order, so
				// "2" picks the third value; non-numeric text or a number not below the value
				// count keeps VirtualMoney.
				if (int.TryParse((string)banner.TransitionParameter, out num) && num < arr.Length)
				{
					category = (ProductCategory)arr.GetValue(num);
				}

				Penguin.View.Shop.ShopDialog.Open(category);
			}
		}

		void TransitionTargetScene()
		{
			// Null for types without a scene, in which case nothing happens.
			var sceneInfo = GetSceneInfo();
			if (sceneInfo == null)
			{
				return;
			}
				
			if (banner.TransitionType == BannerTransitionType.LiveCampaign)
			{
				int campaignId;
				if (banner.TransitionParameter != null && Int32.TryParse((string)banner.TransitionParameter, out campaignId))
				{
					// The campaign state is created before the scene load; a missing or
					// non-numeric parameter skips it.
					NoticeDM.CreateCampaignLiveSelectState(campaignId);
				}
			}

			// The raw parameter is passed as is and may be null.
			Transition.LoadScene(sceneInfo, banner.TransitionParameter);
		}

		SceneInfo GetSceneInfo()
		{
			// LiveSelect and LiveCampaign both open LivePrepare; every other type returns null.
			switch (banner.TransitionType)
			{
			case BannerTransitionType.LiveSelect:
			case BannerTransitionType.LiveCampaign:
				return SceneInfo.LivePrepare;
			case BannerTransitionType.EventTop:
				return SceneInfo.LiveEvent;
			case BannerTransitionType.Gacha:
				return SceneInfo.Gacha;
			case BannerTransitionType.CardTop:
				return SceneInfo.Card;
			case BannerTransitionType.StoryTop:
				return SceneInfo.StorySelect;
			default:
				return null;
			}
		}
	}
}
