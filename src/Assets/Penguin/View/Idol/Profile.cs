/*
 * Fills the idol profile panel: Setup fetches one profile record by idol id and copies its text
 * fields into the serialized Text labels, one field per label.
 */
using Penguin.DM;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Idol
{
    /// <summary>
    /// アイドルプロフィールコンポーネント。
    /// </summary>
    public class Profile : ViewBase
    {
        [SerializeField]
        private Text voiceActor = null;

        [SerializeField]
        private Text profileText = null;

        [SerializeField]
        private Text profileHeight = null;

        [SerializeField]
        private Text profileWeight = null;

        [SerializeField]
        private Text profileBloodType = null;

        [SerializeField]
        private Text profileBirthday = null;

        [SerializeField]
        private Text profileConstellation = null;

        [SerializeField]
        private Text profileInstruments = null;

        [SerializeField]
        private Text profileHobby = null;

        [SerializeField]
        private Text profileGraduate = null;

        /// <summary>
        /// 初期設定
        /// </summary>
        /// <param name="idolId">Idol identifier.</param>
        public void Setup(int idolId)
        {
            // Each call reads the profile fresh and overwrites all ten labels, so the same panel
            // can be set up again for another idol; nothing is kept between calls.
            var idol = IdolTopDM.GetIdolProfile(idolId);

            this.voiceActor.text = idol.CharactorVoiceActor;
            this.profileText.text = idol.Description;
            this.profileHeight.text = idol.Height;
            this.profileWeight.text = idol.Weight;
            this.profileBloodType.text = idol.BloodType;
            this.profileBirthday.text = idol.Birthday;
            this.profileConstellation.text = idol.Constellation;
            this.profileInstruments.text = idol.Instruments;
            this.profileHobby.text = idol.Hobby;
            this.profileGraduate.text = idol.Hometown;
        }
    }
}
