/*
 * Shows the episodes of one main-story part and opens, unlocks or explains each one on click.
 * MainStoryChapter builds the parameter with CreateParamter; Setup reads the chapter and part
 * back, and OnLoad fills the header and binds one adaptor per episode from StorySelectMainDM.
 * Clicking a locked episode shows its condition, and clicking an open one goes through the
 * download capacity dialog into the story. An unlockable episode asks to spend keys, has the DM
 * unlock it, refreshes the cell and key count, and then opens the story. A failed unlock offers a
 * move to the LivePrepare scene.
 */
using Jackpot;
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Scroll;
using Penguin.View.Story;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.StorySelect
{
	public class MainStoryEpisode : SubSceneBase
	{
		/// <summary>
		/// Memory keys shared by CreateParamter and Setup.
		/// </summary>
		private static readonly string MainStoryChapterKey = "MainStoryChapterKey";

		private static readonly string MainStoryPartKey = "MainStoryPartKey";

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
		private Text idolText;

		[SerializeField, NullCheck]
		private Text unlockMusicText;

		// 親ビュー
		private EntryPoint entryPoint;

		private int currentSelectedPart;

		private IList<CellAdaptor<StorySelectMainDM.MainStoryEpisode>> adaptors;

		private StorySelectMainDM.MainStoryChapter currentChapter;

		private StorySelectMainDM.MainStoryPart currentPart;

		public override string TransitionAssetPath
		{
			get
			{
				return AssetPath.ClearFadeTransitionPath;
			}
		}

		public static IMemory CreateParamter(StorySelectMainDM.MainStoryChapter chapter, StorySelectMainDM.MainStoryPart part)
		{
			Memory memory = new Memory();
			memory.Set<StorySelectMainDM.MainStoryChapter>(MainStoryChapterKey, chapter);
			memory.Set<StorySelectMainDM.MainStoryPart>(MainStoryPartKey, part);
			return memory;
		}

		public void BindEntryPoint(EntryPoint e)
		{
			this.entryPoint = e;
		}

		public override void Setup(object param)
		{
			this.entryPoint.SetTitle(StorySelectMainDM.GetStorySelectTitle(), StorySelectMainDM.GetStorySelectDetail());

			// param must be the Memory built by CreateParamter; any other type gives null from the
			// cast.
			Memory memory = param as Memory;
			this.currentChapter = memory.Get<StorySelectMainDM.MainStoryChapter>(MainStoryChapterKey);
			this.currentPart = memory.Get<StorySelectMainDM.MainStoryPart>(MainStoryPartKey);
		}

		public override void OnUnload()
		{
			this.listView.ClearAllCells();
		}

		public override void OnLoad()
		{
			this.chapterText.text = this.currentChapter.ChapterName;
			this.titleText.text = this.currentChapter.Title;
			this.partBackground.LoadImage(this.currentChapter.BackgroundAssetPath, null);
			this.storySummaryText.text = this.currentChapter.StorySummary;
			// Idol names arrive separated by newlines and are shown on one line, so two names on
			// separate lines become "A, B".
			this.idolText.text = this.currentPart.StoryIdol.Replace("\n", ", ");
			this.unlockMusicText.text = this.currentPart.UnlockMusicName;

			List<StorySelectMainDM.MainStoryEpisode> mainStoryEpisodes = StorySelectMainDM.GetMainStoryEpisodeList(this.currentPart);
			// Adaptor indices match positions in this list. OnClickCell relies on this to find the
			// episode above, and OnUnlockEpisode relies on it to refetch the clicked episode.
			this.adaptors = CellAdaptor<StorySelectMainDM.MainStoryEpisode>.CreateAdaptorList(mainStoryEpisodes, new Action<IAdaptor>(this.OnClickCell), null, null, null);
			this.listView.BindAdaptors(this.adaptors);
            this.keyCountLabel.text = StorySelectMainDM.GetMainStoryKeyCount().ToString();
		}

		private void OnClickCell(IAdaptor adaptor)
		{
			CellAdaptor<StorySelectMainDM.MainStoryEpisode> cellAdaptor = adaptor as CellAdaptor<StorySelectMainDM.MainStoryEpisode>;
			StorySelectMainDM.MainStoryEpisode episode = cellAdaptor.ValueObject;
			// Episode of the cell just above, or null for the first cell, where Index - 1 is -1.
			StorySelectMainDM.MainStoryEpisode before = 0 <= (adaptor.Index - 1) ? this.adaptors[adaptor.Index - 1].ValueObject : null;

			// ロックされた話が押された時
			if (episode.IsLock)
			{
				SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonDecision));
				// When the episode above is not unlockable and is still marked new, the lock is
				// explained with the generic unread-condition text instead of this episode's own
				// condition.
				if (before != null && !before.IsUnlockable && before.IsNew)
				{
					MessageDialog.Open(episode.UnlockDialogTitleText, LocaleDM.GetText("story", "mainstory_info_unread_condition"));
				}
				else
				{
					MessageDialog.Open(episode.UnlockDialogTitleText, episode.UnlockCondition);
				}
				return;
			}

			if (episode.IsUnlockable)
			{
				SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonDecision));

                // Messageがきれいに出る様に専用のパラメータを用意する
                CommonDialogItemBase.CustomDialogParameter dialogParameter = new CommonDialogItemBase.CustomDialogParameter {
                    YesButtonText = DialogDM.GetCommonYesText(),
                    NoButtonText = DialogDM.GetCommonNoText(),
                    YesButtonSE = SoundDM.GetCueInfo(SoundEvent.CommonDecisionStart),
                };

				// The confirmation shows the episode's key cost next to the current key count, and
				// only Yes continues.
				MessageDialog.Open(StorySelectMainDM.GetDilogTitleText(), StorySelectMainDM.GetUseKeyConfirm(episode.UnlockKeyCount,  StorySelectMainDM.GetMainStoryKeyCount()),dialogParameter, CommonDialog.YesNoDialogAttribute, delegate (CommonDialog.ButtonType buttonType, IMemory p)
				{
					if (buttonType == CommonDialog.ButtonType.Yes)
					{
						// ストーリーオープン
						Loading.Show(Loading.LoadingType.Guarded);
						// The guarded loading shown above stays up through the unlock and the
						// capacity dialog. It is hidden in either capacity dialog callback, or
						// when the unlock fails.
						StorySelectMainDM.UnlockMainStoryEpisode(episode, delegate
						{
							OnUnlockEpisode(cellAdaptor, delegate
							{
								// The story parameter is built only once OnUnlockEpisode calls
								// back, which happens in the callback of the unlock sound.
								IStoryParam param = StorySelectMainDM.GetStoryMainParam(episode);
								StorySubScene.OpenDownloadCapacityDialog(param, delegate
								{
									Loading.Hide(Loading.LoadingType.Guarded);
									StorySubScene.Open(param);
								}, delegate
								{
									Loading.Hide(Loading.LoadingType.Guarded);
								});
							});
						}, delegate
						{
								// 物語EP解禁クエリ失敗時のハンドリング
								Loading.Hide(Loading.LoadingType.Guarded);
							OpenGetStoryErrorNotEnoughStoryMainPointDialog();
						});
					}
				});
			}
			else
			{
				// An already-open episode has no key cost, so it goes straight to the capacity
				// dialog with the start sound.
				SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonDecisionStart));

				IStoryParam storyParam = StorySelectMainDM.GetStoryMainParam(episode);
				StorySubScene.OpenDownloadCapacityDialog(storyParam, delegate
				{
					StorySubScene.Open(storyParam);
				});
			}
		}

		private void OnUnlockEpisode(CellAdaptor<StorySelectMainDM.MainStoryEpisode> cellAdaptor, System.Action endCallback)
		{
			// This guarded loading is paired with the Hide in the sound callback, separately from
			// the one the caller showed.
			Loading.Show(Loading.LoadingType.Guarded);
			SingletonMonoBehaviour<Sound>.Instance.Play(StorySelectMainDM.GetUnlockSeCue(), delegate
			{
				Loading.Hide(Loading.LoadingType.Guarded);
				endCallback.Invoke();
			});
            // The cell and key count are refreshed right after Play is called, without waiting for
            // its callback. The list is fetched again and the cell's index picks its episode, so
            // the DM list must keep the same order.
            List<StorySelectMainDM.MainStoryEpisode> mainStoryEpisodes = StorySelectMainDM.GetMainStoryEpisodeList(this.currentPart);
            cellAdaptor.UpdateValueObject(mainStoryEpisodes[cellAdaptor.Index]);
            this.keyCountLabel.text = StorySelectMainDM.GetMainStoryKeyCount().ToString();
		}

		/// <summary>
		/// 物語EP解禁クエリ失敗時のハンドリングで呼ばれるダイアログを開く
		/// </summary>
		private void OpenGetStoryErrorNotEnoughStoryMainPointDialog()
		{
			string title = StorySelectMainDM.GetStoryErrorNotEnoughStoryMainPointTitle();
			string message = StorySelectMainDM.GetStoryErrorNotEnoughStoryMainPointMessage();
            CommonDialogItemBase.CustomDialogParameter dialogParameter = new CommonDialogItemBase.CustomDialogParameter {
                YesButtonText = StorySelectMainDM.GetStoryErrorNotEnoughStoryMainPointYesButtonText(),
                NoButtonText = StorySelectMainDM.GetStoryErrorNotEnoughStorymainPointNoButtonText()
            }; 

			MessageDialog.Open(title, message, dialogParameter, CommonDialog.YesNoDialogAttribute, delegate (CommonDialog.ButtonType buttonType, IMemory p)
			{
				// Any button other than Yes just closes the dialog; Yes leaves for the LivePrepare
				// scene.
				if (buttonType != CommonDialog.ButtonType.Yes)
				{
					return;
				}
				Transition.LoadScene(SceneInfo.LivePrepare, null);
			});
		}
	}
}
