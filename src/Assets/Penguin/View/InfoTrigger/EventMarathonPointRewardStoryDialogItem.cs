/*
 * Shows the dialog for a story episode won as a marathon event point reward, with a button that
 * jumps to that episode. Setup stores the info and resolves its chapter and episode objects,
 * LoadAssets loads the icon, and OnOpen shows the icon and plays a sound. When the button is
 * tapped, every dialog is closed and control passes to the download-capacity check and then to the
 * story sub-scene. The chapter and episode resolved in Setup are reused there.
 */
using Penguin.DM;
using Penguin.DM.Dbapi;
using static Penguin.DM.InfoTriggerDM;
using Penguin.Loader;
using Penguin.View.Common.Dialog;
using Penguin.View.StorySelect;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.InfoTrigger {
	public class EventMarathonPointRewardStoryDialogItem : InfoTriggerCommonDialogItemBase {
    public static readonly string ContentIconHierarchyPath = "root/motion_icon/icon";

		EventMarathonPointRewardStoryInfo info;

		StorySelectEventDM.EventStoryChapter eventStoryChapter;
		StorySelectEventDM.EventStoryEpisode eventStoryEpisode;
		Sprite iconSprite;
		Image contentIcon;

    public override bool EnableTransitionButton {
			get {
				return true;
			}
		}

		public override string TransitionText {
			get {
        return LocaleDM.GetText("common", "ui_View_Common_InfoTrigger_StoryEventUnlockDialogItem_1");
			}
		}

		/// <summary>
		/// Each read of this property builds a new delegate that captures the chapter and episode
		/// resolved in Setup.
		/// </summary>
		public override System.Action OnTransitionClick {
			get {
				return
				delegate () {
					dialogBase.CloseCallback = null; // モーダルテキストが閉じたらダイアログを閉じないようにする

					// 全ダイアログを閉じる

					Common.Dialog.Base.CloseAll();

					// イベントストーリーシーンに遷移
					StoryEventParam storyParam = StorySelectEventDM.GetStoryEventParam(eventStoryEpisode);
					// Carries the chapter under ChapterKey so the story sub-scene has the chapter
					// it needs when it navigates back.
					Jackpot.Memory backToData = new Jackpot.Memory();
					backToData.Set(EventStoryEpisode.ChapterKey, eventStoryChapter);

					// The story is opened only through the callback, which runs after the
					// download-capacity dialog step.
					Story.StorySubScene.OpenDownloadCapacityDialog(
						storyParam,
						() => Story.StorySubScene.Open(storyParam, SubSceneInfo.EventStoryEpisode, backToData));
				};
			}
		}

		protected override string Message {
			get {
				return info == null ? string.Empty : info.Message;
			}
		}

    public override void Setup(Jackpot.IMemory parameter) {
      info = parameter.Get<EventMarathonPointRewardStoryInfo>(InfoParamKey);
			// Enumerable.First throws if no chapter in the filtered list has info.ChapterId, so an
			// unknown chapter makes Setup fail.
			eventStoryChapter = StorySelectEventDM.GetEventStoryChapterList(FilterSorterDM.GetFilterSorterQuery(FilterSorterScene.EventStorySelect)).First(m => m.Id == info.ChapterId);
			// Also throws when the chapter has no episode whose No equals info.EpisodeNo.
			eventStoryEpisode = StorySelectEventDM.GetEventStoryEpisodeList(info.ChapterId).First(m => m.No == info.EpisodeNo);
		}

		public override IAsyncOperation LoadAssets() {
			return
				AssetLoader.LoadAsync<Sprite>(info.ContentIconAssetPath,
					sprite => {
						iconSprite = sprite;
					});
		}

		public override void OnOpen() {
			Transform trans = UIEffect.transform.Find(ContentIconHierarchyPath);

			if(trans != null) {
				contentIcon = trans.GetComponent<Image>();
				contentIcon.sprite = iconSprite;
			}

			// Plays the info's cue whether or not the icon path was found.
			SingletonMonoBehaviour<Sound>.Instance.Play(info.CueInfo);
		}
  }
}
