namespace Penguin.DM.Mutable
{
    /// <summary>
    /// ライブ設定の編集用コピー (設定画面で書き換えて LiveSettingsDM.UpdateLiveSettings に渡す)
    /// </summary>
    public class LiveSettings : LiveSettingsDM.ILiveSettings
    {
        public LiveSettings(LiveSettingsDM.ILiveSettings settings)
        {
            MusicVolume = settings.MusicVolume;
            SeVolume = settings.SeVolume;
            TapSeVolume = settings.TapSeVolume;
            VoxVolume = settings.VoxVolume;
            TapSeType = settings.TapSeType;
            ShowCutin = settings.ShowCutin;
            ShowEffect = settings.ShowEffect;
            ShowTapButton = settings.ShowTapButton;
            NoteDesignType = settings.NoteDesignType;
            NoteTiming = settings.NoteTiming;
            EasyNoteAcceleration = settings.EasyNoteAcceleration;
            NormalNoteAcceleration = settings.NormalNoteAcceleration;
            HardNoteAcceleration = settings.HardNoteAcceleration;
            ProNoteAcceleration = settings.ProNoteAcceleration;
        }

        public int MusicVolume { get; set; }
        public int SeVolume { get; set; }
        public int TapSeVolume { get; set; }
        public int VoxVolume { get; set; }
        public int TapSeType { get; set; }
        public bool ShowCutin { get; set; }
        public bool ShowEffect { get; set; }
        public bool ShowTapButton { get; set; }
        public int NoteDesignType { get; set; }
        public int NoteTiming { get; set; }
        public int EasyNoteAcceleration { get; set; }
        public int NormalNoteAcceleration { get; set; }
        public int HardNoteAcceleration { get; set; }
        public int ProNoteAcceleration { get; set; }
    }
}
