using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    /// <summary>
    /// アイドルのプロフィール
    /// </summary>
    public class IdolProfile
    {
        public IdolProfile(int idolId)
        {
            var idol = IdolMaster.Get(idolId);
            Name = idol.Name;
            CharactorVoiceActor = idol.CharactorVoiceActor;
            Description = idol.Description;
            Height = idol.Height;
            Weight = idol.Weight;
            BloodType = idol.BloodType;
            Birthday = idol.Birthday;
            Constellation = idol.Constellation;
            Instruments = idol.Instruments;
            Hobby = idol.Hobby;
            Hometown = idol.Hometown;
        }

        public string Name { get; private set; }
        public string CharactorVoiceActor { get; private set; }
        public string Description { get; private set; }
        public string Height { get; private set; }
        public string Weight { get; private set; }
        public string BloodType { get; private set; }
        public string Birthday { get; private set; }
        public string Constellation { get; private set; }
        public string Instruments { get; private set; }
        public string Hobby { get; private set; }
        public string Hometown { get; private set; }
    }
}
