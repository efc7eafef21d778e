using System;
using Jackpot;
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Dialog;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.StorySelect
{
	public class StorySelectTop : SubSceneBase
	{
		public override string TransitionAssetPath
		{
			get
			{
				return AssetPath.ClearFadeTransitionPath;
			}
		}

		/// <summary>
		/// Must run before OnLoad and Setup, which both use entryPoint.
		/// </summary>
		public void BindEntryPoint(EntryPoint e)
		{
			entryPoint = e;
			mainStoryButton.AddEvent(InputEventType.OnClick, delegate
			{
				entryPoint.LoadSubScene(new SubScene(SubSceneInfo.MainStoryChapter, new Memory()), true);
			});
			sideStoryButton.AddEvent(InputEventType.OnClick, delegate
			{
				entryPoint.LoadSubScene(new SubScene(SubSceneInfo.SideStoryIdol, null), true);
			});
			eventStoryButton.AddEvent(InputEventType.OnClick, delegate
			{
				// With no event story, show a dialog and stay on this screen instead of loading an
				// empty chapter list.
				if (!StorySelectDM.IsEventStoryExists)
				{
					MessageDialog.Open(StorySelectDM.EventStoryEmptyDialogTitle, StorySelectDM.EventStoryEmptyDialogMessage);
				}
				else
				{
					entryPoint.LoadSubScene(new SubScene(SubSceneInfo.EventStoryChapter, null), true);
				}
			});
		}

		public override IAsyncOperation LoadAssets()
		{
			// The thumbnail is assigned in the callback, once the texture has loaded.
			return AssetLoader.LoadAsync<Texture2D>(StorySelectDM.EventStoryThumbnailPath, delegate (Texture2D tex)
			{
				eventStoryThumbnail.texture = tex;
			});
		}

		public override void OnLoad()
		{
			// Reset first so a gray tint from an earlier load is cleared when an event story now
			// exists.
			eventStoryGraphicGroup.ResetColor();
			if (!StorySelectDM.IsEventStoryExists)
			{
				eventStoryGraphicGroup.SetColorMultiply(UIColor.ColorType.DisableGray.GetColor());
			}
			live2dImage.texture = entryPoint.GetLive2DTexture();
		}

		public override void Setup(object param)
		{
			base.Setup(param);
			// Add the new icon only when the holder has no children, so calling Setup again never
			// stacks duplicate icons; visibility is then driven by the unread flags below.
			if (mainStoryNewIcon.transform.childCount == 0)
			{
				Instantiate(newIconPrefab, mainStoryNewIcon.transform, false);
			}
			if (sideStoryNewIcon.transform.childCount == 0)
			{
				Instantiate(newIconPrefab, sideStoryNewIcon.transform, false);
			}
			if (eventStoryNewIcon.transform.childCount == 0)
			{
				Instantiate(newIconPrefab, eventStoryNewIcon.transform, false);
			}
			mainStoryNewIcon.SetActive(StorySelectDM.HasUnreadMainStory);
			sideStoryNewIcon.SetActive(StorySelectDM.HasUnreadSideStory);
			eventStoryNewIcon.SetActive(StorySelectDM.HasUnreadEventStory);
			entryPoint.SetTitle(LocaleDM.GetText("story", "ui_View_StorySelect_Top_StorySelectTop_1"), LocaleDM.GetText("story", "ui_View_StorySelect_Top_StorySelectTop_2"));
		}

		[SerializeField]
		private RawImage live2dImage;

		[SerializeField]
		private SimpleButton mainStoryButton;

		[SerializeField]
		private GameObject mainStoryNewIcon;

		[SerializeField]
		private SimpleButton sideStoryButton;

		[SerializeField]
		private GameObject sideStoryNewIcon;

		[SerializeField]
		private SimpleButton eventStoryButton;

		[SerializeField]
		private GraphicGroup eventStoryGraphicGroup;

		[SerializeField]
		private GameObject eventStoryNewIcon;

		[SerializeField]
		private RawImage eventStoryThumbnail;

		[SerializeField]
		private GameObject newIconPrefab;

		private EntryPoint entryPoint;
	}
}
