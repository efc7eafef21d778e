/*
 * Renders one main-story episode as a scroll-list cell that is driven by a CellAdaptor. The list
 * calls RebindAdaptor to attach an adaptor, and then OnUpdateCell runs, either directly or through
 * OnRefreshCell. OnUpdateCell reads the adaptor's episode and sets the name text, the new icon,
 * the gray tint and the lock icon. The episode shown last is kept, so that when the same episode
 * changes from unlockable to not unlockable, the lock icon fires its "on" trigger instead of being
 * reset. OnAwake must run before the first update because it records the lock icon's starting
 * position.
 */
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using MainStoryEpisode = Penguin.DM.StorySelectMainDM.MainStoryEpisode;
using Penguin.Extends;
using Penguin.View.Common.Scroll;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.StorySelect
{
    /// <summary>
    /// 物語選択のメインストーリー一覧のエピソード
    /// </summary>
    public class MainStoryEpisodeCell : ViewBase, ICell, IRefreshEvent
    {
        [SerializeField]
        private SimpleButton cellButton;

        [SerializeField]
        private GameObject newIcon;

        [SerializeField]
        private Animator lockIcon;

        [SerializeField]
        private LocalizedText episodeText;

        [SerializeField]
        private GraphicGroup graphicGroup;

        [SerializeField]
        private GameObject newIconPrefab;

        /// <summary>
        /// このセルが表示している内容
        /// </summary>
        private StorySelectMainDM.MainStoryEpisode episode;

        /// <summary>
        /// Lockアイコンが親から離れる前のローカル座標
        /// </summary>
        private Vector3 lockIconPositionBackup;

        /// <summary>
        /// 使われているアダプタ
        /// </summary>
        private CellAdaptor<StorySelectMainDM.MainStoryEpisode> adaptor;

        /// <summary>
        /// セルに伝える
        /// </summary>
        /// <param name="adaptor">アダプタ</param>
        public void RebindAdaptor(IAdaptor adaptor)
        {
            // The old adaptor's cell events are disabled before switching, so a recycled cell
            // stops reacting on behalf of the episode it showed before.
            if (this.adaptor != null)
            {
                this.adaptor.SetCellEventEnabled(false);
            }
            // Precondition: the adaptor must be a CellAdaptor of MainStoryEpisode. Any other type
            // casts to null, and the next call then throws.
            this.adaptor = adaptor as CellAdaptor<StorySelectMainDM.MainStoryEpisode>;
            this.adaptor.SetCellEventEnabled(true);
        }
        /// <summary>
        /// このセルが更新されたときに呼ばれる
        /// </summary>
        public void OnRefreshCell()
        {
            OnUpdateCell();
        }

        public void OnUpdateCell()
        {
            StorySelectMainDM.MainStoryEpisode episode = adaptor.ValueObject;

            // This is the animation case: the same chapter, part and episode as before, whose
            // IsUnlockable was true last time and is false now. On the first update this.episode
            // is null, so the else branch always runs.
            if (this.episode != null && EpisodeEqual(episode) && this.episode.IsUnlockable && !episode.IsUnlockable)
            {
                // worldPositionStays true keeps the icon in the same place on screen while it
                // moves to the cell's parent, so the trigger's animation plays outside this cell.
                this.lockIcon.transform.SetParent(this.transform.parent, true);
                this.lockIcon.SetTrigger(LockAnimationOnTrigger);
            }
            else
            {
                // The icon is hidden first and shown again a frame later, and only for locked or
                // unlockable episodes. An episode that is neither ends with no lock icon.
                this.lockIcon.gameObject.SetActive(false);

                if (episode.IsLock || episode.IsUnlockable)
                {
                    Jackpot.Scheduler.DelayFrame(() =>
                    {
                        this.lockIcon.gameObject.SetActive(true);
                    });
                }

                // Moves the icon back under this cell and restores the anchored position saved in
                // OnAwake. This undoes any earlier detach when a recycled cell shows a different
                // episode.
                this.lockIcon.transform.SetParent(this.transform, true);
                (this.lockIcon.transform as RectTransform).anchoredPosition = this.lockIconPositionBackup;
            }

            // Stored after the comparison above, so the next update compares against this episode.
            this.episode = episode;

            episodeText.text = episode.EpisodeName;

            newIcon.SetActive(episode.IsNew);

            //色情報をリセットしてから2度呼び出さないように
            graphicGroup.ResetColor();
            if (episode.IsLock)
            {
                graphicGroup.SetColorMultiply(UIColor.ColorType.DisableGray.GetColor());
            }

            // For example, chapter 1, part 2, episode 3 names the object "1_2_3".
            gameObject.name = $"{episode.ChapterNo}_{episode.PartNo}_{episode.EpisodeNo}";
        }

        protected override void OnAwake()
        {
            // The lambda reads this.adaptor at click time, so clicks always go to the adaptor
            // bound most recently.
            cellButton.AddEvent(InputEventType.OnClick, () =>
            {
                this.adaptor.InvokeClickEvent();
            });

            // The new-icon visuals are instantiated once under newIcon. Updates only toggle
            // newIcon's active state.
            UnityEngine.Object.Instantiate(this.newIconPrefab, this.newIcon.transform, false);

            // This saved position is the baseline that every non-animated update restores.
            this.lockIconPositionBackup = (this.lockIcon.transform as RectTransform).anchoredPosition;
        }

        protected override void OnFinish()
        {
            if (this.lockIcon != null)
            {
                // Destroyed explicitly because after a detach the icon is no longer a child of
                // this cell and would not be removed with it.
                UnityEngine.Object.Destroy(this.lockIcon.gameObject);
            }
        }

        /// <summary>
        /// 比較された物が、このインスタンスと同じなら真を返す
        /// </summary>
        /// <param name="episode">比較する物</param>
        /// <returns>同じなら真</returns>
        private bool EpisodeEqual(StorySelectMainDM.MainStoryEpisode episode)
        {
            // Episodes are identified only by chapter, part and episode numbers. This reads
            // this.episode, so the caller must check it for null first, as OnUpdateCell does.
            return this.episode.ChapterNo == episode.ChapterNo
                && this.episode.PartNo == episode.PartNo
                && this.episode.EpisodeNo == episode.EpisodeNo;
        }

        private static readonly string LockAnimationOnTrigger = "on";
    }
}
