/*
 * Lets the player page through main-story chapters and pick a part to open. OnAwake loads the
 * chapter list and the default index. OnLoad fetches the list again, and RefreshChapter redraws
 * the header, background, summary, key count, previous/next buttons and part list for the current
 * index. Prev, next, chapter select and the select dialog's callback all change
 * currentChapterIndex and then call RefreshChapter. Clicking a part packs the chapter and part
 * into a parameter and loads the MainStoryEpisode sub-scene through the bound EntryPoint, so
 * BindEntryPoint must come before Setup or any click.
 */
using Jackpot;
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using Penguin.Extends;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Scroll;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.StorySelect
{
	public class MainStoryChapter : SubSceneBase
	{
		[SerializeField, NullCheck]
		private LocalizedText keyCountLabel;

		[SerializeField, NullCheck]
		private Text chapterText;

		[SerializeField, NullCheck]
		private Text titleText;

		[SerializeField, NullCheck]
		private AsyncImage partBackground;

		[SerializeField, NullCheck]
		private LocalizedText storySummaryText;

		[SerializeField, NullCheck]
		private PenguinScrollList listView;

		[SerializeField, NullCheck]
		private SimpleButton prevButton;

		[SerializeField, NullCheck]
		private SimpleButton nextButton;

		[SerializeField, NullCheck]
		private SimpleButton undeliveredButton;

		[SerializeField, NullCheck]
		private SimpleButton selectChapterButton;

		private static readonly string MainStoryPartIdKey = "MainStoryPartIdKey";

		// 親ビュー
		private EntryPoint entryPoint;

		private int currentSelectedPart;

		private IList<CellAdaptor<StorySelectMainDM.MainStoryPart>> adaptors;

		private List<StorySelectMainDM.MainStoryChapter> chapters;

		/// <summary>
		/// Index into chapters of the chapter on screen. It is set from the DM default in OnAwake
		/// and survives OnLoad, which replaces only the list.
		/// </summary>
		private int currentChapterIndex;

		public override string TransitionAssetPath
		{
			get
			{
				return AssetPath.ClearFadeTransitionPath;
			}
		}

		public void BindEntryPoint(EntryPoint e)
		{
			this.entryPoint = e;
		}

		public override void Setup(object param)
		{
			// entryPoint must already be bound here, since it is used directly.
			this.entryPoint.SetTitle(StorySelectMainDM.GetStorySelectTitle(), StorySelectMainDM.GetStorySelectDetail());
		}

		public override void OnUnload()
		{
			this.listView.ClearAllCells();
		}

		public override void OnLoad()
		{
			// The list is fetched again on each load, while the index from OnAwake or the last
			// navigation is kept.
			this.chapters = StorySelectMainDM.GetMainStoryChapterList();
			this.RefreshChapter();
		}

		protected override void OnAwake()
		{
			this.prevButton.AddEvent(InputEventType.OnClick, new DelegatableObject.Callback(this.OnClickPrevChapter));
			this.nextButton.AddEvent(InputEventType.OnClick, new DelegatableObject.Callback(this.OnClickNextChapter));
			this.undeliveredButton.AddEvent(InputEventType.OnClick, new DelegatableObject.Callback(this.OnClickUndelivered));
			this.selectChapterButton.AddEvent(InputEventType.OnClick, new DelegatableObject.Callback(this.OnClickSelectChapter));

			this.chapters = StorySelectMainDM.GetMainStoryChapterList();
			this.currentChapterIndex = StorySelectMainDM.GetDefultSelectMainStoryChapterIndex(this.chapters);
		}

		private void RefreshChapter()
		{
			StorySelectMainDM.MainStoryChapter mainStoryChapter = this.chapters[this.currentChapterIndex];
			this.chapterText.text = mainStoryChapter.ChapterName;
			this.titleText.text = mainStoryChapter.Title;
			this.partBackground.LoadImage(mainStoryChapter.BackgroundAssetPath, null);
			this.storySummaryText.text = mainStoryChapter.StorySummary;

			// The previous button exists only past the first chapter and is labelled with the
			// previous chapter's name. For example, at index 2 it shows chapters[1].ChapterName.
			this.prevButton.gameObject.SetActive((this.currentChapterIndex != 0));
			if (this.currentChapterIndex != 0)
			{
				this.prevButton.SetText(this.chapters[this.currentChapterIndex - 1].ChapterName);
			}

			// The chapter after the current one decides which button shows. A delivered chapter
			// gets the next button, and an undelivered one gets the undelivered button with the
			// same name. A locked but delivered chapter still shows next, and OnClickNextChapter
			// deals with the lock.
			StorySelectMainDM.MainStoryChapter unLockChapter = this.chapters[this.currentChapterIndex + 1];
			if (!unLockChapter.IsUndelivered)
			{
				this.nextButton.gameObject.SetActive(true);
				this.nextButton.SetText(unLockChapter.ChapterName);
				this.undeliveredButton.gameObject.SetActive(false);
			}
			else {
				this.nextButton.gameObject.SetActive(false);
				this.undeliveredButton.gameObject.SetActive(true);
				this.undeliveredButton.SetText(unLockChapter.ChapterName);
			}

            this.keyCountLabel.text = StorySelectMainDM.GetMainStoryKeyCount().ToString();

            // A fresh adaptor list is built from the chapter's parts on each refresh and replaces
            // the bound one. Cell clicks go to OnClickCell.
            this.adaptors = CellAdaptor<StorySelectMainDM.MainStoryPart>.CreateAdaptorList(mainStoryChapter.MainStoryParts, new Action<IAdaptor>(this.OnClickCell), null, null, null);
			this.listView.BindAdaptors(this.adaptors);
		}

		private void OnClickCell(IAdaptor adaptor)
		{
			CellAdaptor<StorySelectMainDM.MainStoryPart> cellAdaptor = adaptor as CellAdaptor<StorySelectMainDM.MainStoryPart>;
			// The chapter on screen is paired with the clicked part's value, and
			// MainStoryEpisode.Setup reads both back from this memory.
			IMemory stContent = MainStoryEpisode.CreateParamter(this.chapters[this.currentChapterIndex], cellAdaptor.ValueObject);
			this.entryPoint.LoadSubScene(SubSceneInfo.MainStoryEpisode, stContent, true);
		}

		private void OnClickPrevChapter()
		{
			// The index is clamped at 0, so a click at index 0 keeps 0 and only redraws.
			this.currentChapterIndex = Mathf.Max(this.currentChapterIndex - 1, 0);
			this.RefreshChapter();
		}

		private void OnClickNextChapter()
		{
			// Undelivered is checked before locked, so an undelivered chapter shows the
			// unavailable message even if it is also locked. Only a delivered, unlocked chapter
			// advances the index.
			StorySelectMainDM.MainStoryChapter mainStoryChapter = this.chapters[this.currentChapterIndex + 1];

			if (mainStoryChapter.IsUndelivered)
			{
				MessageDialog.Open(StorySelectMainDM.GetDilogTitleText(), StorySelectMainDM.GetUnavailableText());
				return;
			}
			if (mainStoryChapter.IsLocked)
			{
				// The condition dialog receives the target chapter and lists that chapter's unlock
				// conditions.
				CommonDialog.Open(AssetPath.MainStoryChapterConditionDialogItem, MainStoryChapterConditionDialogItem.CreateParameter(mainStoryChapter));
				return;
			}

			this.currentChapterIndex++;
			this.RefreshChapter();
		}

		private void OnClickUndelivered()
		{
			MessageDialog.Open(StorySelectMainDM.GetDilogTitleText(), StorySelectMainDM.GetUnavailableText());
		}

		private void OnClickSelectChapter()
		{
			// The dialog gets the current index and the full list. Its callback stores the chosen
			// index and redraws.
			CommonDialog.Open(AssetPath.SelectChapterDialogItemPath, SelectChapterDialogItem.CreateParameter(StorySelectMainDM.GetChapterListDialogTitle(), this.currentChapterIndex, this.chapters, delegate (int selectIndex)
            {
                this.currentChapterIndex = selectIndex;
                this.RefreshChapter();
            }));
		}
	}
}
