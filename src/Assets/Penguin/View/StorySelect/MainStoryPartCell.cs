/*
 * Shows one main story part in a scroll-list cell: the part's idol text goes on a button, a new
 * marker is toggled, and clicks go to the adaptor. RebindAdaptor must run before OnUpdateCell,
 * because OnUpdateCell reads the part from the adaptor. OnAwake wires the click handler once, and
 * that handler reads whichever adaptor is current.
 */
using MainStoryPart = Penguin.DM.StorySelectMainDM.MainStoryPart;
using Penguin.Extends;
using Penguin.View.Common.Scroll;
using UnityEngine;

namespace Penguin.View.StorySelect
{
    /// <summary>
    /// 物語選択のメインストーリー一覧のパート
    /// </summary>
    public class MainStoryPartCell : ViewBase, ICell
    {
        [SerializeField]
        private SimpleButton cellButton;

        [SerializeField]
        private GameObject newIcon;

        [SerializeField]
        private GameObject newIconPrefab;

        /// <summary>
        /// 使われているアダプタ
        /// </summary>
        private CellAdaptor<MainStoryPart> adaptor;

        /// <summary>
        /// セルに伝える
        /// </summary>
        /// <param name="adaptor">アダプタ</param>
        public void RebindAdaptor(IAdaptor adaptor)
        {
            // Turning off events on the old adaptor leaves only the newest adaptor receiving this
            // cell's events.
            if (this.adaptor != null)
            {
                this.adaptor.SetCellEventEnabled(false);
            }
            // The adaptor must be a CellAdaptor of MainStoryPart, or the cast gives null.
            this.adaptor = adaptor as CellAdaptor<MainStoryPart>;
            this.adaptor.SetCellEventEnabled(true);
        }

        public void OnUpdateCell()
        {
            MainStoryPart part = adaptor.ValueObject;

            cellButton.SetText(part.StoryIdol);
            //改行がある場合、そうでない場合で、文字サイズを分ける
            cellButton.Text.fontSize = cellButton.Text.text.IndexOf("\n") == -1 ? 26 : 22;
            newIcon.SetActive(part.IsNew);

            // For example, chapter 3, part 2 names the object "3_2".
            gameObject.name = $"{part.ChapterNo}_{part.PartNo}";
        }

        protected override void OnAwake()
        {
            cellButton.AddEvent(Jigbox.Components.InputEventType.OnClick, () =>
            {
                this.adaptor.InvokeClickEvent();
            });

            // The instance sits under newIcon, so SetActive on newIcon also shows or hides it.
            UnityEngine.Object.Instantiate(this.newIconPrefab, this.newIcon.transform, false);
        }
    }
}
