/*
 * Builds the chapter-select content for CommonDialog. CreateParameter packs the title, the
 * initially active index, the chapter list and a Yes callback into a Memory under fixed keys.
 * Setup reads them back and creates one button for each delivered chapter. OnYes passes the toggle
 * group's active index to the callback. Lock display walks the list in order: the first locked
 * chapter after an unlocked one shows a lock icon, and locked chapters that follow it are
 * disabled.
 */
using UnityEngine;
using Jackpot;
using Penguin.View.Common.Dialog;
using Jigbox.Components;
using MainStoryChapter = Penguin.DM.StorySelectMainDM.MainStoryChapter;
using System.Collections.Generic;
using System;

namespace Penguin.View.StorySelect
{
    public class SelectChapterDialogItem : CommonDialogItemBase
    {
        [SerializeField]
        private Transform contentParent;

        [SerializeField]
        private SelectChapterDialogButton buttonTemplate;

        [SerializeField]
        private ToggleGroup toggleGroup;

        /// <summary>
        /// These keys are shared by CreateParameter, Title, Setup and OnYes. The type stored under
        /// each key must match the type read back.
        /// </summary>
        private static readonly string TitleKey = "TitleKey";
        private static readonly string ActivingIndexKey = "ActivingIndexKey";
        private static readonly string ChapterListKey = "ChapterListKey";
        private static readonly string YesCallBackKey = "YesCallBackKey";

        public override CommonDialog.DialogAttribute Attribute
        {
            get { return CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton | CommonDialog.DialogAttribute.YellowFrame; }
        }

        public override string Title
        {
            // Reads from Parameter, so it is valid only after Setup has stored it.
            get { return Parameter.Get<string>(TitleKey); }
        }

        /// <summary>
        /// パラメータ生成
        /// </summary>
        /// <param name="title">タイトル</param>
        /// <param name="activingIndex">初期選択インデックス</param>
        /// <param name="chapterList">ストーリーブロックリスト</param>
        /// <param name="yesCallBack">ダイアログの決定ボタンが押された時のコールバック。引数には選択済みのストーリーブロックIDが入る</param>
        /// <seealso cref="MainStoryChapter"/>
        public static IMemory CreateParameter(string title, int activingIndex, List<Penguin.DM.StorySelectMainDM.MainStoryChapter> chapterList, Action<int> yesCallBack)
        {
            var param = new Memory();
            param.Set(TitleKey, title);
            param.Set(ActivingIndexKey, activingIndex);
            param.Set(ChapterListKey, chapterList);
            param.Set(YesCallBackKey, yesCallBack);
            return param;
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <seealso cref="CreateParameter(string, int, List{MainStoryChapter}, Action{int})"/>
        public override void Setup(IMemory parameter)
        {
            // Kept so that Title and OnYes can read the same Memory later.
            Parameter = parameter;

            // Starts false, so a locked first chapter is treated as the first locked one and shows
            // the lock icon.
            bool isPrevChapterLocked = false;
            List<Penguin.DM.StorySelectMainDM.MainStoryChapter> chapterList = parameter.Get<List<Penguin.DM.StorySelectMainDM.MainStoryChapter>>(ChapterListKey);
            for (var i = 0; i < chapterList.Count; i++)
            {
                //公開前のチャプターは表示しない
                if (chapterList[i].IsUndelivered)
                {
                    // Skipped chapters leave isPrevChapterLocked unchanged, so the next shown
                    // chapter is compared with the last shown chapter.
                    continue;
                }

                // For example, locked states [false, true, true] give (enabled, lock icon) pairs
                // of (true, false), (true, true) and (false, false).
                SelectChapterDialogButton cellButton = Instantiate(buttonTemplate);
                //ロック状態かつ、前のチャプターもロック状態の場合、選択不可
                cellButton.Setup(
                    toggleGroup,
                    chapterList[i],
                    !chapterList[i].IsLocked || !isPrevChapterLocked,
                    chapterList[i].IsLocked && !isPrevChapterLocked);
                // worldPositionStays false lets the copy take its layout from contentParent.
                cellButton.transform.SetParent(contentParent, false);
                // The copy inherits the template's active state, so it is activated explicitly.
                cellButton.gameObject.SetActive(true);

                isPrevChapterLocked = chapterList[i].IsLocked;
            }

            // Applied only after every button has been set up and added to the group.
            toggleGroup.SetActive(parameter.Get<int>(ActivingIndexKey));
        }

        /// <summary>
        /// ダイアログの決定ボタン
        /// </summary>
        public override void OnYes()
        {
            base.OnYes();
            // After the base Yes handling, the callback stored by CreateParameter receives the
            // group's ActiveToggleIndex.
            Parameter.Get<Action<int>>(YesCallBackKey).NullSafeInvoke(toggleGroup.ActiveToggleIndex);
        }
    }
}
