/*
 * A tappable medium idol thumbnail that can show in one of two layouts: a plain idol entry with
 * name, favorite mark and love level, or a side-story entry with name and an unread marker. Either
 * Setup stores the idol and the callback, switches exactly one of the two nodes on, and loads the
 * idol's default medium thumbnail through the inherited LoadImage. OnAwake wires the button once,
 * and later clicks hand back whichever idol the latest Setup stored.
 */
using System;
using Penguin.DM;
using UnityEngine;

namespace Penguin.View.Common.Card
{
    public class IdolThumbnailMedium : AsyncImage
    {
        [SerializeField] private Extends.SimpleButton button;
        [SerializeField] private GameObject idolTopNode;
        [SerializeField] private Extends.LocalizedText idolTopName;
        [SerializeField] private GameObject favoriteIcon;
        [SerializeField] private LoveIcon loveIcon;
        [SerializeField] private GameObject sideStoryNode;
        [SerializeField] private Extends.LocalizedText sideStoryName;
        [SerializeField] private GameObject newIcon;
        [SerializeField] private GameObject newIconPrefab;

        private EntryPoint entryPoint;
        /// <summary>
        /// Set by both Setup overloads; OnClick passes it to the callback, so a click before any
        /// Setup passes null.
        /// </summary>
        private IIdol idol;
        private Action<IIdol> onClick;

        public void Setup(IIdol idol, Action<IIdol> onClick)
        {
            this.idol = idol;
            this.onClick = onClick;
            idolTopNode.SetActive(true);
            // The two layouts share one prefab, so each Setup turns its own node on and the other
            // off to avoid leftovers from a reused cell.
            sideStoryNode.SetActive(false);

            var defaultThumbnail = idol.DefaultIdolThumbnail;
            LoadImage(defaultThumbnail.ThumbnailMediumAssetPath);

            idolTopName.text = idol.Name;
            favoriteIcon.SetActive(idol.IsFavorite);
            // The love level is shown as text and is tinted with the idol's theme color.
            loveIcon.Setup(idol.LoveLevel.ToString(), idol.ThemeColor);
        }

        public void Setup(StorySelectSideDM.SideStoryIdol cell, Action<IIdol> onClick)
        {
            this.idol = cell.Idol;
            this.onClick = onClick;
            // The favorite and love icons live under idolTopNode, so hiding that node is enough to
            // hide them here.
            idolTopNode.SetActive(false);
            sideStoryNode.SetActive(true);

            var defaultThumbnail = idol.DefaultIdolThumbnail;
            LoadImage(defaultThumbnail.ThumbnailMediumAssetPath);

            sideStoryName.text = idol.Name;
            // Only the unread flag drives this marker; the favorite and love data are not shown in
            // this layout.
            newIcon.SetActive(cell.HasUnreadStory);
        }

        protected override void OnAwake()
        {
            button.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClick);
            // The blinking marker is spawned once per instance as a child of newIcon, so toggling
            // newIcon shows or hides it.
            Instantiate(newIconPrefab, newIcon.transform, false);
        }

        private void OnClick()
        {
            onClick?.Invoke(idol);
        }
    }
}
