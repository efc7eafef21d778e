/*
 * Sets the arrow icon of each spawned slide or long-tail note from the note's icon type; other
 * notes are left unchanged.
 */
using Penguin.DM.Dbapi;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// スライドノートアイコン表描クラス
    /// </summary>
    public class SlideNoteIconManager
    {
        /// <summary>
        /// ノートのコマンド情報
        /// </summary>
        private NoteCommand[] noteCommands;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="noteCommands">NOTEコマンド</param>
        public SlideNoteIconManager(NoteCommand[] noteCommands)
        {
            this.noteCommands = noteCommands;
        }

        /// <summary>
        /// ノートが落ちてくる時のイベント
        /// </summary>
        /// <param name="note">落ちてくるノート</param>
        public void OnSpawn(Note note)
        {
            if (!note.IsSlide && !note.IsLongTail)
            {
                return;
            }

            // The icon is searched on the note object and its children; if none is found, the note
            // is logged as fatal and skipped.
            SlideNoteIcon icon = note.gameObject.GetComponentInChildren<SlideNoteIcon>();

            if (icon == null)
            {
                PeLogger.Fatal("[[SlideNoteIconManager]] SlideNoteIcon がアタッチされていません。");
                return;
            }

            icon.SetIcon(note.SlideNoteIconType);
        }
    }
}
