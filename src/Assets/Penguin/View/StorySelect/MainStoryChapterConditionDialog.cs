/*
 * Dialog body that lists a main-story chapter's unlock conditions, built from the memory that
 * CreateParameter makes. Setup adds one condition cell per condition and remembers the live and
 * difficulty of the first unmet condition. Choosing Yes closes all dialogs, stores that pair in
 * StorySelectMainDM and loads the LivePrepare scene.
 */
using Penguin.View.Common.Dialog;
using UnityEngine;
using Jackpot;
using Penguin.DM;
using Penguin.DM.Dbapi;

namespace Penguin.View.StorySelect
{
	public class MainStoryChapterConditionDialogItem : CommonDialogItemBase
	{
		[SerializeField, NullCheck]
		private GameObject conditionCell;
		/// <summary>
		/// Key shared by CreateParameter and Setup for the chapter stored in the memory.
		/// </summary>
		private static readonly string ChapterKey = "ChapterKey";

		private string title;
		private int liveIdToUnlock;
		private LiveDifficulty difficulyToUnlock;

		public override CommonDialog.DialogAttribute Attribute
		{
			get
			{
				return CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton | CommonDialog.DialogAttribute.HorizonLarge;
			}
		}

		public override string YesButtonText
		{
			get
			{
				return StorySelectMainDM.GetChapterCondtionYes();
			}
		}

		public override string NoButtonText
		{
			get
			{
				return StorySelectMainDM.GetChapterCondtionNo();
			}
		}

		public override string Title
		{
			get
			{
				return this.title;
			}
		}

		public static IMemory CreateParameter(StorySelectMainDM.MainStoryChapter chapter)
		{
			Memory memory = new Memory();
			memory.Set<StorySelectMainDM.MainStoryChapter>(ChapterKey, chapter);
			return memory;
		}

		public override void Setup(IMemory parameter)
		{
			StorySelectMainDM.MainStoryChapter mainStoryChapter = parameter.Get<StorySelectMainDM.MainStoryChapter>(ChapterKey);
			this.title = StorySelectMainDM.GetChapterCondtionMessage(mainStoryChapter.ChapterName);
			bool isFind = false;
			foreach (StorySelectMainDM.StoryUnlockCondition unlockCondition in mainStoryChapter.UnlockConditions)
			{
				// Each cell is a clone of the conditionCell template, activated and parented under
				// this dialog in condition order.
				GameObject conditionCellObj = UnityEngine.Object.Instantiate<GameObject>(conditionCell);
				conditionCellObj.SetActive(true);
				MainStoryChapterConditionCell cell = conditionCellObj.GetComponent<MainStoryChapterConditionCell>();
				cell.Setup(unlockCondition.Condition, unlockCondition.IsUnlocked);
				conditionCellObj.transform.SetParent(this.transform, false);
				// Only the first unmet condition sets the target. For example, with conditions
				// met, unmet, unmet, the second condition's live id and difficulty are kept.
				if (!isFind && !unlockCondition.IsUnlocked)
				{
					this.liveIdToUnlock = unlockCondition.LiveId;
					this.difficulyToUnlock = unlockCondition.Difficulty;
					isFind = true;
				}
			}

			// When every condition is met, or the list is empty, the targets keep their default
			// values and only an error is logged.
			if (!isFind)
			{
				PeLogger.Error("解禁条件ダイアログ: 解禁条件が存在しないか、すべての楽曲が解禁済みです");
			}
		}

		public override void OnYes()
		{
			base.OnYes();
			Base.CloseAll();
			// The target pair is stored before the scene load is started.
			StorySelectMainDM.SetLiveIdAndDifficulty(this.liveIdToUnlock, this.difficulyToUnlock);

			Transition.LoadScene(SceneInfo.LivePrepare, null);
		}
	}
}
