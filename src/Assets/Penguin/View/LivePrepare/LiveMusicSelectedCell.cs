/*
 * Drives one row of the music selection list while it is the selected, expanded item. Setup fills
 * in the name, new icon, attribute marker, lock state, limitation cells and the best clear badge
 * for the given difficulty. It also stores the index and click callback that the button handler
 * registered in OnAwake uses. OnAwake collects the limitation cells and schedules UpdateLimitation
 * at SchedulerInterval, and OnFinish stops that schedule. OnUpdate hides the content and lock icon
 * whenever the row's height drops below ActiveThreshold of the height passed to Setup.
 */
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using static Penguin.DM.LiveSelectDM;
using Penguin.Extends;
using Penguin.View.Common.Item;
using UnityEngine;
using System;
using Penguin.Loader;
using Jackpot;

namespace Penguin.View.LivePrepare
{
    using UserLive = DM.LiveSelectDM.UserLive;
    /// <summary>
    /// リズムゲーム楽曲選択画面のCellが選択時のアイテム
    /// </summary>
    public class LiveMusicSelectedCell : ViewBase
    {
        [SerializeField] SimpleButton button;
        [SerializeField] LocalizedText text;
        [SerializeField] GameObject cellContent;
        [SerializeField] GameObject limitContent;
        [SerializeField] GameObject newIcon;
        [SerializeField] GameObject newIconPrefab;
        [SerializeField] Transform lockIcon;
        [SerializeField] GameObject[] attributes;
        [SerializeField] GraphicGroup graphicGroup;
        [SerializeField] GameObject clearBadge;
        [SerializeField] GameObject fullComboBadge;
        [SerializeField] GameObject perfectComboBadge;

        /// <summary>
        /// Live shown in this row. Null marks an empty row, for which UpdateLimitation hides the
        /// limitation area and OnUpdate hides the lock icon.
        /// </summary>
        UserLive music;
        float defaultHeight;
        LiveLimitCell[] limitCells;
        int index;
        static readonly float SchedulerInterval = 1f;
        /// <summary>
        /// Fraction of defaultHeight above which the row counts as open. With defaultHeight 100, a
        /// height of 95 shows the content and a height of 85 hides it.
        /// </summary>
        static readonly float ActiveThreshold = 0.9f;
        IScheduler scheduler;

        System.Action<int> onClick;

        public void Setup(int index, UserLive music, float height, System.Action<int> onClick, LiveDifficulty difficulty)
        {
            this.defaultHeight = height;
            this.music = music;
            this.index = index;
            this.onClick = onClick;
            if (music != null)
            {
                text.text = music.Name;
                newIcon.SetActive(music.IsNew);
                UpdateAttribute(music.Attribute);
                lockIcon.localScale = (music.IsUnlock) ? Vector3.zero : Vector3.one;
                UpdateLimitation();

                if (music.IsUnlock)
                {
                    graphicGroup.ResetColor();
                }
                else
                {
                    //ロック中は画像を暗く
                    graphicGroup.SetColorMultiply(Color.gray);
                }
            }
            else
            {
                text.text = string.Empty;
                newIcon.SetActive(false);
                lockIcon.localScale = Vector3.one;
                UpdateAttribute(null);
                graphicGroup.ResetColor();
            }

            if (button == null)
            {
                gameObject.name = music.LiveId.ToString();
            }
            else
            {
                button.Clickable = (music != null);
            }

            // Rows whose prefab lacks the combo badges stop here, once the name, icons and click
            // state are set.
            if(fullComboBadge == null || perfectComboBadge == null)
            {
                return;
            }

            // All three badges are cleared first so a reused cell never keeps a badge from its
            // previous live. After that at most one is turned on: perfect combo beats full combo,
            // which beats clear, and a locked live gets none.
            perfectComboBadge.SetActive(false);
            fullComboBadge.SetActive(false);
            clearBadge.SetActive(false);

            if (music.IsUnlock && music.GetPerfectCombo(difficulty))
            {
                perfectComboBadge.SetActive(true);
            }
            else if (music.IsUnlock && music.GetFullCombo(difficulty))
            {
                fullComboBadge.SetActive(true);
            }
            else if(music.IsUnlock && music.GetCleared(difficulty))
            {
                clearBadge.SetActive(true);
            }
        }

        protected override void OnAwake()
        {
            if (button != null)
            {
                button.AddEvent(Jigbox.Components.InputEventType.OnClick, () =>
                {
                    onClick.NullSafeInvoke(index);
                });
            }
            limitCells = limitContent.GetComponentsInChildren<LiveLimitCell>();
            // The scheduler re-runs UpdateLimitation at SchedulerInterval, so limitation cells can
            // change without another Setup. Until Setup assigns music, each run only hides
            // limitContent.
            scheduler = Scheduler.Schedule(SchedulerInterval, UpdateLimitation);

            if (newIconPrefab != null)
            {
                Instantiate(newIconPrefab, newIcon.transform, false);
            }
        }

        protected override void OnFinish()
        {
            if (scheduler != null)
            {
                scheduler.Finish();
            }
        }

        protected override void OnUpdate()
        {
            var isActive = (transform as RectTransform).sizeDelta.y > defaultHeight * ActiveThreshold;
            cellContent.transform.localScale = isActive ? Vector3.one : Vector3.zero;
            // Overrides the lock scale set in Setup, so the lock shows only while the row is open
            // and holds a locked live.
            lockIcon.transform.localScale = (isActive && music != null && !music.IsUnlock) ? Vector3.one : Vector3.zero;
        }

        void UpdateLimitation()
        {
            //制限表記
            if (music != null)
            {
                var limitations = LiveSelectDM.GetUserLiveLimitation(music);
                limitContent.SetActive(limitations.Length > 0);
                // Cells past the number of limitations are hidden, and limitations beyond the
                // number of cells are not shown. For example, 2 limitations with 3 cells show
                // cells 0 and 1 and hide cell 2.
                for (int i = 0; i < limitCells.Length; i++)
                {
                    limitCells[i].SetActive(limitations.Length > i);
                    if (limitations.Length > i)
                    {
                        limitCells[i].Setup(limitations[i]);
                    }
                }
            }
            else
            {
                limitContent.SetActive(false);
            }
        }

        void UpdateAttribute(LiveAttribute? attribute)
        {
            for(int i = 0; i < attributes.Length; i++)
            {
                // Attribute values start at 1, so value 1 lights attributes[0] and value 3 lights
                // attributes[2]. A null attribute hides every marker.
                attributes[i].SetActive(attribute.HasValue ? i == (int)attribute.Value - 1 : false);
            }
        }
    }
}
