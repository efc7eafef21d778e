/*
 * Configures one chapter button of the chapter-select dialog from a MainStoryChapter. Setup sets
 * the labels, decides whether the button joins the toggle group or opens the chapter's condition
 * dialog, and sets its clickability, lock icon and gray tint. SelectChapterDialogItem creates a
 * copy of a template button for each shown chapter and calls Setup on it.
 */
using UnityEngine;
using Penguin.Extends;
using Penguin.DM;
using Jigbox.Components;
using Penguin.View.Common.Dialog;
using MainStoryChapter = Penguin.DM.StorySelectMainDM.MainStoryChapter;

namespace Penguin.View.StorySelect
{
    /// <summary>
    /// チャプター選択ダイアログのボタン
    /// </summary>
    public class SelectChapterDialogButton : ViewBase
    {
        [SerializeField]
        private LocalizedText[] labels;

        [SerializeField]
        private SimpleButton button;

        [SerializeField]
        private GameObjectToggle toggle;

        [SerializeField]
        private GraphicGroup graphicGroup;

        [SerializeField]
        private GameObject lockIcon;

        /// <summary>
        /// ボタンのセットアップ
        /// </summary>
        /// <param name="toggleGroup">トグルグループ</param>
        /// <param name="chapter">チャプターのDM</param>
        /// <param name="isEnabled">選択できるか</param>
        /// <param name="showLockIcon">ロック状態を表示するか</param>
        /// <seealso cref="ToggleGroup"/>
        /// <seealso cref="MainStoryChapter"/>
        public void Setup(ToggleGroup toggleGroup, StorySelectMainDM.MainStoryChapter chapter, bool isEnabled, bool showLockIcon)
        {
            // Every label gets the same chapter name.
            foreach(LocalizedText label in labels)
            {
                label.text = chapter.ChapterName;
            }

            // A button that shows the lock icon never joins the toggle group, so it cannot be the
            // selected chapter. Its existing click entries are cleared and replaced with a single
            // handler that opens this chapter's condition dialog.
            if (showLockIcon)
            {
                toggle.enabled = false;
                button.Entries.Clear();
                button.AddEvent(InputEventType.OnClick, () =>
                {
                    CommonDialog.Open(
                        AssetPath.MainStoryChapterConditionDialogItem,
                        MainStoryChapterConditionDialogItem.CreateParameter(chapter));
                });
            }
            else
            {
                toggleGroup.Add(this.toggle);
            }
            // When isEnabled is false, clicks are blocked, including the condition-dialog handler
            // added above.
            button.enabled = isEnabled;
            // The icon's visibility follows showLockIcon alone, independent of isEnabled.
            lockIcon.gameObject.SetActive(showLockIcon);

            //2回目呼び出しを防ぐため
            graphicGroup.ResetColor();
            // Disabled buttons are multiplied by the disabled gray one frame later through
            // DelayFrame, after the reset above has cleared earlier colors.
            if (!isEnabled)
            {
                Jackpot.Scheduler.DelayFrame(() =>
                {
                    graphicGroup.SetColorMultiply(UIColor.ColorType.DisableGray.GetColor());
                });
            }
        }
    }
}
