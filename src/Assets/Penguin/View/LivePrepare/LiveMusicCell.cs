/*
 * Fills one row of the music list from a live and a difficulty, or blanks the row when the live is
 * null. Setup stores the row index and the click callback. The button handler added in OnAwake
 * reads them at click time, so a click reports the index from the latest Setup. Locked lives get a
 * half-transparent title and a visible lock icon. The badge area shows at most one badge, in the
 * order perfect combo, full combo, clear, and only for unlocked lives.
 */
using System;
using Penguin.Extends;
using Penguin.Loader;
using Jigbox;
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.LivePrepare
{
    public class LiveMusicCell : ViewBase
    {
        [SerializeField] private SimpleButton button;
        [SerializeField] private LocalizedText text;
        [SerializeField] private GameObject newIcon;
        [SerializeField] private GameObject newIconPrefab;
        [SerializeField] private Transform lockIcon;
        [SerializeField] private GameObject[] attributes;

        [SerializeField] private GameObject clearBadge;
        [SerializeField] private GameObject fullComboBadge;
        [SerializeField] private GameObject perfectComboBadge;

        private int index;
        private Action<int> onClick;

        public void Setup(int index, LiveSelectDM.UserLive music, Action<int> onClick, LiveDifficulty difficulty)
        {
            this.index = index;
            this.onClick = onClick;
            if (music != null)
            {
                this.text.text = music.Name;
                this.text.color = music.IsUnlock ? Color.white : new Color(1f, 1f, 1f, 0.5f);
                this.newIcon.SetActive(music.IsNew);
                // NOTICE : we can't use the Image.color for the fade-in effect.
                // because many ui images are sharing one atlas, so that it can't be an isolated color.
                this.lockIcon.localScale = music.IsUnlock ? Vector3.zero : Vector3.one;
                UpdateAttribute(music.Attribute);
            }
            else
            {
                this.text.text = string.Empty;
                this.newIcon.SetActive(false);
                this.lockIcon.localScale = Vector3.zero;
                UpdateAttribute(null);
            }

            // for debug
            if (this.button == null)
            {
                this.gameObject.name = music.LiveId.ToString();
            }
            else
            {
                this.button.Clickable = (music == null) ? false : true;
            }

            // Badge
            if (fullComboBadge == null)
                return;

            // All badges are cleared first, so a reused row does not keep a badge from an earlier
            // live.
            perfectComboBadge.SetActive(false);
            fullComboBadge.SetActive(false);
            clearBadge.SetActive(false);

            if (music == null)
                return;

            if (music.IsUnlock == true && music.GetPerfectCombo(difficulty) == true)
            {
                perfectComboBadge.SetActive(true);
            }
            else if (music.IsUnlock == true && music.GetFullCombo(difficulty) == true)
            {
                fullComboBadge.SetActive(true);
            }
            else if (music.IsUnlock == true && music.GetCleared(difficulty) == true)
            {
                clearBadge.SetActive(true);
            }
        }

        protected override void OnAwake()
        {
            if (this.button != null)
            {
                this.button.AddEvent(Jigbox.Components.InputEventType.OnClick, () =>
                {
                    onClick.NullSafeInvoke(index);
                });
            }

            // init
            if (this.newIconPrefab != null)
            {
                // The prefab becomes a child of newIcon with its local transform kept, so it is
                // hidden whenever newIcon is deactivated.
                Instantiate(this.newIconPrefab, this.newIcon.transform, false);
            }
        }

        /// <summary>
        /// Activates only the attribute object at the enum value minus one; for example, value 2
        /// lights attributes[1]. Null, or a value whose index falls outside the array, leaves all
        /// of them off.
        /// </summary>
        private void UpdateAttribute(LiveAttribute? attribute)
        {
            for (int i = 0; i < attributes.Length; i++)
            {
                attributes[i].SetActive(attribute.HasValue ? i == (int)attribute - 1 : false);
            }
        }
    }
}
