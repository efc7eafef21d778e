/*
 * Shows the result of unlocking a voice set, side story or suit. Setup reads a ContentBase under
 * ContentParamKey, then sets the detail text and loads the thumbnail according to its concrete
 * type; any other type throws ArgumentException. Title, Attribute and the button texts are
 * evaluated from the same stored content, so they depend on Setup having run. Only side stories
 * add a No button, relabel both buttons, and make Yes close every dialog and load the Story scene
 * for that side story.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jackpot;
using Penguin.DM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Dialog;
using Penguin.View.Common;
using Penguin.View.Story;

namespace Penguin.View.Card
{
	/// <summary>
	/// ボイス・サイドストーリー・スーツ開放結果表示ダイアログ
	/// </summary>
	public class ThumbnailResultDialogItem : CommonDialogItemBase
	{
		/// <summary>
		/// ダイアログ表示画像
		/// </summary>
		[SerializeField]
		private AsyncImage thumbnail;

		/// <summary>
		/// 解説文テキスト
		/// </summary>
		[SerializeField]
		private LocalizedText detailText;

		/// <summary>
		/// パラメータ渡し用キー
		/// </summary>
		public static readonly string ContentParamKey = "ContentKey";

		/// <summary>
		/// 解放したコンテンツ
		/// </summary>
		private ContentBoardDM.ContentBase content;

		/// <summary>
		/// ダイアログ内容：タイトル
		/// </summary>
		public override string Title
		{
			get
			{
				if (this.content is ContentBoardDM.HomeVoiceMotionSetContent)
				{
					return LocaleDM.GetText("card", "ui_View_Card_DialogItem_ThumbnailResultDialogItem_1");
				}
				if (this.content is ContentBoardDM.SideStoryContent)
				{
					return LocaleDM.GetText("card", "ui_View_Card_DialogItem_ThumbnailResultDialogItem_2");
				}
				if (this.content is ContentBoardDM.SuitContent)
				{
					return LocaleDM.GetText("card", "ui_View_Card_DialogItem_ThumbnailResultDialogItem_3");
				}
				// Content of none of the three types, including null content before Setup, gives
				// an empty title.
				return string.Empty;
			}
		}

		/// <summary>
		/// ダイアログ内容：表示属性
		/// </summary>
		public override CommonDialog.DialogAttribute Attribute
		{
			get
			{
				CommonDialog.DialogAttribute attribute = CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.HorizonLarge;

				if (this.content is ContentBoardDM.SideStoryContent)
				{
					// Only side stories get a second button, next to the Yes button that leads to
					// the story.
					attribute |= CommonDialog.DialogAttribute.NoButton;
				}
				return attribute;
			}
		}

		/// <summary>
		/// ダイアログ内容：はいボタンテキスト
		/// </summary>
		public override string YesButtonText
		{
			get
			{
				if (this.content is ContentBoardDM.SideStoryContent)
				{
					return LocaleDM.GetText("card", "ui_View_Card_DialogItem_ThumbnailResultDialogItem_4");
				}
				return base.YesButtonText;
			}
		}

		/// <summary>
		/// ダイアログ内容：いいえボタンテキスト
		/// </summary>
		public override string NoButtonText
		{
			get
			{
				if (this.content is ContentBoardDM.SideStoryContent)
				{
					return LocaleDM.GetText("card", "ui_View_Card_DialogItem_ThumbnailResultDialogItem_5");
				}
				return base.NoButtonText;
			}
		}

		/// <summary>
		/// Setup パラメータセットアップの実行メソッド
		/// </summary>
		/// <param name="parameter">表示用パラメータ</param>
		public override void Setup(IMemory parameter)
		{
			this.content = parameter.Get<ContentBoardDM.ContentBase>(ContentParamKey);

			ContentBoardDM.HomeVoiceMotionSetContent homeVoiceMotionSetContent = this.content as ContentBoardDM.HomeVoiceMotionSetContent;
			ContentBoardDM.SideStoryContent sideStoryContent = this.content as ContentBoardDM.SideStoryContent;
			ContentBoardDM.SuitContent suitContent = this.content as ContentBoardDM.SuitContent;
			if (homeVoiceMotionSetContent != null)
			{
				this.detailText.text = ContentBoardDM.GetThumbnailResultDialogMessageVoice();
				this.thumbnail.LoadImage(homeVoiceMotionSetContent.ThumbnailAssetPath);
				// Each branch returns early. Reaching the throw means no supported type matched,
				// which includes null content.
				return;
			}
			else if (sideStoryContent != null)
			{
				this.detailText.text = ContentBoardDM.GetThumbnailResultDialogMessageSideStory(sideStoryContent.CardName, sideStoryContent.StoryNo);
				this.thumbnail.LoadImage(sideStoryContent.ThumbnailAssetPath);
				return;
			}
			else if (suitContent != null)
			{
				this.detailText.text = ContentBoardDM.GetThumbnailResultDialogMessageSuit();
				this.thumbnail.LoadImage(suitContent.ThumbnailAssetPath);
				return;
			}

			throw new System.ArgumentException("invalid content type");
		}

		/// <summary>
		/// Yesボタンがクリックされた際のイベント処理
		/// </summary>
		public override void OnYes()
		{
			if (this.content is ContentBoardDM.SideStoryContent)
			{
				// All dialogs close before the scene loads. The story parameter comes from
				// ContentBoardDM for this side story and is stored under the Story EntryPoint's
				// key.
				Base.CloseAll();
				var memory = new Memory();
				memory.Set(Penguin.View.Story.EntryPoint.StoryKey, ContentBoardDM.GetStorySideParam(this.content as ContentBoardDM.SideStoryContent));
				Transition.LoadScene(SceneInfo.Story, memory);
			}
			else
			{
				// Other content types keep the base Yes behaviour.
				base.OnYes();
			}
		}
	}
}
