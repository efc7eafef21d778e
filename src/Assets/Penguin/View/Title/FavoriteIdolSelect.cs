/*
 * Lets the player choose a favourite idol. Setup builds one cell per idol and starts in the list
 * state. Tapping a cell switches to a confirm panel showing that idol's profile, image and voice,
 * and hides the logo. No returns to the list and clears the choice. Yes saves the choice through
 * TitleDM; once the save callback runs, it restores the logo, hides this view and invokes
 * SelectComplete. Setup must run before any cell can be tapped, because it supplies the logo
 * parent used by both states.
 */
namespace Penguin.View.Title
{
    using Jigbox.Components;
    using Jigbox.Delegatable;
    using Penguin.DM;
    using Penguin.Extends;
    using Penguin.Loader;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class FavoriteIdolSelect : ViewBase
    {
        [SerializeField]
        private FavoriteIdolSelectCell[] cells;

        [SerializeField]
        private GameObject idolList;

        [SerializeField]
        private GameObject confirm;

        [SerializeField]
        private SimpleButton yesButton;

        [SerializeField]
        private SimpleButton noButton;

        [SerializeField]
        private RawImage idolImage;

        [SerializeField]
        private LocalizedText[] idolDetailText;

        [SerializeField]
        private LocalizedText profileText;

        /// <summary>
        /// Logo container supplied by Setup; it is hidden while the confirm panel is up and shown
        /// again on No or after saving.
        /// </summary>
        private RectTransform logoParent;

        /// <summary>
        /// Invoked without a null check once the save finishes, so it must be assigned before Yes
        /// can be pressed.
        /// </summary>
        public Action SelectComplete { private get; set; }

        /// <summary>
        /// Null while the list is shown; set only when a cell is tapped.
        /// </summary>
        public TitleDM.Idol SelectIdol { get; private set; }

        public void Setup(RectTransform logoParent)
        {
            this.logoParent = logoParent;

            var idols = TitleDM.GetIdolList();

            // Cells are paired with idols by index, so the counts must match exactly; for example,
            // 10 idols and 9 cells throws before any cell is set up.
            if (idols.Count != this.cells.Length)
            {
                throw new ArgumentOutOfRangeException();
            }

            for (var i = 0; i < this.cells.Length; i++)
            {
                this.cells[i].Setup(idols[i], this.IdolSelect);
            }

            // Reuses the No handler to enter the list state with no selection and the logo
            // visible.
            this.OnNoButton();
        }

        protected override void OnAwake()
        {
            this.yesButton.AddEvent(InputEventType.OnClick, this.OnYesButton);
            this.noButton.AddEvent(InputEventType.OnClick, this.OnNoButton);
        }

        /// <summary>
        /// Callback handed to every cell; it receives the tapped cell's idol.
        /// </summary>
        private void IdolSelect(TitleDM.Idol idol)
        {
            this.idolList.SetActive(false);
            this.confirm.SetActive(true);

            this.SelectIdol = idol;

            // アイドル情報表示
            var profile = TitleDM.GetIdolProfile(this.SelectIdol.IdolId);

            // The image stays disabled, as OnNoButton left it, until the texture arrives; it is
            // enabled only in the load callback.
            AssetLoader.LoadAsync<Texture>(
                TitleDM.GetIdolImagePath(this.SelectIdol),
                tex =>
                    {
                        this.idolImage.texture = tex;
                        this.idolImage.enabled = true;
                    });

            // idolDetailText needs at least ten entries, filled in this fixed order.
            this.idolDetailText[0].text = profile.Name;
            this.idolDetailText[1].text = profile.CharactorVoiceActor;
            this.idolDetailText[2].text = profile.Height;
            this.idolDetailText[3].text = profile.Weight;
            this.idolDetailText[4].text = profile.BloodType;
            this.idolDetailText[5].text = profile.Birthday;
            this.idolDetailText[6].text = profile.Constellation;
            this.idolDetailText[7].text = profile.Instruments;
            this.idolDetailText[8].text = profile.Hobby;
            this.idolDetailText[9].text = profile.Hometown;
            this.profileText.text = profile.Description;

            this.logoParent.gameObject.SetActive(false);

            SingletonMonoBehaviour<Sound>.Instance.Play(TitleDM.GetFavoriteIdolSelectVoiceCue(this.SelectIdol));
        }

        /// <summary>
        /// The view stays on the confirm panel until UpdateFavoriteIdol calls back.
        /// </summary>
        private void OnYesButton()
        {
            TitleDM.UpdateFavoriteIdol(
                this.SelectIdol,
                () =>
                {
                    this.logoParent.gameObject.SetActive(true);
                    this.gameObject.SetActive(false);
                    this.SelectComplete();
                });
        }

        private void OnNoButton()
        {
            this.SelectIdol = null;

            this.idolList.SetActive(true);
            this.confirm.SetActive(false);

            this.idolImage.enabled = false;

            this.logoParent.gameObject.SetActive(true);
        }
    }
}
