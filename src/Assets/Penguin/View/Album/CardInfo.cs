/*
 * Fills the album card detail panel's labels from one AlbumCard; every label is overwritten on
 * each UpdateInfo call, so it can be called again for another card.
 */
using Penguin.DM;
using Penguin.Extends;
using UnityEngine;

namespace Penguin.View.Album
{
    public class CardInfo : ViewBase
    {
        private EntryPoint entryPoint;

        [SerializeField]
        private LocalizedText nameLabel;

        [SerializeField]
        private LocalizedText amountLabel;

        [SerializeField]
        private LocalizedText liveCountLabel;

        [SerializeField]
        private LocalizedText abilityTotalLabel;

        [SerializeField]
        private LocalizedText attribute1StatusLabel;

        [SerializeField]
        private LocalizedText attribute2StatusLabel;

        [SerializeField]
        private LocalizedText attribute3StatusLabel;

        [SerializeField]
        private Jigbox.Components.TextView passiveSkillInfoLabel;

        [SerializeField]
        private Jigbox.Components.TextView leaderSkillInfoLabel;

        public void BindEntryPoint(EntryPoint e)
        {
            entryPoint = e;
        }

        public void UpdateInfo(DM.AlbumDM.AlbumCard albumCard)
        {
            nameLabel.text = albumCard.Name;
            amountLabel.text = albumCard.Amount.ToString();
            liveCountLabel.text = albumCard.LiveCount.ToString();
            attribute1StatusLabel.text = albumCard.Ability1.ToString();
            attribute2StatusLabel.text = albumCard.Ability2.ToString();
            attribute3StatusLabel.text = albumCard.Ability3.ToString();
            // The total is the sum of the three ability values shown above: 120, 80 and 100 give
            // "300".
            abilityTotalLabel.text = (albumCard.Ability1 + albumCard.Ability2 + albumCard.Ability3).ToString();

            // A null or empty passive skill detail becomes empty text, with no placeholder.
            passiveSkillInfoLabel.Text = string.IsNullOrEmpty(albumCard.SkillDetail) ?
                string.Empty : albumCard.SkillDetail;

            // A missing leader skill detail is replaced by a localized text from the "album"
            // table, so this label, unlike the passive one, is never blank.
            leaderSkillInfoLabel.Text = string.IsNullOrEmpty(albumCard.LeaderSkillDetail) ?
                LocaleDM.GetText("album", "ui_View_Album_CardInfo_1") : albumCard.LeaderSkillDetail;
        }
    }
}
